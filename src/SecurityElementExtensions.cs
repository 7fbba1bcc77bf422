using System;
using System.Collections.Generic;
using System.Security;

/// <summary>
/// Extension methods to read the flow XML from a SecurityElement tree.
/// </summary>
public static class SecurityElementExtensions
{
	/// <summary>
	/// Parses an attribute, or returns the default value when the element has no such attribute.
	/// </summary>
	/// <param name="element">The element</param>
	/// <param name="attributeName">The attribute</param>
	/// <param name="parse">Parses the attribute's text</param>
	/// <param name="defaultValue">The value when the attribute is missing</param>
	/// <returns>The parsed value</returns>
	public static T TryParseAttribute<T>(this SecurityElement element, string attributeName, Func<string, T> parse, T defaultValue)
	{
		string value = element.Attribute(attributeName);
		return value != null ? parse(value) : defaultValue;
	}

	/// <summary>
	/// Whether the element has the given attribute.
	/// </summary>
	/// <param name="element">The element</param>
	/// <param name="attributeName">The attribute</param>
	/// <returns>True when the attribute is there</returns>
	public static bool HasAttributes(this SecurityElement element, string attributeName)
	{
		return element.Attribute(attributeName) != null;
	}

	/// <summary>
	/// The child elements with the given tag, in document order. Only the direct children are read, so the actions
	/// declared inside a view stay that view's own.
	/// </summary>
	/// <param name="element">The element</param>
	/// <param name="tag">The tag</param>
	/// <returns>A new list of the matching children</returns>
	public static List<SecurityElement> GetElementsByTagName(this SecurityElement element, string tag)
	{
		List<SecurityElement> elements = new List<SecurityElement>();
		if(element.Children != null)
		{
			foreach(SecurityElement child in element.Children)
			{
				if(child.Tag == tag)
				{
					elements.Add(child);
				}
			}
		}
		return elements;
	}
}
