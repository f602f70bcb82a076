/*
 * Holds the UPS account, endpoint and shipping settings, and turns them into a string dictionary
 * and back by reflection over every writable public property. GetConfigData writes each value as
 * an invariant-culture string under its property's name, and Initialize reads a dictionary of that
 * shape back, so the two round-trip. The constructor's endpoint URLs and weight cap stay in place
 * until Initialize overwrites them with stored values. Name has no setter, so it is never stored
 * or restored.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace CommerceBuilder.Shipping.Providers.UPS
{
    /// <summary>
    /// The UPS shipping provider: holds the UPS settings and keeps them in the gateway's configuration data.
    /// </summary>
    public class UPS : ShippingProviderBase
    {
        /// <summary>
        /// UPS's customer classifications.
        /// </summary>
        public enum UpsCustomerType
        {
            DailyPickup,
            Occasional,
            Retail
        }

        public UPS()
        {
            LiveModeUrl = "https://onlinetools.ups.com/ups.app/xml/Rate";
            TestModeUrl = "https://wwwcie.ups.com/ups.app/xml/Rate";
            TrackingUrl = "https://www.ups.com/track?tracknum={0}";
            AddressServiceLiveUrl = "https://onlinetools.ups.com/ups.app/xml/XAV";
            AddressServiceTestUrl = "https://wwwcie.ups.com/ups.app/xml/XAV";
            // Gives the default upper weight limit of 150; MinPackageWeight stays at 0 until
            // Initialize sets it.
            MaxPackageWeight = 150;
        }

        public string Name { get { return "UPS"; } }

        public string UserId { get; set; }
        public string AccessKey { get; set; }
        public string Password { get; set; }
        public string ShipperNumber { get; set; }
        public UpsCustomerType CustomerType { get; set; }
        public bool UseInsurance { get; set; }
        public bool UseDebugMode { get; set; }
        public bool UseTestMode { get; set; }
        public string LiveModeUrl { get; set; }
        public string TestModeUrl { get; set; }
        public string TrackingUrl { get; set; }
        public bool EnableShipping { get; set; }
        public decimal MaxPackageWeight { get; set; }
        public decimal MinPackageWeight { get; set; }
        public bool EnablePackageBreakup { get; set; }
        public bool EnableAddressValidation { get; set; }
        public string AddressServiceTestUrl { get; set; }
        public string AddressServiceLiveUrl { get; set; }

        /// <summary>
        /// Every setting, under the name of its property.
        /// </summary>
        public Dictionary<string, string> GetConfigData()
        {
            // A null string property such as an unset UserId is written as an empty string, so
            // after a round trip it comes back as "" and not null.
            return Settings.ToDictionary(setting => setting.Name, setting => Convert.ToString(setting.GetValue(this, null), CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Keys that are absent leave the property at its current value, and keys that match no
        /// writable property are ignored.
        /// </summary>
        public override void Initialize(Dictionary<string, string> configData)
        {
            string value;
            foreach (PropertyInfo setting in Settings)
            {
                if (!configData.TryGetValue(setting.Name, out value)) continue;
                Type type = setting.PropertyType;
                // Enums are parsed by member name, so "Retail" gives UpsCustomerType.Retail; other
                // types go through Convert.ChangeType with the invariant culture, so "70.5" gives
                // 70.5m whatever the thread culture is.
                setting.SetValue(this, type.IsEnum ? Enum.Parse(type, value) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture), null);
            }
        }

        /// <summary>
        /// This is rebuilt by reflection on each access and holds only public properties that have
        /// a setter.
        /// </summary>
        private static IEnumerable<PropertyInfo> Settings
        {
            get { return typeof(UPS).GetProperties().Where(property => property.CanWrite); }
        }
    }
}
