/*
 * Holds one routing rule read from a domain's rule element: a path regex, a target template,
 * optional validator and assembly names, a character trim set, and a replacement map built from a
 * comma-and-space string. RuleValidator reads Regex, Target, Replacement and Trim when matching.
 * An empty validator name selects regex matching.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Reflection;

namespace Galnevel.Web.Route.Cfg
{
	public class RouterRule
	{
		public const string cRouterRule = "rule";
		
		public const string cRuleRegex = "regex";
		public const string cRuleTarget = "target";
		public const string cRuleValidator = "validator";
		public const string cAssembly = "assembly";
		public const string cReplace = "replacement";
		public const string cTrim = "trim";
		
		private string regex;
		private string target;
		
		// 当前重写符合的目标{1}，{2}...替换成target
		protected string currentTarget;
		
		// 虚拟目录根路径
		protected string subPath;
		
		// 域名
		protected string hostName;
		
		// 对应实现类
		protected string handlerName;
		
		// 对应实现类的程序集
		protected string assemblyName;
		
		// 对应类型验证器
		protected string validatorName;
		
		protected string trim;
		
		protected Dictionary<string, string> replacement;
		protected string replacementString;
		
		public string Regex {
			get {
				return regex;
			}
			set {
				regex = value;
			}
		}
		
		public string Target {
			get {
				return target;
			}
			set {
				target = value;
			}
		}
		
		public string Host{
			get{
				return hostName;
			}
			set{
				hostName = value;
			}
		}
		
		public string Trim{
			get {
				return trim;
			}
			set {
				trim = value;
			}
		}
		
		public string AssemblyName {
			get {
				return assemblyName;
			}
			set {
				assemblyName = value;
			}
		}
		
		/// <summary>
		/// True when no validator type is named; HttpHandlerFactory then rewrites the URL instead
		/// of asking the validator for a handler factory.
		/// </summary>
		public bool IsRegexValidator {
			get{
				return string.IsNullOrEmpty(validatorName);
			}
		}
		
		public Dictionary<string, string> Replacement {
			get {
				return replacement;
			}
		}
		
		public string ReplacementString{
			get{
				return replacementString;
			}
		}
		
		public string HandlerName{
			get{
				return handlerName;
			}
			set {
				handlerName = value;
			}
		}

		public string ValidatorName {
			get {
				return validatorName;
			}
		}
		
		/// <summary>
		/// Leaves every string null but still creates the map, so Replacement is not null after
		/// either constructor.
		/// </summary>
		public RouterRule(){
			replacement = new Dictionary<string, string>();
		}
		
		public RouterRule (string regex, string target,string validatorName,string assemblyName,string hostname,string replace,string trim)
		{
			this.regex = regex;
			this.target = target;
			this.hostName = hostname;
			this.assemblyName = assemblyName;
			this.validatorName = validatorName;
			this.trim = trim;
			SetReplacement (replace);
		}

		/// <summary>
		/// Rebuilds the whole map: pairs are split on commas, then key and value on a single space.
		/// For example "a -,b /" gives {"a":"-", "b":"/"}. Empty input leaves the map empty, while
		/// a repeated key or a pair without a space throws.
		/// </summary>
		public void SetReplacement (string replace)
		{
			replacementString = replace;
			replacement = new Dictionary<string, string>();
			if(!string.IsNullOrEmpty(replace)){
				string[] res = replace.Split(',');
				foreach(string re in res){
					string[] kv = re.Split(' ');
					replacement.Add(kv[0], kv[1]);
				}				
			}	
		}		
	}
}
