/*
 * An XmlTextWriter whose WriteStartDocument does nothing when includeStartDocument was false, so
 * the XML declaration is left out. Every constructor sets the flag, replacing the field's default
 * of true.
 */
using System;
using System.IO;
using System.Xml;
using System.Text;

namespace Galnevel.Utils
{
	public class SpecialXmlWriter : XmlTextWriter  
	{
		private Boolean m_includeStartDocument = true;

		public SpecialXmlWriter(TextWriter tw, Boolean includeStartDocument) : base(tw) 
		{  
			this.m_includeStartDocument = includeStartDocument;  
		}

		public SpecialXmlWriter(Stream sw, Encoding encoding,
			System.Boolean includeStartDocument) : base(sw, encoding) 
		{
			this.m_includeStartDocument = includeStartDocument;
		}
		
		public SpecialXmlWriter(string filePath, Encoding encoding,
			System.Boolean includeStartDocument) : base(filePath, encoding) 
		{
			this.m_includeStartDocument = includeStartDocument;
		}

		/// <summary>
		/// When the flag is false the base call is skipped entirely, so no declaration is written.
		/// </summary>
		public override void WriteStartDocument() 
		{
			if (this.m_includeStartDocument) 
			{
				base.WriteStartDocument();
			}
		}
	}
}
