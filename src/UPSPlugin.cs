using CommerceBuilder.Common;
using CommerceBuilder.Plugins;
using CommerceBuilder.Utility;
using System.Collections.Generic;

namespace CommerceBuilder.Shipping.Providers.UPS
{
    /// <summary>
    /// Plugin entry for the UPS carrier; installing adds nothing beyond the base behaviour.
    /// </summary>
    public class UPSPlugin : PluginBase
    {
        public UPSPlugin(PluginManifest manifest)
            : base(manifest)
        {
        }

        public override bool Install()
        {
            return base.Install();
        }

        public override bool UnInstall()
        {
            // Gateways are removed only when the base uninstall succeeds; otherwise the store
            // keeps them and false is returned.
            if (base.UnInstall())
            {
                //since we don't have a better mechanism to define module dependencies
                //and uninstall dependencies, we are going to specifically remove any 
                //UPS shipping providers that we find
                IShipGatewayRepository shipGatewayRepository = AbleContext.Container.Resolve<IShipGatewayRepository>();
                string classId = Misc.GetClassId(typeof(UPS));
                IList<ShipGateway> shipGateways = shipGatewayRepository.LoadForClassId(classId);
                // Every gateway registered for the UPS class id is deleted, not just the first
                // one.
                foreach(ShipGateway shipGateway in shipGateways) shipGatewayRepository.Delete(shipGateway);
                return true;
            }
            return false;
        }
    }
}
