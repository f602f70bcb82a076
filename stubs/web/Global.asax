<%@ Application Language="C#" %>
<%@ Import Namespace="System.Linq" %>
<%@ Import Namespace="System.Web.Mvc" %>
<%@ Import Namespace="System.Web.Routing" %>
<%@ Import Namespace="CommerceBuilder.Common" %>
<%@ Import Namespace="CommerceBuilder.Plugins" %>
<%@ Import Namespace="CommerceBuilder.Shipping" %>
<%@ Import Namespace="CommerceBuilder.Shipping.Providers.UPS" %>
<%-- A stand-in of the store host's start: it starts the UPS plug-in the way the store would. --%>
<script runat="server">
void Application_Start()
{
    AbleContext.Container.Register<IShipGatewayRepository>(new MemoryShipGatewayRepository());
    AbleContext.Current.Store = new Store();
    new UPSPlugin(new PluginManifest()).Install();
    new RouteProvider().RegisterRoutes(RouteTable.Routes);
    RouteTable.Routes.MapRoute("Admin", "Admin/{controller}/{action}").DataTokens["area"] = "Admin";
    DependencyResolver.SetResolver(
        type => typeof(IController).IsAssignableFrom(type)
            ? Activator.CreateInstance(type, type.GetConstructors()[0].GetParameters().Select(p => AbleContext.Container.Resolve(p.ParameterType)).ToArray())
            : null,
        type => new object[0]);
}
</script>
