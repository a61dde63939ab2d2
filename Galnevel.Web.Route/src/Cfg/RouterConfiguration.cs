using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;
using System.Text;

namespace Galnevel.Web.Route.Cfg
{
	/// <summary>
	/// Router configuration.
	/// </summary>
	public class RouterConfiguration : IXmlSerializable ,IDisposable
	{
		/// <summary>
		/// The c galnevel web.
		/// </summary>
		public const string cGalnevelWeb = "galnevel.web";

		/// <summary>
		/// The c router configuration.
		/// </summary>
		public const string cRouterConfiguration = "router-config";

		/// <summary>
		/// The c property.
		/// </summary>
		public const string cProperty = "property";
		
		/// <summary>
		/// The c cache key.
		/// </summary>
		public const string cCacheKey = "RouterConfiguration";
			
		/// <summary>
		/// The list.
		/// </summary>
		private List<RouterDomain> list;
		
		/// <summary>
		/// The properties.
		/// </summary>
		private Dictionary<string, object> properties;
		
		/// <summary>
		/// The configuration file.
		/// </summary>
		private string configFile;
		
		/// <summary>
		/// Finalizes an instance of the <see cref="Galnevel.Web.Route.Cfg.RouterConfiguration"/> class.
		/// </summary>
		~RouterConfiguration(){
			// This runs the same save logic as Dispose, so an undisposed instance may still write
			// its file when it is collected.
			Dispose ();
		}
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Galnevel.Web.Route.Cfg.RouterConfiguration"/> class.
		/// </summary>
		public RouterConfiguration ()
		{
			// Both defaults are stored as booleans. Values read from the file replace them as
			// strings, and GetBooleanProperty parses either form through ToString.
			properties = new Dictionary<string, object>();
			properties.Add (RouterKeys.cEnableFactory, true);
			properties.Add (RouterKeys.cAutoSave, true);
			
			list = new List<RouterDomain>();
		}
		
		/// <summary>
		/// 得到一个域
		/// </summary>
		/// <value>
		/// 返回域.
		/// </value>
		public RouterDomain this[string domainName]{
			get{
				return GetRouterDomain(domainName, "*");	
			}
		}

		public RouterDomain this[string domainName,string port]{
			get{
				return GetRouterDomain(domainName, port);	
			}
		}
		/// <summary>
		/// Gets the property.
		/// </summary>
		/// <returns>
		/// The property.
		/// </returns>
		/// <param name='name'>
		/// Name.
		/// </param>
		public string GetProperty (string name)
		{
			// Throws KeyNotFoundException for a name that was never set. The typed getters below
			// inherit this.
			return properties[name].ToString();
		}

		/// <summary>
		/// Gets the property.
		/// </summary>
		/// <returns>
		/// The property.
		/// </returns>
		/// <param name='name'>
		/// Name.
		/// </param>
		/// <typeparam name='T'>
		/// The 1st type parameter.
		/// </typeparam>
		public T GetProperty<T>(string name){
			return (T) Convert.ChangeType(properties[name], typeof(T));
		}

		/// <summary>
		/// Gets the boolean property.
		/// </summary>
		/// <returns>
		/// The boolean property.
		/// </returns>
		/// <param name='name'>
		/// Name.
		/// </param>
		public bool GetBooleanProperty(string name){
			bool ok;
			// A value that cannot be parsed as a boolean yields false, so for example "yes" turns
			// auto-save off.
			bool.TryParse(GetProperty(name), out ok);
			return ok;
		}

		/// <summary>
		/// Gets the int property.
		/// </summary>
		/// <returns>
		/// The int property.
		/// </returns>
		/// <param name='name'>
		/// Name.
		/// </param>
		public int GetIntProperty(string name){
			int value;
			// A value that cannot be parsed as an integer yields 0.
			int.TryParse(GetProperty(name), out value);
			return value;
		}
		
		/// <summary>
		/// Sets the property.
		/// </summary>
		/// <returns>
		/// The property.
		/// </returns>
		/// <param name='name'>
		/// Name.
		/// </param>
		/// <param name='value'>
		/// Value.
		/// </param>
		public RouterConfiguration SetProperty(string name, object value){
			// Later values win. A property that appears twice in the file keeps the last one read.
			if(properties.ContainsKey(name)){
				properties[name] = value;
			}else{
				properties.Add(name, value);
			}
			return this;
		}
	
		/// <summary>
		/// Gets the current domain.
		/// </summary>
		/// <value>
		/// The current domain.
		/// </value>
		public RouterDomain CurrentDomain {
			get {
				// Matches on the host and port of the current request. This needs an HttpContext,
				// and if no domain matches it returns an empty domain with no rules.
				return  GetRouterDomain (HttpContext.Current.Request.Url.DnsSafeHost, HttpContext.Current.Request.Url.Port.ToString());
			}
		}
		#region IXmlSerializable 成员

		/// <summary>
		/// Gets the schema.
		/// </summary>
		/// <returns>
		/// The schema.
		/// </returns>
		public System.Xml.Schema.XmlSchema GetSchema()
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
			// Skips ahead to the first galnevel.web element and then to its router-config child. If
			// either is missing, nothing is loaded and no error is raised.
			if (reader.ReadToFollowing (cGalnevelWeb))
				if (reader.ReadToFollowing (cRouterConfiguration)) {
					XmlDocument doc = new XmlDocument ();
					doc.Load (reader.ReadSubtree ());

					XmlElement routerconfig = doc.DocumentElement;

					// Only "domain" and "property" children are read; other element names, comments
					// and text are ignored.
					foreach (XmlElement element in routerconfig.SelectNodes ("*")) {
						if (element.Name.ToLower () != RouterDomain.cRouterDomain) {
							if (element.Name.ToLower () != cProperty) {
								continue;
							}
							// A property element without a name attribute makes Attributes["name"]
							// null, and .Value then throws.
							SetProperty (element.Attributes ["name"].Value,	element.InnerText);
							continue;
						}
						
						// Missing bound or port attributes come back as empty strings, which
						// RouterDomain turns into "*".
						RouterDomain domain = new RouterDomain(
							element.GetAttribute(RouterDomain.cRouterDomainName), 
							element.GetAttribute(RouterDomain.cRouterDomainBound), 
							element.GetAttribute(RouterDomain.cRouterDomainPort)
						);
						
						foreach (XmlElement ruleelement in element.SelectNodes ("*")) {
							if (ruleelement.Name.ToLower () == RouterRule.cRouterRule) {
								RouterRule rule = new RouterRule (
										ruleelement.GetAttribute (RouterRule.cRuleRegex),
										ruleelement.GetAttribute (RouterRule.cRuleTarget),
										ruleelement.GetAttribute (RouterRule.cRuleValidator),
										ruleelement.GetAttribute (RouterRule.cAssembly),
										domain.Name,
								ruleelement.GetAttribute (RouterRule.cReplace),
								ruleelement.GetAttribute (RouterRule.cTrim));
								domain.Add (rule);
							}
						}
						// Domains are appended in file order. GetRouterDomain returns the first
						// match, so earlier domains take priority over later ones.
						list.Add(domain);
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
			// Domains are written before properties. ReadXml accepts them in either order.
			writer.WriteStartElement (cGalnevelWeb, "http://schemas.router.example/schemas/router.web/");
			writer.WriteStartElement (cRouterConfiguration);
			// domains
			foreach(RouterDomain domain in list){
				domain.WriteXml (writer);
			}
			foreach(KeyValuePair<string, object> pair in properties){
				writer.WriteStartElement(cProperty);
				writer.WriteAttributeString ("name", pair.Key);
				writer.WriteString(pair.Value.ToString());
				writer.WriteEndElement();
			}
			writer.WriteEndElement ();
			writer.WriteEndElement ();
		}

		/// <summary>
		/// To the xml.
		/// </summary>
		/// <returns>
		/// String.
		/// </returns>
		public string ToXml ()
		{
			StringBuilder stringBuilder = new StringBuilder ();
			// The declaration is added by hand and OmitXmlDeclaration is set, so the output has
			// exactly one declaration. A StringBuilder target would otherwise make the writer
			// declare utf-16.
			stringBuilder.AppendLine ("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
			XmlWriterSettings settings = new XmlWriterSettings ();
			settings.Encoding = Encoding.UTF8;
			settings.Indent = true;
			settings.OmitXmlDeclaration = true;
			XmlWriter xmlTextWriter = XmlWriter.Create (stringBuilder, settings);
			WriteXml (xmlTextWriter);
			xmlTextWriter.Close ();
			return stringBuilder.ToString ();
		}
		#endregion
		
		#region 静态方法
		
		/// <summary>
		/// Gets the config.
		/// </summary>
		/// <returns>
		/// The config.
		/// </returns>
		public static RouterConfiguration GetConfig(){
			// Returns null when nothing is cached, for example before Config runs or after the
			// cache evicts the entry. Callers dereference the result directly.
			if(HttpContext.Current.Cache[cCacheKey] != null){
				return (RouterConfiguration)HttpContext.Current.Cache[cCacheKey];			
			}
			return null;
		}
		
		#endregion

		#region 重载方法
		
		/// <summary>
		/// Config the specified configuration file.
		/// </summary>
		/// <param name='filepath'>
		/// Config file.
		/// </param>
		public void Config (string filepath)
		{
			// The path is recorded only after a successful read. Only file-based configurations
			// are saved back on Dispose.
			using(FileStream stream = new FileStream(filepath, FileMode.Open, FileAccess.Read)){
				Config(stream);
			}
			configFile = filepath;
		}
		
		/// <summary>
		/// Config the specified stream.
		/// </summary>
		/// <param name='stream'>
		/// Stream.
		/// </param>
		public void Config (Stream stream)
		{
			XmlReaderSettings settings = new XmlReaderSettings ();
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;
			XmlReader reader = XmlReader.Create (stream, settings);
			Config(reader);
			reader.Close();
			// The cache insert has no dependency or expiry, so changes to the file are not picked
			// up until the entry is evicted. Config needs a live HttpContext.
			HttpContext.Current.Cache.Insert(cCacheKey, this);
		}
		
		/// <summary>
		/// Config the specified reader.
		/// </summary>
		/// <param name='reader'>
		/// Reader.
		/// </param>
		public void Config(XmlReader reader){
			ReadXml (reader);
		}
		
		
		/// <summary>
		/// Gets the router domain,port=*.
		/// </summary>
		/// <returns>
		/// The router domain.
		/// </returns>
		/// <param name='hostname'>
		/// Hostname.
		/// </param>
		public RouterDomain GetRouterDomain (string hostname)
		{
			return GetRouterDomain (hostname, "*");
		}
		/// <summary>
		/// Gets the router domain.
		/// </summary>
		/// <returns>
		/// The router domain.
		/// </returns>
		/// <param name='hostname'>
		/// Hostname.
		/// </param>
		/// <param name='port'>
		/// Port.
		/// </param>
		public RouterDomain GetRouterDomain (string hostname, string port)
		{
			// The first domain in file order whose binding and port match is used.
			foreach(RouterDomain domain in list){
				if (domain.IsMatch (hostname, port))
					return domain;
			}
			// A fresh empty domain is returned instead of null, so callers can read Rules without
			// a null check.
			return new RouterDomain ();
		}
		#endregion
		
		#region IDisposable 成员

		/// <summary>
		/// Dispose this instance.
		/// </summary>
		public void Dispose ()
		{
			// Auto-save is on by default. A non-boolean value or "false" turns it off.
			if (GetBooleanProperty (RouterKeys.cAutoSave)) {
				if (!string.IsNullOrEmpty (configFile))
					File.WriteAllText (configFile, ToXml ());
			}
			// Saving runs at most once here, either through Dispose or through the finalizer.
			GC.SuppressFinalize (this);
		}

		#endregion
	}
}
