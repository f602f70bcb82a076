using System.ComponentModel.DataAnnotations;

namespace CommerceBuilder.Shipping.Providers.UPS.Models
{
    /// <summary>
    /// Carries the UPS settings between the configure and register views and the controller.
    /// </summary>
    public class UPSConfigureModel
    {
        public int ShipGatewayId { get; set; }

        /// <summary>
        /// Register runs its logic only when the model is valid, so user id, access key and
        /// password must be present; the configure post does not check ModelState.
        /// </summary>
        [Required(ErrorMessage = "User Id is required.")]
        public string UserId { get; set; }

        [Required(ErrorMessage = "Access Key is required.")]
        public string AccessKey { get; set; }

        [Required(ErrorMessage = "UPS password is required.")]
        public string Password { get; set; }

        /// <summary>
        /// Shipper number has no required rule and may be saved empty.
        /// </summary>
        public string ShipperNumber { get; set; }

        /// <summary>
        /// Copied to and from the provider's EnableShipping setting.
        /// </summary>
        public bool EnableLabels { get; set; }

        public UPS.UpsCustomerType CustomerType { get; set; }


        /// <summary>
        /// Enable/Disable address validation
        /// </summary>
        public bool EnableAddressValidation { get; set; }

        /// <summary>
        /// Address service URL for test mode
        /// </summary>
        public string AddressServiceTestUrl { get; set; }

        /// <summary>
        /// Address service URL for live mode
        /// </summary>
        public string AddressServiceLiveUrl { get; set; }

        /// <summary>
        /// Max Weight per package
        /// </summary>
        public decimal MaxWeight { get; set; }

        /// <summary>
        /// Min (Rounding) Weight per package
        /// </summary>
        public decimal MinWeight { get; set; }

        /// <summary>
        /// Use insurance
        /// </summary>
        public bool UseInsurance { get; set; }

        public string LiveServerURL { get; set; }

        public string TestServerURL { get; set; }

        public string TrackingURL { get; set; }

        /// <summary>
        /// Enable Packaging
        /// </summary>
        public bool EnablePackaging { get; set; }

        /// <summary>
        /// Merchant has access to developer test server
        /// </summary>
        public bool UseTestMode { get; set; }

        /// <summary>
        /// Merchant wishes to log test mode activity
        /// </summary>
        public bool UseDebugMode { get; set; }

        /// <summary>
        /// Not filled in by any action of this plug-in.
        /// </summary>
        public bool? Saved { get; set; }

        /// <summary>
        /// The configure post compares this to "true" to choose a plain "Success" reply over a JSON
        /// redirect, so the form must always send it.
        /// </summary>
        public string SaveOnly { get; set; }
    }
}
