/*
 * On a match, resolves a leading ~ in the computed target against the application path and clears
 * the factory name.
 */
using System.Web;

namespace Galnevel.Web.Route
{
	public class RegexRuleValidator : RuleValidator
	{
		public override bool Match (string requestedPath)
		{
			bool ok = base.Match (requestedPath);
			if(ok){
				url = RouterUtility.ResolveUrl(HttpContext.Current.Request.ApplicationPath,calculatedValue);
				factoryName = string.Empty;
			}
			return ok;
		}
	}
}
