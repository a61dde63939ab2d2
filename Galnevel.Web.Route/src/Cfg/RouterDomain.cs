using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace Galnevel.Web.Route.Cfg
{
	/// <summary>
	/// 节点 domain
	/// </summary>
	public class RouterDomain : List<RouterRule> , IXmlSerializable
	{
		public const string cRouterDomain = "domain";
		
		public const string cRouterDomainName = "name";
		public const string cRouterDomainBound = "bound";
		public const string cRouterDomainPort = "port";
		
		private string name;
		private List<string> bound;
		private List<string> port;
		
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Galnevel.Web.Route.Cfg.RouterDomain"/> class.
		/// </summary>
		public RouterDomain (string name, string bound, string port)
		{
			// The setters split the strings. Empty or missing bound and port values become the
			// single entry "*".
			Name = name;
			Bound = bound;
			Port = port;
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Galnevel.Web.Route.Cfg.RouterDomain"/> class.
		/// </summary>
		public RouterDomain () : this(string.Empty, "*", "*")
		{
		}
		
		/// <summary>
		/// 得到name属性,域名
		/// </summary>
		/// <value>
		/// 域名
		/// </value>
		public string Name {
			get {
				return name;
			}
			set {
				name = value;
			}
		}
		
		/// <summary>
		/// 得到bound属性，有效绑定
		/// </summary>
		/// <value>
		/// 返回所有有效绑定,如果没有则返回*.
		/// </value>
		public string Bound {
			get {
				// Joined back with ';' so the value round-trips through the bound attribute. For
				// example, "a.com;b.com" is stored as two entries.
				return string.Join(";",this.bound.ToArray());
			}
			set {
				bound = new List<string>();
				if(string.IsNullOrEmpty(value)){
					bound.Add("*");
				}else{
					// Entries are not trimmed, so "a.com; b.com" stores " b.com" with a leading
					// space, and that entry never matches.
					bound.AddRange(value.Split(';'));
				}
			}
		}
		
		/// <summary>
		/// 得到port属性，有效端口
		/// </summary>
		/// <value>
		/// The port.
		/// </value>
		public string Port {
			get {
				return string.Join(";",this.port.ToArray());
			}
			set {
				port = new List<string>();
				if(string.IsNullOrEmpty(value)){
					port.Add("*");
				}else{
					port.AddRange(value.Split(';'));
				}
			}
		}
		/// <summary>
		/// Gets the rules.
		/// </summary>
		/// <value>
		/// The rules.
		/// </value>
		public RouterRule[] Rules {
			get {
				return this.ToArray();
			}
		}
		
		/// <summary>
		/// Determines whether this instance is match the specified hostname port.
		/// </summary>
		/// <returns>
		/// <c>true</c> if this instance is match the specified hostname port; otherwise, <c>false</c>.
		/// </returns>
		/// <param name='hostname'>
		/// Hostname.
		/// </param>
		/// <param name='port'>
		/// Port.
		/// </param>
		public bool IsMatch(string hostname, string port){
			foreach(string _bound in this.bound){
				if(_bound == "*" || _bound.ToLower() == hostname.ToLower()){
					if(this.port.Contains("*")) return true;
					foreach(string _port in this.port){
						if(_port.ToLower()==port.ToLower()){
							return true;
						}
					}
				}
			}
			return false;
		}
		#region IXmlSerializable 成员

		/// <summary>
		/// Gets the schema.
		/// </summary>
		/// <returns>
		/// The schema.
		/// </returns>
		public XmlSchema GetSchema ()
		{
			return null;
		}

		/// <summary>
		/// Reads the xml.
		/// </summary>
		/// <param name='reader'>
		/// Reader.
		/// </param>
		public void ReadXml (XmlReader reader)
		{
			// Reads only the first domain element found after the reader position and appends its
			// rules to any rules already held.
			if(reader.ReadToFollowing(cRouterDomain)){
					XmlDocument doc = new XmlDocument();
					doc.Load(reader.ReadSubtree());
	
					XmlElement domain = doc.DocumentElement;
					Name = domain.GetAttribute(cRouterDomainName);
					Bound = domain.GetAttribute(cRouterDomainBound);
					Port = domain.GetAttribute(cRouterDomainPort);
					foreach (XmlElement element in domain.SelectNodes ("*")) {
						if (element.Name.ToLower () == RouterRule.cRouterRule) {
							RouterRule rule = new RouterRule (
								element.GetAttribute (RouterRule.cRuleRegex),
								element.GetAttribute (RouterRule.cRuleTarget),
								element.GetAttribute (RouterRule.cRuleValidator),
								element.GetAttribute (RouterRule.cAssembly),
								Name,
								element.GetAttribute (RouterRule.cReplace),
								element.GetAttribute (RouterRule.cTrim));
							this.Add (rule);
						}
					}
			}
		}

		/// <summary>
		/// Writes the xml.
		/// </summary>
		/// <param name='writer'>
		/// Writer.
		/// </param>
		public void WriteXml (XmlWriter writer)
		{
			writer.WriteStartElement(cRouterDomain);
			writer.WriteAttributeString(cRouterDomainName, Name);
			writer.WriteAttributeString(cRouterDomainBound, Bound);
			writer.WriteAttributeString(cRouterDomainPort, Port);

			// Attributes are written only when non-empty. This mirrors GetAttribute returning ""
			// for missing attributes when the file is read back.
			foreach(RouterRule rule in this){
				writer.WriteStartElement (RouterRule.cRouterRule);
				
				if (!string.IsNullOrEmpty (rule.Regex))
					writer.WriteAttributeString (RouterRule.cRuleRegex, rule.Regex);
				if (!string.IsNullOrEmpty (rule.Target))
					writer.WriteAttributeString (RouterRule.cRuleTarget, rule.Target);
				if (!string.IsNullOrEmpty (rule.ReplacementString))
					writer.WriteAttributeString (RouterRule.cReplace, rule.ReplacementString);
				if (!string.IsNullOrEmpty (rule.Trim))
					writer.WriteAttributeString (RouterRule.cTrim, rule.Trim);
				if (!string.IsNullOrEmpty (rule.ValidatorName))
					writer.WriteAttributeString (RouterRule.cRuleValidator, rule.ValidatorName);
				if (!string.IsNullOrEmpty (rule.AssemblyName))
					writer.WriteAttributeString (RouterRule.cAssembly, rule.AssemblyName);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		#endregion
	}
}
