// Namespaces of FmWeb.Core that the code imports without using a member of them.
namespace FmWeb.Core.Consts { }
namespace FmWeb.Core.Helpers { }
