using System.Collections.Generic;
using System.Security;

/// <summary>
/// A view of the flow, read from a &lt;view&gt; element: the scene that holds it, its own actions and parameters.
/// A view may derive from a base view, whose values it keeps unless it sets them.
/// </summary>
public class ViewNode
{
	#region Constants
	/// <summary>
	/// The tag of an action element.
	/// </summary>
	private const string ACTION_TAG = "action";
	#endregion

	#region Vars
	/// <summary>
	/// The view's own actions by key.
	/// </summary>
	private readonly Dictionary<string, ActionNode> m_Actions = new Dictionary<string, ActionNode>();
	#endregion

	#region Public properties
	/// <summary>
	/// The key of the view.
	/// </summary>
	public string Key { get; private set; }

	/// <summary>
	/// The name of the scene that holds the view, and of the view's object in it.
	/// </summary>
	public string Name { get; private set; }

	/// <summary>
	/// The parameters handed to the view when it opens.
	/// </summary>
	public Dictionary<string, object> Parameters { get; private set; }

	/// <summary>
	/// The overlay's offset from this view, when set.
	/// </summary>
	public float? OverlayOffset { get; private set; }

	/// <summary>
	/// Whether the queued actions are cleared once this view is displayed.
	/// </summary>
	public bool ClearActionQueue { get; private set; }

	/// <summary>
	/// Whether the back button sends the application to the background.
	/// </summary>
	public bool ExitsOnBack { get; private set; }

	/// <summary>
	/// The action the back button triggers.
	/// </summary>
	public string DefaultAction { get; private set; }
	#endregion

	#region Constructors
	/// <summary>
	/// Reads a view from its element.
	/// </summary>
	/// <param name="element">The &lt;view&gt; element</param>
	public ViewNode(SecurityElement element) : this(element, null)
	{
	}

	/// <summary>
	/// Reads a view from its element, keeping the values of the base view that the element doesn't set.
	/// </summary>
	/// <param name="element">The &lt;view&gt; element</param>
	/// <param name="baseView">The base view, or null</param>
	public ViewNode(SecurityElement element, ViewNode baseView)
	{
		Key = element.Attribute("key");
		Name = element.Attribute("name") ?? baseView?.Name;
		OverlayOffset = element.HasAttributes("overlayOffset") ? float.Parse(element.Attribute("overlayOffset")) : baseView?.OverlayOffset;
		ClearActionQueue = element.TryParseAttribute("clearActionQueue", bool.Parse, baseView != null && baseView.ClearActionQueue);
		ExitsOnBack = element.TryParseAttribute("exitsOnBack", bool.Parse, baseView != null && baseView.ExitsOnBack);
		DefaultAction = element.Attribute("defaultAction") ?? baseView?.DefaultAction;

		Parameters = ActionNode.ReadParameters(element);
		foreach(SecurityElement actionElement in element.GetElementsByTagName(ACTION_TAG))
		{
			ActionNode action = new ActionNode(actionElement);
			m_Actions[action.Key] = action;
		}

		if(baseView != null)
		{
			foreach(KeyValuePair<string, object> parameter in baseView.Parameters)
			{
				Parameters.TryAdd(parameter.Key, parameter.Value);
			}
			foreach(KeyValuePair<string, ActionNode> action in baseView.m_Actions)
			{
				m_Actions.TryAdd(action.Key, action.Value);
			}
		}
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// The view's own action with the given key.
	/// </summary>
	/// <param name="key">The action key</param>
	/// <returns>The action, or null when the view has none with this key</returns>
	public ActionNode GetAction(string key)
	{
		ActionNode action;
		m_Actions.TryGetValue(key, out action);
		return action;
	}
	#endregion
}
