using System.Collections.Generic;
using System.Security;

/// <summary>
/// An action of the flow, read from an &lt;action&gt; element: the view it goes to and how it gets there.
/// </summary>
public class ActionNode
{
	#region Constants
	/// <summary>
	/// The tag of a parameter element.
	/// </summary>
	private const string PARAMETER_TAG = "parameter";
	#endregion

	#region Public properties
	/// <summary>
	/// The key the action is triggered with.
	/// </summary>
	public string Key { get; private set; }

	/// <summary>
	/// The key of the destination view; null or empty closes the top view.
	/// </summary>
	public string View { get; private set; }

	/// <summary>
	/// Whether the action waits in the queue when the flow is busy.
	/// </summary>
	public bool Queue { get; private set; }

	/// <summary>
	/// Whether the destination view is stacked over the current one.
	/// </summary>
	public bool Popup { get; private set; }

	/// <summary>
	/// Whether the overlay is shown behind the popup.
	/// </summary>
	public bool Overlay { get; private set; }

	/// <summary>
	/// Whether the loading screen covers the change.
	/// </summary>
	public bool Loading { get; private set; }

	/// <summary>
	/// Whether the destination view is loaded again when it is already open.
	/// </summary>
	public bool Reload { get; private set; }

	/// <summary>
	/// Whether the destination view is moved to its popup depth.
	/// </summary>
	public bool Reposition { get; private set; }

	/// <summary>
	/// Whether every popup is closed first.
	/// </summary>
	public bool UnstackAllPopup { get; private set; }

	/// <summary>
	/// Whether the top popup is closed first.
	/// </summary>
	public bool UnstackPreviousPopup { get; private set; }

	/// <summary>
	/// The parameters the action hands to the destination view.
	/// </summary>
	public Dictionary<string, object> Parameters { get; private set; }
	#endregion

	#region Constructors
	/// <summary>
	/// Reads an action from its element. A flag that is missing is false.
	/// </summary>
	/// <param name="element">The &lt;action&gt; element</param>
	public ActionNode(SecurityElement element)
		: this(element.Attribute("key"), element.Attribute("view"),
			element.TryParseAttribute("queue", bool.Parse, false),
			element.TryParseAttribute("popup", bool.Parse, false),
			element.TryParseAttribute("overlay", bool.Parse, false),
			element.TryParseAttribute("loading", bool.Parse, false),
			element.TryParseAttribute("reload", bool.Parse, false),
			element.TryParseAttribute("reposition", bool.Parse, false),
			element.TryParseAttribute("unstackAllPopup", bool.Parse, false),
			element.TryParseAttribute("unstackPreviousPopup", bool.Parse, false))
	{
		Parameters = ReadParameters(element);
	}

	/// <summary>
	/// Builds an action with no parameters.
	/// </summary>
	public ActionNode(string key, string view, bool queue, bool popup, bool overlay, bool loading, bool reload, bool reposition, bool unstackAllPopup, bool unstackPreviousPopup)
	{
		Key = key;
		View = view;
		Queue = queue;
		Popup = popup;
		Overlay = overlay;
		Loading = loading;
		Reload = reload;
		Reposition = reposition;
		UnstackAllPopup = unstackAllPopup;
		UnstackPreviousPopup = unstackPreviousPopup;
		Parameters = new Dictionary<string, object>();
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Reads the &lt;parameter key="..." type="string|bool|float|int"&gt;value&lt;/parameter&gt; children of an element.
	/// Any other type gives null; a bad value throws.
	/// </summary>
	/// <param name="element">The element</param>
	/// <returns>The parameters by key</returns>
	public static Dictionary<string, object> ReadParameters(SecurityElement element)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		foreach(SecurityElement parameter in element.GetElementsByTagName(PARAMETER_TAG))
		{
			string text = parameter.Text ?? string.Empty;
			object value = null;
			switch(parameter.Attribute("type"))
			{
				case "string": value = text; break;
				case "bool": value = bool.Parse(text); break;
				case "float": value = float.Parse(text); break;
				case "int": value = int.Parse(text); break;
			}
			parameters[parameter.Attribute("key")] = value;
		}
		return parameters;
	}
	#endregion
}
