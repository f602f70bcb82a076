/*
 * Registers one MVC route that sends Admin/Shipping/UPS/{action} requests to the UPS controller,
 * with Index as the default action.
 */
using System;
using System.Web.Routing;
using System.Web.Mvc;
using CommerceBuilder.Web.Routing;

namespace CommerceBuilder.Shipping.Providers.UPS
{
    public class RouteProvider : IRouteProvider
    {
        #region IRouteProvider Members

        public void RegisterRoutes(RouteCollection routes)
        {
            // Checking the name first lets this run more than once, since RouteCollection throws
            // on a duplicate route name.
            if (routes["Plugins_Shipping_UPS"] == null) {
                Route route = routes.MapRoute(
                    "Plugins_Shipping_UPS",
                    "Admin/Shipping/UPS/{action}",
                    new { controller = "UPS", action = "Index" },
                    new string[] { "CommerceBuilder.Shipping.Providers.UPS.Controllers" }
                );
                // The area token makes MVC resolve views within the Admin area.
                route.DataTokens["area"] = "Admin";
            }
        }
        #endregion
    }
}
