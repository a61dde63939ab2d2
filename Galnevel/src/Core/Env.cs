using System;
using System.Web;
using System.Web.Hosting;
using Galnevel.Utils;

namespace Galnevel.Core
{
    /// <summary>
    /// Where the running application lives.
    /// </summary>
    public static class Env
    {
        /// <summary>
        /// True inside an ASP.NET request, where the current Server maps virtual paths.
        /// </summary>
        public static bool IsWebApp
        {
            get { return HostingEnvironment.IsHosted && HttpContext.Current != null; }
        }

        /// <summary>
        /// The application's base folder, ending in a separator.
        /// </summary>
        public static string Root
        {
            get { return IOUtil.GetWithBackslash(AppDomain.CurrentDomain.BaseDirectory); }
        }
    }
}
