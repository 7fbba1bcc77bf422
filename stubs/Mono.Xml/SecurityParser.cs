// Stand-in for Mono.Xml.SecurityParser of Mono's corlib: builds a System.Security.SecurityElement tree from System.Xml's
// parse of the text (on .NET 10 SecurityElement.FromString returns null, so it can't hand on to that).
using System.Security;
using System.Xml;

namespace Mono.Xml
{
	/// <summary>
	/// Parses an XML text into a <see cref="SecurityElement"/> tree.
	/// </summary>
	public class SecurityParser
	{
		#region Vars
		/// <summary>
		/// The root of the last parsed document.
		/// </summary>
		private SecurityElement m_Root;
		#endregion

		#region Public Methods
		/// <summary>
		/// Parses the given XML text. A text that is not well-formed XML throws an <see cref="XmlException"/>.
		/// </summary>
		/// <param name="xml">The XML text</param>
		public void LoadXml(string xml)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(xml);
			m_Root = ToSecurityElement(document.DocumentElement);
		}

		/// <summary>
		/// Returns the root element of the last parsed document.
		/// </summary>
		/// <returns>The root element</returns>
		public SecurityElement ToXml()
		{
			return m_Root;
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Copies an XML element, its attributes, its text and its child elements.
		/// </summary>
		private static SecurityElement ToSecurityElement(XmlElement xmlElement)
		{
			SecurityElement element = new SecurityElement(xmlElement.Name);
			foreach(XmlAttribute attribute in xmlElement.Attributes)
			{
				element.AddAttribute(attribute.Name, SecurityElement.Escape(attribute.Value));
			}

			string text = string.Empty;
			foreach(XmlNode child in xmlElement.ChildNodes)
			{
				if(child is XmlElement childElement)
				{
					element.AddChild(ToSecurityElement(childElement));
				}
				else if(child is XmlText || child is XmlCDataSection)
				{
					text += child.Value;
				}
			}

			if(text.Length > 0)
			{
				element.Text = SecurityElement.Escape(text);
			}
			return element;
		}
		#endregion
	}
}
