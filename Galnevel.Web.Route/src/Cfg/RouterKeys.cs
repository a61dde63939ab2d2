/*
 * Holds string keys: two public property names that RouterConfiguration sets to true by default,
 * and two internal app-setting keys.
 */
namespace Galnevel.Web.Route.Cfg
{
	/// <summary>
	/// Router keys.
	/// </summary>
	public class RouterKeys
	{
		public const string cAutoSave = "auto-save";
		public const string cEnableFactory = "enable-factory";
		internal const string cWebRouterPath = "router-path";
		internal const string cWebRouterHandler = "router-handler";

		public RouterKeys ()
		{
		}
	}
}
