// Stand-in namespaces of the platform and the product that the module's files import but take nothing
// from: each holds one empty marker so that the namespace exists.

namespace Welririx.Core.ApplicationServices
{
    internal static class NamespaceMarker
    {
    }
}

namespace Welririx.Core.DataAccess
{
    internal static class NamespaceMarker
    {
    }
}

namespace Welririx.Core.DbPort
{
    internal static class NamespaceMarker
    {
    }
}

namespace Welririx.Core.Exceptions
{
    internal static class NamespaceMarker
    {
    }
}

namespace Welririx.Core.OutputCacheManager
{
    internal static class NamespaceMarker
    {
    }
}

namespace Welririx.Core.Search.Query
{
    internal static class NamespaceMarker
    {
    }
}

namespace Welririx.Core.Searching
{
    internal static class NamespaceMarker
    {
    }
}

namespace Welririx.Core.UserContext
{
    internal static class NamespaceMarker
    {
    }
}

namespace Welririx.Core.Utils
{
    internal static class NamespaceMarker
    {
    }
}

namespace Welririx.Data
{
    internal static class NamespaceMarker
    {
    }
}

namespace Welririx.ExceptionManagement.Fault
{
    internal static class NamespaceMarker
    {
    }
}

namespace Welririx.Localisation
{
    internal static class NamespaceMarker
    {
    }
}

namespace Welririx.LocalisationServices
{
    internal static class NamespaceMarker
    {
    }
}

namespace Welririx.Logging
{
    internal static class NamespaceMarker
    {
    }
}

namespace Welririx.MessageRouter.Routers
{
    internal static class NamespaceMarker
    {
    }
}

namespace Welririx.Office
{
    internal static class NamespaceMarker
    {
    }
}

namespace Welririx.Privilege
{
    internal static class NamespaceMarker
    {
    }
}

namespace Welririx.Resources.EmployeeWorkItem
{
    internal static class NamespaceMarker
    {
    }
}

namespace Welririx.Search.Query
{
    internal static class NamespaceMarker
    {
    }
}

namespace Welririx.Security.Authentication
{
    internal static class NamespaceMarker
    {
    }
}

namespace Welririx.Security.Authorization
{
    internal static class NamespaceMarker
    {
    }
}

namespace Welririx.Security.Sessions
{
    internal static class NamespaceMarker
    {
    }
}

namespace Welririx.Systems
{
    internal static class NamespaceMarker
    {
    }
}

namespace Welririx.UI.Web.Common
{
    internal static class NamespaceMarker
    {
    }
}

namespace Welririx.UI.Web.SystemLogging
{
    internal static class NamespaceMarker
    {
    }
}

namespace Welririx.UI.Web.Utils
{
    internal static class NamespaceMarker
    {
    }
}
