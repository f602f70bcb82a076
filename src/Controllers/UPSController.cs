/*
 * Drives the admin setup of a UPS ship gateway, treating the first gateway stored under the UPS
 * class id as the one to edit. Index and the Register page look up gateways by that class id and
 * send the user to Configure when one exists, or to registration when none does. Register POST
 * builds a UPS provider from the credentials, stores its config data on a new enabled gateway and
 * saves it. Configure GET copies the provider's settings into UPSConfigureModel, and Configure
 * POST copies them back, writes them into the gateway and saves it.
 */
using CommerceBuilder.Common;
using CommerceBuilder.Shipping.Providers.UPS.Models;
using CommerceBuilder.Utility;
using CommerceBuilder.Web.Mvc;
using System;
using System.Web.Mvc;

namespace CommerceBuilder.Shipping.Providers.UPS.Controllers
{
    public class UPSController : AbleAdminController
    {
        /// <summary>
        /// Repository that every action uses to find, load and save gateways.
        /// </summary>
        private readonly IShipGatewayRepository _gatewayRepo;

        public UPSController(IShipGatewayRepository gatewayRepo)
        {
            _gatewayRepo = gatewayRepo;
        }

        public ActionResult Index()
        {
            // The class id of the UPS provider type is the key that ties stored gateways to this
            // plugin.
            string classId = Misc.GetClassId(typeof(UPS));
            var shipGateways = _gatewayRepo.LoadForClassId(classId);
            if (shipGateways.Count > 0)
            {
                // When several UPS gateways exist, only the first in the returned list is opened.
                return RedirectToAction("Configure", new { shipGatewayId = shipGateways[0].Id });
            }
            return RedirectToAction("Register");
        }

        public ActionResult Configure(int shipGatewayId)
        {
            // make sure the gateway has been registered
            string classId = Misc.GetClassId(typeof(UPS));
            var shipGateways = _gatewayRepo.LoadForClassId(classId);
            // Any request made before registration is sent back to registration rather than
            // failing on an empty list.
            if (shipGateways.Count == 0) return RedirectToAction("Register");

            // get the gateway being configured
            ShipGateway shipGateway = shipGateways[0];
            // The settings come from the provider built from the gateway's stored config data, not
            // from the gateway record itself.
            UPS ups = (UPS)shipGateway.GetProviderInstance();

            // Only ShipGatewayId comes from the request. Every other field reflects the first UPS
            // gateway loaded above, so the posted form carries this id back to the POST action.
            var model = new UPSConfigureModel
            {
                ShipGatewayId = shipGatewayId,
                UserId = ups.UserId,
                AccessKey = ups.AccessKey,
                Password = ups.Password,
                CustomerType = ups.CustomerType,
                UseInsurance = ups.UseInsurance,
                UseDebugMode = ups.UseDebugMode,
                UseTestMode = ups.UseTestMode,
                LiveServerURL = ups.LiveModeUrl,
                TestServerURL = ups.TestModeUrl,
                TrackingURL = ups.TrackingUrl,
                ShipperNumber = ups.ShipperNumber,
                EnableLabels = ups.EnableShipping,
                MaxWeight = ups.MaxPackageWeight,
                MinWeight = ups.MinPackageWeight,
                EnablePackaging = ups.EnablePackageBreakup,
                EnableAddressValidation = ups.EnableAddressValidation,
                AddressServiceTestUrl = ups.AddressServiceTestUrl,
                AddressServiceLiveUrl = ups.AddressServiceLiveUrl
            };

            //render the configure view
            return View("~/Plugins/UPS/Views/Configure.cshtml", model);
        }

        [HttpPost, ValidateAntiForgeryToken, ValidateAjax]
        public ActionResult Configure(UPSConfigureModel model, int shipGatewayId)
        {
            // This action loads by the posted id, whereas the GET action always edits the first
            // gateway of the class.
            ShipGateway shipGateway = _gatewayRepo.Load(shipGatewayId);
            UPS ups = (UPS)shipGateway.GetProviderInstance();
            ups.CustomerType = model.CustomerType;
            ups.UseInsurance = model.UseInsurance;
            ups.UseDebugMode = model.UseDebugMode;
            ups.UseTestMode = model.UseTestMode;
            ups.LiveModeUrl = model.LiveServerURL;
            ups.TestModeUrl = model.TestServerURL;
            ups.TrackingUrl = model.TrackingURL;
            ups.ShipperNumber = model.ShipperNumber;
            ups.EnableShipping = model.EnableLabels;
            ups.MaxPackageWeight = model.MaxWeight;
            ups.MinPackageWeight = model.MinWeight;
            ups.EnablePackageBreakup = model.EnablePackaging;
            ups.UserId = model.UserId;
            ups.AccessKey = model.AccessKey;
            ups.Password = model.Password;
            ups.EnableAddressValidation = model.EnableAddressValidation;
            ups.AddressServiceTestUrl = model.AddressServiceTestUrl;
            ups.AddressServiceLiveUrl = model.AddressServiceLiveUrl;
            // All properties must be set before GetConfigData runs. A property assigned after this
            // line would not reach the saved configuration.
            shipGateway.UpdateConfigData(ups.GetConfigData());

            //save the configuration data
            _gatewayRepo.Save(shipGateway);

            //return result
            if (model.SaveOnly.Equals("true"))
            {
                // SaveOnly must equal "true" exactly, case included, to get this plain-text reply.
                // Any other value falls through to the JSON redirect.
                return Content("Success");
            }
            else
            {
                // The JSON reply carries the URL for the client to navigate to, since the action
                // is called through AJAX.
                return Json(new { Redirect = Url.Action("IntegratedCarriers", "Shipping") });
            }
        }

        public ActionResult Register()
        {
            // make sure we only register once
            string classId = Misc.GetClassId(typeof(UPS));
            var shipGateways = _gatewayRepo.LoadForClassId(classId);
            if (shipGateways.Count > 0)
            {
                // This keeps a second UPS gateway from being created when someone opens the
                // registration page again.
                return RedirectToAction("Configure", new { shipGatewayId = shipGateways[0].Id });
            }
            return View("~/Plugins/UPS/Views/Register.cshtml");
        }

        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult Register(UPSConfigureModel model)
        {
            // The model requires UserId, AccessKey and Password, so a missing credential skips
            // creation and redisplays the form.
            if (ModelState.IsValid)
            {
                try
                {
                    UPS ups = new UPS();
                    ups.ShipperNumber = model.ShipperNumber;
                    ups.UserId = model.UserId;
                    ups.AccessKey = model.AccessKey;
                    ups.Password = model.Password;
                    var shipgateway = new ShipGateway()
                    {
                        Store = AbleContext.Current.Store,
                        Name = ups.Name,
                        ClassId = Misc.GetClassId(typeof(UPS)),
                    };
                    shipgateway.UpdateConfigData(ups.GetConfigData());
                    shipgateway.Enabled = true;
                    _gatewayRepo.Save(shipgateway);
                    // The redirect uses the Id read from the gateway after Save has stored it.
                    return RedirectToAction("Configure", new { shipGatewayId = shipgateway.Id });
                }
                catch (Exception ex)
                {
                    // The exception message is shown under the "ContactMe" key, and the form is
                    // rendered again with the values the user entered.
                    ModelState.AddModelError("ContactMe", "Error during registration: " + ex.Message);
                }
            }
            return View("~/Plugins/UPS/Views/Register.cshtml", model);
        }
    }
}
