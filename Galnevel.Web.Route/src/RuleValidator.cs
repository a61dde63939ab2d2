using System;
using System.Web;
using System.Collections.Generic;
using Galnevel.Web.Route.Cfg;
using System.Text.RegularExpressions;

namespace Galnevel.Web.Route
{
	
	/// <summary>
	/// Decides whether a request path matches one rule and computes the rewrite target. A new
	/// instance is made for each rule on each request, so the state left by Match belongs to one
	/// call only.
	/// </summary>
	public abstract class RuleValidator
	{
		protected string lastRequestPath;
		protected string url;
		protected string factoryName;
		protected RouterRule rule;
		protected string calculatedValue;

		protected RuleValidator ()
		{
		}
		
		/// <summary>
		/// Creates the specified rule.
		/// </summary>
		/// <returns>
		/// The create.
		/// </returns>
		/// <param name='rule'>
		/// Rule.
		/// </param>
		public static RuleValidator Create(RouterRule rule){
			RuleValidator validator = null;
			if(string.IsNullOrEmpty(rule.ValidatorName)){
				// 正则验证
				validator = new RegexRuleValidator ();
			}else{
				string assemblyName;
				string typeName;
				// A validator name has the form "Type.Name,AssemblyName". The part after the first
				// comma is the assembly. A name without a comma makes IndexOf return -1, and
				// Substring then throws.
				SplitTypeName(rule.ValidatorName, out assemblyName, out typeName);
				// type,assemblyname
				validator = Activator.CreateInstance(assemblyName, typeName).Unwrap() as RuleValidator;
			}
			validator.Rule = rule;
			return validator;
		}
		
		static void SplitTypeName(string fulltypename, out string asmname, out string typename){
			//全类型名: 全名,程序集
			//得到全类型名
			typename = fulltypename.Substring(0,fulltypename.IndexOf(','));
			
			//得到程序集
			asmname = fulltypename.Substring(fulltypename.IndexOf(',')+1);
		}
		
		/// <summary>
		/// Gets or sets the URL.
		/// </summary>
		/// <value>
		/// The URL.
		/// </value>
		public virtual string Url {
			get {
				return url;
			}
			set {
				url = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the rule.
		/// </summary>
		/// <value>
		/// The rule.
		/// </value>
		public virtual RouterRule Rule {
			get {
				return rule;
			}
			set {
				rule = value;
			}
		}
		
		/// <summary>
		/// Gets the name of the factory.
		/// </summary>
		/// <value>
		/// The name of the factory.
		/// </value>
		public virtual string FactoryName {
			get {
				return factoryName;
			}
		}
		
		/// <summary>
		/// Match the specified requestedPath.
		/// </summary>
		/// <param name='requestedPath'>
		/// Requested path.
		/// </param>
		public virtual bool Match (string requestedPath)
		{
			// The pattern is anchored with ^ and $, so it must match the whole path. A leading ~
			// is resolved against the application path first. For example, "~/p/(\d+)" under
			// "/app" becomes "^/app/p/(\d+)$".
			string baseRegex = "^" + RouterUtility.ResolveUrl(HttpContext.Current.Request.ApplicationPath,Rule.Regex) + "$";
			lastRequestPath = HttpUtility.UrlDecode(requestedPath);

			Regex re = new Regex(baseRegex, RegexOptions.IgnoreCase);
			if (re.IsMatch (lastRequestPath)) {
				// Calculate the target match url by replacing the regex url
				calculatedValue = re.Replace(lastRequestPath, Rule.Target);
				// Replacements run after group substitution and in dictionary order, so a later
				// pair can rewrite the output of an earlier one.
				foreach(KeyValuePair<string, string> pair in Rule.Replacement){
					calculatedValue = calculatedValue.Replace(pair.Key, pair.Value);
				}
				
				if(!string.IsNullOrEmpty(rule.Trim)){
					// Every character in Trim is stripped from both ends of the result. For
					// example, Trim "/" turns "/a/" into "a".
					calculatedValue= calculatedValue.Trim(rule.Trim.ToCharArray());
				}
				return true;
			}else{
				calculatedValue = string.Empty;
				return false;
			}
		}
		
		/// <summary>
		/// Gets the handler factory.
		/// </summary>
		/// <returns>
		/// The handler factory.
		/// </returns>
		public virtual System.Web.IHttpHandlerFactory GetHandlerFactory ()
		{
			return null;
		}
	}
}
