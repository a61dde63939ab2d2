/*
 * Serves both as the routing module and as the handler factory. Init loads and caches the router
 * configuration once. Rewrite then sends each request to the first matching regex rule of the
 * current host's domain. GetHandler walks the same rules in order: a regex rule rewrites the URL
 * and compiles the target page, a rule with a named validator delegates to that validator's
 * factory, and with no match the requested page is compiled.
 */
using System.Web;
using System.Web.Configuration;
using System.Web.UI;
using System.IO;
using System.Text;

namespace Galnevel.Web.Route
{
	public class HttpHandlerFactory : BaseModuleRedirector, IHttpHandlerFactory
	{
		/// <summary>
		/// Loads the router file named by the "router-path" app setting, mapped by the app's
		/// server, unless a configuration is already cached.
		/// </summary>
		public override void Init (HttpApplication app)
		{
			base.Init (app);
			if (Cfg.RouterConfiguration.GetConfig () == null) {
				string path = WebConfigurationManager.AppSettings [Cfg.RouterKeys.cWebRouterPath];
				new Cfg.RouterConfiguration ().Config (HttpContext.Current.Server.MapPath (path));
			}
		}

		/// <summary>
		/// The first matching regex rule wins and ends the loop; rules with a named validator are
		/// left for GetHandler.
		/// </summary>
		protected override void Rewrite (string requestedPath, HttpApplication app)
		{
			StringBuilder sb = new StringBuilder ();
			sb.AppendFormat("开始匹配:{0}\r\n", requestedPath);
			sb.AppendLine();

			// Init has loaded and cached the configuration.
			Cfg.RouterRule[] list = Cfg.RouterConfiguration.GetConfig ().CurrentDomain.Rules;
			sb.AppendFormat("可匹配:{0}\r\n", list.Length);
			sb.AppendLine();
			
			foreach (Cfg.RouterRule rule in list) {
				RuleValidator validator = RuleValidator.Create(rule);
				if(rule.IsRegexValidator){
					if(validator.Match(requestedPath)){
						sb.AppendFormat("匹配成功：{0}\r\n", rule.Regex);
						sb.AppendLine();
						RouterUtility.RewriteUrl (app.Context, validator.Url, string.Empty);
						return;
					}else{
						sb.AppendFormat("不匹配：{0}\r\n", rule.Regex);
					}
				}
			}
			sb.AppendLine("没有匹配成功！");
		}

		#region IHttpHandlerFactory 成员

		public virtual IHttpHandler GetHandler (HttpContext context, string requestType, string url, string pathTranslated)
		{
			context.Trace.Write("HttpHandlerFactory", "Entering RewriterFactoryHandler");

			// Set the default for the url parameter (i.e. the "handler" configuration parameter)
			string fileUrl = url;
			string filePath = pathTranslated;

			Cfg.RouterRule[] list = Cfg.RouterConfiguration.GetConfig ().CurrentDomain.Rules;

			foreach (Cfg.RouterRule rule in list) {
				RuleValidator validator = RuleValidator.Create(rule);

				// Both kinds of rule are tested here in list order, so the first match of either
				// kind decides the handler.
				if(validator.Match(url)){
					if(rule.IsRegexValidator){
						fileUrl = validator.Url;
						context.Trace.Write("HttpHandlerFactory", "Found match, rewriting to " + fileUrl);
	
						// url and filePath are overwritten with the rewritten path and its mapped
						// file, so the target page is compiled rather than the requested one.
						RouterUtility.RewriteUrl(context, fileUrl, string.Empty, out url, out filePath);
						context.Trace.Write("HttpHandlerFactory", "Exiting HttpHandlerFactory");
	
						return PageParser.GetCompiledPageInstance (url, filePath, context);
					}else{
						// RuleValidator's own GetHandlerFactory returns null, so a named validator
						// type must override it.
						IHttpHandlerFactory factory = validator.GetHandlerFactory ();
						
						context.Trace.Write("HttpHandlerFactory", "Found match, get factory " + factory.ToString());
						context.Trace.Write("HttpHandlerFactory", "Exiting HttpHandlerFactory");
				
						return factory.GetHandler (context,requestType, url, pathTranslated);
					}
				}
			}

			// No rule matched: serve the requested page itself
			context.Trace.Write("HttpHandlerFactory", "Exiting HttpHandlerFactory");

			return PageParser.GetCompiledPageInstance (url, filePath, context);
		}

		public virtual void ReleaseHandler (IHttpHandler handler)
		{
		}

		#endregion
	}
}
