/*
 * Tests the UPS plug-in through its plug-in class, route provider and admin controller against an
 * in-memory gateway repository. Fake HTTP context classes stand in for a POST request to the UPS
 * configure path, so routing, URL generation and the action invoker run without a web server. The
 * checks cover install and uninstall cleanup, route mapping, gateway registration, rejected
 * registrations and the round trip of every configuration field. AbleContext is static, so the
 * store and container set here are shared across tests.
 */
using System.Collections.Specialized;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using CommerceBuilder.Common;
using CommerceBuilder.Plugins;
using CommerceBuilder.Shipping;
using CommerceBuilder.Shipping.Providers.UPS;
using CommerceBuilder.Shipping.Providers.UPS.Controllers;
using CommerceBuilder.Shipping.Providers.UPS.Models;
using CommerceBuilder.Utility;
using Xunit;

public class PluginTests
{
    /// <summary>
    /// xUnit builds a new PluginTests instance for each test, so each test starts with an empty
    /// repository.
    /// </summary>
    private readonly MemoryShipGatewayRepository _repository = new MemoryShipGatewayRepository();
    private readonly string _upsClassId = Misc.GetClassId(typeof(UPS));

    /// <summary>
    /// Only the four account fields are filled; every other model property keeps its default.
    /// </summary>
    private static UPSConfigureModel Credentials()
    {
        return new UPSConfigureModel { UserId = "user", AccessKey = "key", Password = "secret", ShipperNumber = "A1" };
    }

    /// <summary>
    /// The cast makes any result that is not a route redirect fail the test; a key that is absent
    /// gives null.
    /// </summary>
    private static object Redirect(ActionResult result, string key)
    {
        return ((RedirectToRouteResult)result).RouteValues[key];
    }

    /// <summary>
    /// Unboxes the new gateway id from the redirect that a successful Register returns.
    /// </summary>
    private static int Register(UPSController controller)
    {
        return (int)Redirect(controller.Register(Credentials()), "shipGatewayId");
    }

    [Fact]
    public void InstallAndUnInstallDeleteEveryUpsGatewayOnly()
    {
        // The plug-in takes only a manifest, so the repository is put in the shared static
        // container for it to find.
        AbleContext.Container.Register<IShipGatewayRepository>(_repository);
        // The ids come out as 1 for this gateway and 2 and 3 for the UPS ones; only 2 and 3 may be
        // deleted.
        var other = new ShipGateway { ClassId = "Other.Provider, Other" };
        _repository.Save(other);
        _repository.Save(new ShipGateway { ClassId = _upsClassId });
        _repository.Save(new ShipGateway { ClassId = _upsClassId });
        var plugin = new UPSPlugin(new PluginManifest());

        Assert.True(plugin.Install());
        Assert.True(plugin.UnInstall());
        Assert.Empty(_repository.LoadForClassId(_upsClassId));
        Assert.Same(other, _repository.Load(other.Id));
    }

    [Fact]
    public void RoutesMapUpsActionsToTheControllerInTheAdminArea()
    {
        var routes = new RouteCollection();
        new RouteProvider().RegisterRoutes(routes);
        // A second registration on the same collection must not throw, and RouteCollection throws
        // when a route name is added twice.
        new RouteProvider().RegisterRoutes(routes);

        // The match comes from FakeRequest's path, ~/Admin/Shipping/UPS/Configure.
        RouteData data = routes.GetRouteData(new FakeContext());
        Assert.Equal(new object[] { "UPS", "Configure", "Admin" }, new[] { data.Values["controller"], data.Values["action"], data.DataTokens["area"] });
    }

    [Fact]
    public void IndexAndRegisterGoToTheFirstGatewayOnceOneIsRegistered()
    {
        var store = AbleContext.Current.Store = new Store();
        var controller = new UPSController(_repository);
        // With no UPS gateway saved yet, Index sends the user to Register.
        Assert.Equal("Register", Redirect(controller.Index(), "action"));
        Assert.Equal("~/Plugins/UPS/Views/Register.cshtml", ((ViewResult)controller.Register()).ViewName);

        int id = Register(controller);
        ShipGateway gateway = Assert.Single(_repository.LoadForClassId(_upsClassId));
        Assert.Equal(new object[] { id, true, store, "UPS" }, new object[] { gateway.Id, gateway.Enabled, gateway.Store, gateway.Name });
        // The provider is built again from the class id and the stored config, so the credentials
        // only match if they were saved as config data.
        var ups = (UPS)gateway.GetProviderInstance();
        Assert.Equal(new[] { "user", "key", "secret", "A1" }, new[] { ups.UserId, ups.AccessKey, ups.Password, ups.ShipperNumber });

        // A second gateway (id 2) now exists, yet Index and the GET Register both still send the
        // user to the first one.
        Register(controller);
        Assert.Equal(id, Redirect(controller.Index(), "shipGatewayId"));
        Assert.Equal(id, Redirect(controller.Register(), "shipGatewayId"));
    }

    [Fact]
    public void RegisterGivesTheViewBackWhenInvalidOrWhenSavingFails()
    {
        var controller = new UPSController(_repository);
        // A model error makes the model state invalid, so nothing must be saved.
        controller.ModelState.AddModelError("UserId", "User Id is required.");
        Assert.IsType<ViewResult>(controller.Register(Credentials()));
        Assert.Empty(_repository.LoadForClassId(_upsClassId));

        // With no repository, saving fails, and the view is expected to come back with the error
        // under the key "ContactMe".
        controller = new UPSController(null);
        var view = (ViewResult)controller.Register(Credentials());
        Assert.Equal("~/Plugins/UPS/Views/Register.cshtml", view.ViewName);
        Assert.StartsWith("Error during registration: ", controller.ModelState["ContactMe"].Errors[0].ErrorMessage);

        controller = new UPSController(_repository);
        var post = new ControllerContext(new FakeContext(), new RouteData(), controller);
        HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(null));
        // The exception type is compared by name; if nothing is thrown, ?. gives null and the
        // assertion fails.
        Assert.Equal("HttpAntiForgeryException", Record.Exception(() => controller.ActionInvoker.InvokeAction(post, "Register"))?.GetType().Name);
        // Cleared so the static HttpContext does not carry over into other tests.
        HttpContext.Current = null;
    }

    [Fact]
    public void ConfigureShowsTheProviderDefaultsAfterRegisterThenEverySavedSetting()
    {
        var controller = new UPSController(_repository);
        Assert.Equal("Register", Redirect(controller.Configure(1), "action"));
        int id = Register(controller);
        var shown = (UPSConfigureModel)((ViewResult)controller.Configure(id)).Model;
        // These are the UPS constructor defaults, since only the credentials have been saved.
        Assert.Equal(new object[] { 150m, "https://wwwcie.ups.com/ups.app/xml/Rate" }, new object[] { shown.MaxWeight, shown.TestServerURL });

        // Every field gets a value that is not its default, so the loop below catches any field
        // that is not saved or reloaded.
        var saved = new UPSConfigureModel
        {
            UserId = "user2", AccessKey = "key2", Password = "secret2", ShipperNumber = "B2",
            CustomerType = UPS.UpsCustomerType.Retail, UseInsurance = true, UseDebugMode = true, UseTestMode = true,
            LiveServerURL = "live", TestServerURL = "test", TrackingURL = "track", EnableLabels = true,
            MaxWeight = 70.5m, MinWeight = 0.25m, EnablePackaging = true, EnableAddressValidation = true,
            AddressServiceTestUrl = "avtest", AddressServiceLiveUrl = "avlive", ShipGatewayId = id, SaveOnly = "true"
        };
        Assert.Equal("Success", ((ContentResult)controller.Configure(saved, id)).Content);

        var reloaded = (UPSConfigureModel)((ViewResult)controller.Configure(id)).Model;
        // Reflection covers every model property, including any added later; SaveOnly is skipped
        // because it is not expected to come back.
        foreach (var property in typeof(UPSConfigureModel).GetProperties())
        {
            if (property.Name != "SaveOnly") Assert.Equal(property.GetValue(saved, null), property.GetValue(reloaded, null));
        }
    }

    [Fact]
    public void ConfigureAnswersTheIntegratedCarriersAddressWhenNotSaveOnly()
    {
        var routes = new RouteCollection();
        new RouteProvider().RegisterRoutes(routes);
        // The Admin route with its area token lets the UrlHelper build the
        // Admin/Shipping/IntegratedCarriers URL.
        routes.MapRoute("Admin", "Admin/{controller}/{action}").DataTokens["area"] = "Admin";
        var http = new FakeContext();
        var controller = new UPSController(_repository);
        controller.Url = new UrlHelper(new RequestContext(http, routes.GetRouteData(http)), routes);
        UPSConfigureModel model = Credentials();
        model.SaveOnly = "false";

        var json = (JsonResult)controller.Configure(model, Register(controller));
        // The JSON data is an anonymous object, so its Redirect value is read by reflection.
        Assert.Equal("/Admin/Shipping/IntegratedCarriers", json.Data.GetType().GetProperty("Redirect").GetValue(json.Data, null));
    }

    /// <summary>
    /// HttpContextBase members that are not overridden throw NotImplementedException, so these
    /// overrides cover only what routing, URL building and the invoker read.
    /// </summary>
    private class FakeContext : HttpContextBase
    {
        public override HttpRequestBase Request { get; } = new FakeRequest();
        public override HttpResponseBase Response { get; } = new FakeResponse();
    }

    private class FakeRequest : HttpRequestBase
    {
        public override string AppRelativeCurrentExecutionFilePath => "~/Admin/Shipping/UPS/Configure";
        public override string PathInfo => "";
        public override string ApplicationPath => "/";
        public override NameValueCollection ServerVariables { get; } = new NameValueCollection();
        public override string HttpMethod => "POST";
        public override NameValueCollection Headers { get; } = new NameValueCollection();
        public override NameValueCollection QueryString { get; } = new NameValueCollection();
        public override NameValueCollection Form { get; } = new NameValueCollection();
    }

    private class FakeResponse : HttpResponseBase
    {
        /// <summary>
        /// Returns the path unchanged, so generated URLs gain no extra segment.
        /// </summary>
        public override string ApplyAppPathModifier(string virtualPath) => virtualPath;
    }
}
