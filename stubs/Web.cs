// A stand-in of the store host's web base classes: plain, with what the plug-in calls.
using System.Web.Mvc;
using System.Web.Routing;

namespace CommerceBuilder.Web.Mvc
{
    public abstract class AbleAdminController : Controller
    {
    }

    public class ValidateAjaxAttribute : ActionFilterAttribute
    {
    }
}

namespace CommerceBuilder.Web.Routing
{
    public interface IRouteProvider
    {
        void RegisterRoutes(RouteCollection routes);
    }
}
