using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Security;
using Mono.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using Debug = UnityEngine.Debug;

/// <summary>
/// This class manages the game flow defined in a xml file
/// - Load the flow manager from a specified file
/// - Track the views show on the screen
/// - Handle the changes of view (loading, popup, transition between views)
/// </summary>
public class FlowManager : SingletonComponent<FlowManager>
{
	/// <summary>
	/// Structure containing all the data loaded from the xml file
	/// </summary>
	public struct sFlowManagerXMLData
	{
		/// <summary>
		/// Dictionary of views defined in the xml file
		/// </summary>
		public Dictionary<string, ViewNode> views;
		
		/// <summary>
		/// Dictionary of actions defined in the xml file
		/// </summary>
		public Dictionary<string, ActionNode> flowActions;
	}
	
	/// <summary>
	/// View structures
	/// </summary>
	protected class ViewStack : List<View>
	{
		/// <summary>
		/// Add new view on top of stack
		/// </summary>
		/// <param name="view">View added</param>
		public void Push(View view)
		{
			Add( view );
		}
		
		/// <summary>
		/// Returns the top view from the stack
		/// </summary>
		/// <returns>Top view</returns>
		public View Pop()
		{
			View view = null;
			if(Count > 0)
			{
				view = this[Count - 1];
				RemoveAt(Count - 1);
			}
			return view;
		}

		/// <summary>
		/// View the top view of the stack
		/// </summary>
		/// <returns>Top view</returns>
		public View Peek()
		{
			View view = null;
			if(Count > 0)
			{
				view = this[Count - 1];
			}
			return view;
		}

		/// <summary>
		/// Get the position of a view
		/// </summary>
		/// <param name="viewKey">Key of the view to find</param>
		/// <returns>Index of the view</returns>
		public int IndexOf(string viewKey)
		{
			for(int i = 0; i < Count; i++)
			{
				if(this[i].Key == viewKey)
				{
					return i;
				}
			}
			return -1;
		}
	};
	
	/// <summary>
	/// Action structure
	/// </summary>
	protected class QueuedAction
	{
		/// <summary>
		/// Private backing field for Action
		/// </summary>
		private readonly System.Action m_Action;
		
		/// <summary>
		/// Reference to the view node on which the action was triggered on
		/// </summary>
		private readonly ViewNode m_ViewNode;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="FlowManager.QueuedAction"/> class
		/// </summary>
		/// <param name="actionKey">Action to invoke</param>
		/// <param name="parameters">Parameters of the action</param>
		/// <param name="onViewDisplayed">Callback when the view is displayed</param>
		/// <param name="loadingMode">Loading mode of the view</param>
		/// <param name="viewNode">View on which the action was queued</param>
		public QueuedAction(string actionKey, Dictionary<string, object> parameters, OnViewDisplayed onViewDisplayed, LoadSceneMode loadingMode, ViewNode viewNode)
		{
			// Running the action later goes back through TriggerAction, so it is checked again
			// against the view that is current when it runs.
			m_Action = (() => SingletonComponent<FlowManager>.Instance.TriggerAction(actionKey, parameters, onViewDisplayed, loadingMode));
			m_ViewNode = viewNode;
		}
		
		/// <summary>
		/// Gets the action
		/// </summary>
		public System.Action Action
		{
			get
			{
				return m_Action;
			}
		}
		
		/// <summary>
		/// Gets the view node
		/// </summary>
		public ViewNode ViewNode
		{
			get
			{
				return m_ViewNode;
			}
		}
	}
	
	/// <summary>
	/// Called when the back button is pressed and the current view defines no default action.
	/// Return nothing.
	/// </summary>
	public delegate void BackButtonPressed();

	/// <summary>
	/// Called when the view is displayed.
	/// Return nothing.
	/// </summary>
    public delegate void OnViewDisplayed();
	
	/// <summary>
	/// Called when the orientation changed.
	/// Return nothing.
	/// </summary>
	public delegate void OrientationChanged(ScreenOrientation orientation);
	
	#region Constants
	/// <summary>
	/// The debuge tag.
	/// </summary>
	private const string DEBUDGE_TAG = "FlowManager";
	
	/// <summary>
	/// The default flow resource path.
	/// </summary>
	private const string DEFAULT_FLOW_RESOURCE_PATH = "XML/Flow";
	
	/// <summary>
	/// The z offset for the loading widget
	/// </summary>
	public const float LOADING_DEPTH = -75f;
	
	/// <summary>
	/// The z offset for all popups in the scene.
	/// </summary>
	public const float POPUP_DEPTH = -3f;
	
	/// <summary>
	/// The z offset between each popups opened.
	/// </summary>
	public const float POPUP_DEPTH_OFFSET = -1f;
	
	/// <summary>
	/// The z offset for the overlay.
	/// </summary>
	public const float OVERLAY_DEPTH = -2.9f;
	
	/// <summary>
	/// The z offset relative to the highest view opened (the flow manager will take the higher z value between this variable and -2.9f)
	/// </summary>
	public const float OVERLAY_OFFSET = 1f;
	
	/// <summary>
	/// The name by which flowmanager serializer will know about this type
	/// </summary>
	public const string SCRIPT_NAME = "FlowManager";
	#endregion

	#region Vars
	
	/// <summary>
	/// Flag to clear the action queue on a flow/initialization.
	/// </summary>
	private static bool m_ClearActionQueue = true;
	
	/// <summary>
	/// The z offset for the loading widget/
	/// </summary>
	private static float m_LoadingDepth = LOADING_DEPTH;

	/// <summary>
	/// The z offset for all popups in the scene.
	/// </summary>
	private static float m_PopupDepth = POPUP_DEPTH;

	/// <summary>
	/// The z offset between each popups opened.
	/// </summary>
	private static float m_PopupDepthOffset = POPUP_DEPTH_OFFSET;

	/// <summary>
	/// The z offset for the overlay.
	/// </summary>
	private static float m_OverlayDepth = OVERLAY_DEPTH;

	/// <summary>
	/// Flag to know if a action if triggering
	/// </summary>
	private bool m_IsTriggeringAction;

	/// <summary>
	/// Flag to know if a view is being is is loading (Instance and destroy of views, loading screen animation, etc.)
	/// </summary>
	private bool m_IsLoading;
	
	/// <summary>
	/// Callback called when the game is started.
	/// </summary>
	private OnViewDisplayed m_OnFinishLauching;
	
	#region Loading sequence
	/// <summary>
	/// the OnViewDisplayed delegate provide in the TriggerAction method. (kept for the loading sequence)
	/// </summary>
	private OnViewDisplayed m_CurrentOnViewDisplayedDelegate;
	
	/// <summary>
	/// The current action node triggered (kept for the loading sequence)
	/// </summary>
	private ActionNode m_CurrentActionNode;

	/// <summary>
	/// The current loading mode (kept for the loading sequence)
	/// </summary>
	private LoadSceneMode m_CurrentLoadSceneMode;
	#endregion

	#region Launch with action
	/// <summary>
	/// Constant representing the last action to apply on a call to Launch or LaunchWithAction.
	/// </summary>
	private string m_ActionOnLaunch;

	/// <summary>
	/// Constant representing the last action parameters to apply on a call to Launch or LaunchWithAction.
	/// </summary>
	private Dictionary<string, object> m_ActionParamOnLaunch;
	#endregion

	#region Overlay infos
	/// <summary>
	/// Number of views that are currently closing or losing focus
	/// </summary>
	private int m_NbClosingViews;

	/// <summary>
	/// Number of views that are currently opening or gaining focus
	/// </summary>
	private int m_NbOpeningViews;
	#endregion

	/// <summary>
	/// The reference to the view node on which the action is being triggered (to support queued actions)
	/// </summary>
	private ViewNode m_ViewNodeOnActionTriggered;
	
	/// <summary>
	/// The initial view's key from the flow.
	/// </summary>
	private string m_InitialViewKey;
	#endregion

	#region Exposed variables

	#region Flow
	//views loaded from the flow manager
	/// <summary>
	/// Views mapped from the XML data
	/// </summary>
	protected Dictionary<string, ViewNode> m_Views = new Dictionary<string, ViewNode>();

	/// <summary>
	/// Stack of view keeping track of the current views displayed
	/// </summary>
	protected ViewStack m_ViewStack = new ViewStack();

	/// <summary>
	/// Stack of view keeping track of the views pending for destruction
	/// </summary>
	protected ViewStack m_ViewToPopStack = new ViewStack();

	/// <summary>
	/// Overlay stack, used to know when the overlay must be show or hide
	/// </summary>
	protected Stack m_OverlayStack = new Stack();
	
	/// <summary>
	/// Actions loaded from the flow manager
	/// </summary>
	protected Dictionary<string, ActionNode> m_FlowActions = new Dictionary<string, ActionNode>();

	/// <summary>
	/// Queue of triggered actions that were delayed because the current view couldn't accept them.
	/// </summary>
	private List<QueuedAction> m_QueuedActions = new List<QueuedAction>();
	#endregion

	#region Back button
	/// <summary>
	/// Is the back button on Android handled.
	/// </summary>
	private bool m_IsAndroidBackButtonEnabled = true;
	private BackButtonPressed m_OnBackButtonPressed = () => { return; };
	#endregion

	#region Orientation changed
	/// <summary>
	/// Callback called when the orientation changed.
	/// Return nothing.
	/// </summary>
	private OrientationChanged m_OnOrientationChanged = (orientation) => { return; };
	#endregion

	#region Touches
	/// <summary>
	/// Allows the flow manager to ignore the touches during the action is triggering.
	/// </summary>
	[SerializeField]
	[Tooltip("Are the touches ignored during an action is being triggered.")]
	private bool m_IsIgnoringTouches = true;
	#endregion

	#region Loading Screen
	/// <summary>
	/// The prefab to use as the loading screen.
	/// </summary>
	[SerializeField]
	[Tooltip("The prefab to use as the loading screen.")]
	private LoadingScreen m_LoadingPrefab;

	/// <summary>
	/// The loading screen's instance
	/// </summary>
	[SerializeField]
	[Tooltip("The instance of the loading screen. If no prefab, it will check if the instance already exist.")]
	private LoadingScreen m_LoadingScreen;
	#endregion

	#region Overlay
	/// <summary>
	/// The prefab to use for the overlay.
	/// </summary>
	[SerializeField]
	[Tooltip("The prefab to use as the overlay (semi-transparent plane) behind the popups.")]
	private GameObject m_OverlayPrefab;

	/// <summary>
	/// The instance of the overlay.
	/// </summary>
	[SerializeField]
	[Tooltip("The instance of the overlay. If no prefab, it will check if the instance already exist.")]
	private GameObject m_OverlayInstance;

	private static float m_OverlayOffset;
	private static bool m_HasOverlayOffset;
	#endregion
	#endregion

	#region Public properties
	#region Busy propertity
	/// <summary>
	/// Is the busy.
	/// </summary>
	public bool IsBusy
	{
		get
		{
			// Views still opening or closing also count as busy, so new actions wait until every
			// callback has reported back.
			return m_IsTriggeringAction || m_IsLoading || m_NbClosingViews > 0 || m_NbOpeningViews > 0;
		}
	}
	#endregion

	#region Views
	/// <summary>
	/// Gets the current view referenced by the top of the flow manager stack
	/// </summary>
	public View CurrentView
	{
		get
		{
			return m_ViewStack.Peek();
		}
	}

	/// <summary>
	/// Gets the key of the last active view.
	/// </summary>
	public string LastActiveViewKey
	{
		get;
		private set;
	}

	/// <summary>
	/// Gets the last used action key.
	/// </summary>
	public string LastUsedActionKey
	{
		get;
		private set;
	}

	/// <summary>
	/// Gets the current node on which the current view is defined
	/// </summary>
	public ViewNode CurrentViewNode
	{
		get
		{
			ViewNode viewNode = null;
			View currentView = CurrentView;
			if(currentView != null && m_Views.ContainsKey(currentView.Key))
			{
				viewNode = m_Views[currentView.Key];
			}
			return viewNode;
		}
	}
	#endregion

	#region Touch management
	/// <summary>
	/// Gets or sets a value indicating whether this instance is ignoring touches.
	/// </summary>
	public bool IsIgnoringTouches
	{
		get
		{
			return m_IsIgnoringTouches;
		}
		set
		{
			m_IsIgnoringTouches = value;
		}
	}
	#endregion

	#region Android call back
	/// <summary>
	/// Gets or sets the on loading hide.
	/// </summary>
	public Action OnLoadingScreenHidden
	{
		get
		{
			return m_OnLoadingScreenHidden;
		}
		set
		{
			m_OnLoadingScreenHidden = value;
		}
	}
	private event Action m_OnLoadingScreenHidden;

	/// <summary>
	/// Gets or sets the on loading show.
	/// </summary>
	public Action OnLoadingScreenShown
	{
		get
		{
			return m_OnLoadingScreenShown;
		}
		set
		{
			m_OnLoadingScreenShown = value;
		}
	}
	private event Action m_OnLoadingScreenShown;

	/// <summary>
	/// Gets or sets a value indicating whether this instance is android back button enabled.
	/// </summary>
	public bool IsAndroidBackButtonEnabled
	{
		get
		{
			return m_IsAndroidBackButtonEnabled;
		}
		set
		{
			m_IsAndroidBackButtonEnabled = value;
		}
	}

	/// <summary>
	/// Gets or sets the on android back button.
	/// </summary>
	public BackButtonPressed OnBackButtonPressed
	{
		get
		{
			// The getter never returns null, so callers may invoke the result directly.
			if(m_OnBackButtonPressed != null)
			{
				return m_OnBackButtonPressed;
			}
			else
			{
				return () => { return; };
			}
		}
		set
		{
			// The delegate is replaced, not added to. A delegate already in the list is ignored,
			// and null is accepted.
			if(value == null || m_OnBackButtonPressed == null || !m_OnBackButtonPressed.GetInvocationList().Contains(value))
			{
				m_OnBackButtonPressed = value;
			}
		}
	}
	#endregion

	#region OnOrientationChanged
	/// <summary>
	/// Gets or sets the orientation changed delegate.
	/// </summary>
	public OrientationChanged OnOrientationChanged
	{
		get
		{
			if(m_OnOrientationChanged != null)
			{
				return m_OnOrientationChanged;
			}
			return (orientation) => { return; };
		}
		set
		{
			if(value == null || m_OnOrientationChanged == null || !m_OnOrientationChanged.GetInvocationList().Contains(value))
			{
				m_OnOrientationChanged = value;
			}
		}
	}
	#endregion

	#region Loading screen
	/// <summary>
	/// Gets the current loading screen.
	/// </summary>
	public LoadingScreen LoadingScreen
	{
		get
		{
			return m_LoadingScreen;
		}
	}

	/// <summary>
	/// Sets the loading screen prefab.
	/// </summary>
	public LoadingScreen LoadingScreenPrefab
	{
		set
		{
			m_LoadingPrefab = value;
		}
	}
    #endregion

	#region Overlay
	/// <summary>
	/// Sets the overlay prefab.
	/// </summary>
	public GameObject OverlayPrefab
	{
		set
		{
			m_OverlayPrefab = value;
		}
	}
	#endregion

	#endregion

	#region Protected Methods
	protected override void Awake()
	{
		base.Awake();
		LastActiveViewKey = string.Empty;
	}

	/// <summary>
	/// Pulse checking for back button on Android.
	/// </summary>
	protected void Update()
	{
		if(IsAndroidBackButtonEnabled && Input.GetKeyUp(KeyCode.Escape))
		{
			OnAndroidBackButton();
		}
	}

	/// <summary>
	/// Sets some variables before termination.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		StopAllCoroutines();
	}
	#endregion

	#region Public Methods

	#region Loading and launching
	/// <summary>
	/// Loads the flow manager data from the specified xml
	/// </summary>
	/// <param name="path">File path to load</param>
	/// <returns>Data loaded from the xml file</returns>
	public static sFlowManagerXMLData Load(string path)
	{
		sFlowManagerXMLData data = new sFlowManagerXMLData();
		Dictionary<string, ViewNode> views = new Dictionary<string, ViewNode>();
		Dictionary<string, ActionNode> actions = new Dictionary<string, ActionNode>();

		// Load the content file using SecurityParser
		try
		{
            TextAsset flowFile = Resources.Load(path) as TextAsset;
            SecurityParser parser = new SecurityParser();
            parser.LoadXml(flowFile.text);
            var xmlDocument = parser.ToXml();

            // These settings are static, so they carry over to later loads. An attribute that is
            // missing keeps the value from the previous load.
            m_ClearActionQueue = xmlDocument.TryParseAttribute<bool>("clearActionQueue", bool.Parse, m_ClearActionQueue);
            m_LoadingDepth = xmlDocument.TryParseAttribute("loadingDepth", float.Parse, m_LoadingDepth);
            m_OverlayDepth = xmlDocument.TryParseAttribute("overlayDepth", float.Parse, m_OverlayDepth);
            m_PopupDepth = xmlDocument.TryParseAttribute("popupDepth", float.Parse, m_PopupDepth);
            m_PopupDepthOffset = xmlDocument.TryParseAttribute("popupDepthOffset", float.Parse, m_PopupDepthOffset);

            m_OverlayOffset = xmlDocument.TryParseAttribute("overlayOffset", float.Parse, m_OverlayOffset);
			// This is tracked apart from the value, because RefreshOverlay uses the global offset
			// only when the attribute was actually present.
			m_HasOverlayOffset = xmlDocument.HasAttributes("overlayOffset");

            var actionElements = xmlDocument.GetElementsByTagName("action");
			foreach(SecurityElement xmlAction in actionElements)
			{
				ActionNode action = new ActionNode(xmlAction);
				// Duplicate action keys keep the first definition and log the later ones.
				if(!actions.ContainsKey(action.Key))
				{
					actions.Add(action.Key, action);
				}
				else
				{
					Debug.Log("An action with the key " + action.Key + " already exists in the FlowManager");
				}
			}

            var viewElements = xmlDocument.GetElementsByTagName("view");
			List<SecurityElement> addedViews = new List<SecurityElement>();
			// Views are resolved in passes, because a view that sets "base" can only be built once
			// its base view exists. For example, with C based on B and B based on A, listed in the
			// order C, B, A, it takes three passes.
			while(viewElements.Count > 0)
			{
				addedViews.Clear();
				// Elements are removed only after the loop, so the collection is never changed
				// while it is being enumerated.
				foreach(SecurityElement xmlView in viewElements)
				{
					//we find the base view to derive the current one from
					ViewNode view = null;
					string baseViewKey = xmlView.Attribute("base");
					//create the default view for views that don't derive from any view
					if(string.IsNullOrEmpty(baseViewKey))
					{
						view = new ViewNode(xmlView);
					}
					//we create a dervied view for views that are derived from any other view
					else if(views.ContainsKey(baseViewKey))
					{
						view = new ViewNode(xmlView, views[baseViewKey]);
					}
					else
					{
						//we haven't yet loaded the view this view derives from, so we skip
						continue;
					}
					// A duplicate key keeps the first view found. The duplicate element stays in
					// viewElements, so a later pass sees it again and logs the warning again.
					if(!views.ContainsKey(view.Key))
					{
						views.Add(view.Key, view);
						addedViews.Add(xmlView);
					}
					else
					{
						Debug.LogWarning("A view with the key " + view.Key + " already exists");
					}
				}

				// A pass that adds nothing means every remaining view has a missing or circular
				// base. Without this break the loop would never end.
				if(addedViews.Count > 0)
				{
					foreach(SecurityElement xmlView in addedViews)
					{
						viewElements.Remove(xmlView);
					}
				}
				else
				{
					Debug.LogError("There are remaining views to be added, however no more views can be qualified. Fix your inheritance hierarchies!");
					break;
				}
			}
		}
		catch(Exception ex)
		{
			// On any failure both dictionaries in the returned data are null. The callers assign
			// them to m_Views and m_FlowActions, so the next lookup throws.
			Debug.Log(ex.ToString());
			return data;
		}
		
		data.views = views;
		data.flowActions = actions;
		return data;
	}

	/// <summary>
	/// Loads a flow file and launches the application
	/// </summary>
	/// <param name="path">flow path to load (in Assets/Resources)</param>
	/// <param name="initialViewKey">the key of the view to start the game with</param>
	public void Initialize(string path, string initialViewKey = null)
	{
		if(!string.IsNullOrEmpty(path)) {
			sFlowManagerXMLData data = Load(path);
			m_Views = data.views;
			m_FlowActions = data.flowActions;
			m_IsTriggeringAction = false;
			m_IsLoading = false;
		}

		if(!string.IsNullOrEmpty(initialViewKey)) {
			m_InitialViewKey = initialViewKey;
		}
	}

	/// <summary>
	/// Starts the game with the first view. 
	/// <para>See Initialize.</para>
	/// </summary>
	public void Launch()
	{
		if(!string.IsNullOrEmpty(m_InitialViewKey)) {
			// This builds a synthetic action that only opens the initial view. It triggers nothing
			// before the view is loaded.
			ActionNode actionNode = new ActionNode(null, m_InitialViewKey, false, false, false, true, false, false, false, false);
			if(m_Views.ContainsKey(m_InitialViewKey)) {
				StartCoroutine(DisplayView(actionNode, null, null, LoadSceneMode.Additive));
			}
		}
		else {
			Debug.LogError("Cannot launch flow. m_InitialViewKey is null/empty. Was Initialize() called?");
		}
    }

	/// <summary>
	/// Load and start the unity scene with the view specified
	/// </summary>
	/// <param name="path">Path of the flow file</param>
	/// <param name="initialViewKey">Initial view to launch</param>
	/// <param name="useLoading">Not used.</param>
	public void Launch(string path, string initialViewKey, bool useLoading = true)
	{
		Initialize(path, initialViewKey);
		
		ActionNode actionNode = new ActionNode(null, initialViewKey, false, false, false, true, false, false, false, false);
		
		if(m_Views.ContainsKey(initialViewKey)) {
			StartCoroutine(DisplayView(actionNode, null, null, LoadSceneMode.Additive));
		}
    }

	// Initialize the flow manager using the name of the active scene to guess which view to start with
	public void LaunchFromScene(Scene scene, bool useLoading = true)
	{
		// Build index 0 is treated as the boot scene and launches the configured initial view. Any
		// other scene is mapped to a view by its scene name.
		if(scene.buildIndex == 0) {
			Launch();
		}
		else {
			string key = GetViewKeyForSceneName(m_Views.Values, scene.name);
			// An empty scene is created first, because Unity cannot unload the only loaded scene.
			Scene temp = SceneManager.CreateScene(typeof(FlowManager).Name); // add a temporary empty scene
			AsyncOperation operation = SceneManager.UnloadSceneAsync(scene);   // unload our boot scene
			// These handlers run in the order they were added, so Launch is queued before the
			// temporary scene is unloaded. The key may be null if no view uses the scene's name.
			operation.completed += (x) => { Launch(null, key, useLoading); };
			operation.completed += (x) => { SceneManager.UnloadSceneAsync(temp); }; // remove temp scene when boot has been unloaded
			operation.completed += (x) => { Resources.UnloadUnusedAssets(); };
		}
	}

	/// <summary>
	/// Initializes the flow manager, display the given view, and play/trigger an action once the view is loaded.
	/// </summary>
	/// <param name="path">Path to the flow file</param>
	/// <param name="initialViewKey">Initial view's key</param>
	/// <param name="useLoading">Not used.</param>
	/// <param name="clearViews">Close all view before opening the initial one</param>
	/// <param name="onViewDisplayed">Callback called when the view is shown</param>
	/// <param name="actionOnLoaded">Action to play when the scene is loaded</param>
	/// <param name="actionParameters">Dictionary of parameters related to the action playing on loaded</param>
	public void LaunchWithAction(string path, string initialViewKey, bool useLoading = true, bool clearViews = false, OnViewDisplayed onViewDisplayed = null, string actionOnLoaded = "", Dictionary<string, object> actionParameters = null)
	{
		//Load the flow data
		sFlowManagerXMLData data = Load(path);
		m_Views = data.views;
		m_FlowActions = data.flowActions;
		m_IsTriggeringAction = false;
		m_IsLoading = false;
		m_OnFinishLauching = onViewDisplayed;
		m_ActionOnLaunch = actionOnLoaded;	
		m_ActionParamOnLaunch = actionParameters;

		//Remove all views before showing next scene
		if(clearViews)
		{
			// PopView(true) unloads each scene at once. Peek returns null once the stack is empty,
			// which ends the loop.
			while(m_ViewStack.Peek() != null)
			{
				PopView();
			}
			m_ViewStack.Clear();
			m_OverlayStack.Clear();
			if(m_OverlayInstance != null)
			{
				m_OverlayInstance.SetActiveRecursivelyPre4(false);
			}
		}

		//Create a fake action node to play on the next scene automatically
		ActionNode actionNode = new ActionNode(null, initialViewKey, false, false, false, true, false, false, false, false);
		
		if(m_Views.ContainsKey(initialViewKey))
		{
			// OnFinishLaunching runs once the view is displayed, and then plays the stored launch
			// action.
			StartCoroutine(DisplayView(actionNode, null, OnFinishLaunching, m_CurrentLoadSceneMode));
		}
    }

	/// <summary>
	/// Determines whether the specified view is on the stack.
	/// </summary>
	/// <returns>true, if the view is on the stack, false otherwise</returns>
	/// <param name="view">View to check</param>
	public bool IsViewOnTheStack(string view)
	{
		return m_ViewStack.IndexOf(view) > -1;
	}

	/// <summary>
	/// To call when the game has been launched.
	/// </summary>
	public void OnFinishLaunching()
	{
		//Invoke launching delegate is not null
		if(m_OnFinishLauching != null)
		{
			m_OnFinishLauching();
			m_OnFinishLauching = null;
		}

		//Play action on launching is not empty
		if(!string.IsNullOrEmpty(m_ActionOnLaunch))
		{
			TriggerAction(m_ActionOnLaunch, m_ActionParamOnLaunch, null, LoadSceneMode.Additive);
		}
		// The launch action runs once, and is then cleared so later displays do not repeat it.
		m_ActionOnLaunch = string.Empty;
		m_ActionParamOnLaunch = null;
	}

	/// <summary>
	/// Invokes the action based on the name of the button clicked
	/// </summary>
	/// <param name="actionKey">Key of the action to trigger</param>
	/// <param name="parameters">Parameters to pass to the action</param>
	/// <param name="onViewDisplayed">Reference to the method to call after the view has been shown</param>
	/// /// <param name="loadingMode">Loading mode to use when triggering the action</param>
	/// <returns>
	/// True if the action could be successfully triggered, false can be caused by the action being invalid, destination view invalid, or current
	/// view canceling the action in it's OnTriggerAction implementation.
	/// </returns>
	public bool TriggerAction(string actionKey, Dictionary<string, object> parameters = null, OnViewDisplayed onViewDisplayed = null, LoadSceneMode loadingMode = LoadSceneMode.Additive)
	{
		bool validAction = false;
		//Checks if the system is busy before trigger the new action
		if(IsBusy)
		{
			//We check if the action is queuable
			ActionNode actionNode = null;
			ViewNode viewNode = null;

			//We first check the view node on which this action was triggered to check for our action
			//note that this step will only prove usefull when this action was queued, as there is no 
			//other actions being processed at the same time
			if(m_ViewNodeOnActionTriggered != null)
			{
				actionNode = m_ViewNodeOnActionTriggered.GetAction(actionKey);
			}
			
			//if our view node couldn't be found, either because no view node was set, or no action 
			//was found on that view node, we look on the current view node, or flow actions respectively
			if(actionNode == null)
			{
				//we check the current view if it has this action
				if(CurrentViewNode != null && (CurrentViewNode != m_ViewNodeOnActionTriggered))
				{
					actionNode = CurrentViewNode.GetAction(actionKey);
				}

				//we also check the overall flow for this action and all actions are null
				if(actionNode == null && m_FlowActions.ContainsKey(actionKey))
				{
					actionNode = m_FlowActions[actionKey];
				}
			}
			//this was an action queued from the current view, so we need to remember it
			else
			{
				viewNode = m_ViewNodeOnActionTriggered;
			}

			//The action is queuable if the action is found, and the queue flag is set to true
			if(actionNode != null && actionNode.Queue)
			{
				//We create a queued action and add it to the queue
				var queuedAction = new QueuedAction(actionKey, parameters, onViewDisplayed, loadingMode, viewNode);
				m_QueuedActions.Add(queuedAction);
			}
		}
		else
		{
			string errorMessage = "Can't trigger the action " + actionKey;

			// Setting this marks the manager busy, so a TriggerAction reached from OnTriggerAction
			// or CloseView gets queued instead of nesting. It is cleared below once this call
			// returns, and DisplayView clears it again.
			m_IsTriggeringAction = true;
			if(CurrentViewNode != null)
			{
				//The action will first be search on the current view
				ActionNode actionNode = CurrentViewNode.GetAction(actionKey);

				//If the action if not found it will be searched on the default action list
				if(actionNode == null && m_FlowActions.ContainsKey(actionKey))
				{
					actionNode = m_FlowActions[actionKey];
				}

				//Action found
				if(actionNode != null)
				{
					LastUsedActionKey = actionNode.Key;
					//Is the view to be displayed defined
					if(string.IsNullOrEmpty(actionNode.View) || m_Views.ContainsKey(actionNode.View))
					{
						//Creating the dictionary of parameters
						Dictionary<string, object> newParameters = null;
						//We add all parameters from action
						if(parameters != null)
						{
							newParameters = new Dictionary<string, object>(parameters);
						}
						else
						{
							newParameters = new Dictionary<string, object>();
						}

						//We finally add all parameters predefined in the xml
						foreach(KeyValuePair<string, object> parameter in actionNode.Parameters)
						{
							AddParameter(newParameters, parameter.Key, parameter.Value);
						}

						//If the view will accept the action
						if(CurrentView == null ||
						   (CurrentView != null && CurrentView.OnTriggerAction(actionKey, newParameters)))
						{
							// Touches are turned back on only in OnLoadingSequenceCompleted. A
							// path that never reaches it leaves touches off.
							if(m_IsIgnoringTouches)
							{
								TouchManager.Instance.IsHandlingTouches = false;
							}

							// These are saved because the load may resume later from
							// OnViewClosedOrFocusLost, which has no arguments for the action.
							m_ViewNodeOnActionTriggered = CurrentViewNode;
							m_CurrentActionNode = actionNode;
							m_CurrentLoadSceneMode = loadingMode;
							m_CurrentOnViewDisplayedDelegate = onViewDisplayed;
							
							bool shouldLoadDirectly = true;
							// Proceed to close the views old way, first close views that will unload
							// Then play the action and load the desired view
							if(m_ViewStack.IndexOf(actionNode.View) >= 0 || 
								m_ViewStack.Count <= 1 || 
								actionNode.Popup || 
								actionNode.View == null || 
								actionNode.UnstackAllPopup ||
								actionNode.UnstackPreviousPopup)
							{
								// Prepare a list of views to be removed from the view stack
								List<View> viewsWillBeRemoved = new List<View>();
								foreach(View view in m_ViewStack)
								{
									// If we need to reload the current view, make it unload
									if(actionNode.View == null || view.Key != actionNode.View || actionNode.Reload)
									{
										// We don't need to close view above the popup destination by default (IE if the destination is null)
										if(IsViewWillUnload(view, actionNode))
										{
											viewsWillBeRemoved.Add(view);
										}
									}
								}

								//If some view will be removed, Flowmanager will wait the end of the closing view action by loading the new view
								if(viewsWillBeRemoved.Count > 0)
								{
									// This is an assignment, not an increment.
									// OnViewClosedOrFocusLost counts it down, and DisplayView
									// starts when it reaches zero, so each view in the list must
									// report back exactly once.
									m_NbClosingViews = viewsWillBeRemoved.Count;
									foreach(View viewToClose in viewsWillBeRemoved)
									{
										viewToClose.CloseView(newParameters);
									}
									//We do not display the view as the LoadView call will be done upon closing completion
									shouldLoadDirectly = false;
								}
								// If no view will be closed, and the action is trying to load a different view, then we force
								// the view to lose focus
								else if(!string.IsNullOrEmpty(actionNode.View) && m_ViewStack.Peek().Key != actionNode.View)
								{
									// The stack is not empty here, because a count of one or less
									// already sends the action through this branch with a non-null
									// top view. The top view must call OnViewClosedOrFocusLost
									// once it has lost focus, or loading never resumes.
									m_NbClosingViews = 1;
									m_ViewStack.Peek().LoseFocus(newParameters);
									// Same as above, we will not load the view until loosing the focus is done
									shouldLoadDirectly = false;
								}
							}
							
							if(shouldLoadDirectly)
							{
								StartCoroutine(DisplayView(actionNode, newParameters, onViewDisplayed, m_CurrentLoadSceneMode));
							}
							
							validAction = true;
						}
						else
						{
							errorMessage += " as the current view " + actionNode.View + " canceled it in the virtual function OnTriggerAction";
						}
					}
					else
					{
						errorMessage += " as the view " + actionNode.View + " isn't defined";
					}
				}
				else
				{		
					errorMessage += " as it isn't defined in the view " + CurrentViewNode.Key;
				}
			}
			else
			{
				errorMessage += " as the current view is null";
			}

			m_IsTriggeringAction = false;
			
			if(!validAction)
			{
				Debug.Log(errorMessage);
			}
		}
		
		return validAction;
	}
	#endregion

	#region Overlay events
	/// <summary>
	/// To call when a view is closed.
	/// </summary>
	/// <param name="parameters">Parameters transferring from the closed view to the destination view</param>
	public void OnViewClosedOrFocusLost(Dictionary<string, object> parameters)
	{
		// The pending action's node, mode and callback come from the fields saved in
		// TriggerAction, not from the caller. The parameters passed to this method replace the
		// merged ones built there.
		m_NbClosingViews -= 1;
		
		// "<= 0" rather than "== 0" means an extra call also starts DisplayView. That call returns
		// at once if a load is already running, because m_IsLoading is set.
		if(m_NbClosingViews <= 0)
		{
			StartCoroutine(DisplayView(m_CurrentActionNode, parameters, m_CurrentOnViewDisplayedDelegate, m_CurrentLoadSceneMode));
		}
	}

	/// <summary>
	/// To call when a view is opened.
	/// </summary>
	public void OnViewOpenedOrFocusGained()
	{
		// Each OpenView or GainFocus started in DisplayView adds one here. The view must report
		// back exactly once, or touches stay off and the display callback never fires.
		m_NbOpeningViews -= 1;
		
		if(m_NbOpeningViews <= 0)
		{
			OnLoadingSequenceCompleted(m_CurrentOnViewDisplayedDelegate);
		}
	}
	#endregion

	#region Android partiels
	/// <summary>
	/// Moves the application to the background.
	/// </summary>
	[Conditional("UNITY_ANDROID")]
	public void ExitToHomeScreen()
	{
		AndroidJavaClass javaClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = javaClass.GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call<bool>("moveTaskToBack", true);
	}

	/// <summary>
	/// Called when the orientation changed.
	/// </summary>
	/// <param name="message">Orientation among LANDSCAPE and PORTRAIT</param>
	public void OnOrientationChange(string message)
	{
		if(m_OnOrientationChanged != null)
		{
			ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
			// Any message other than "PORTRAIT" is reported as LandscapeLeft.
			if(message.Equals("PORTRAIT"))
			{
				orientation = ScreenOrientation.Portrait;
			}
			m_OnOrientationChanged(orientation);
		}
	}
	#endregion
	#endregion

	#region Protected Methods

	/// <summary>
	/// Displays the view defined in the action.
	/// </summary>
	/// <param name="actionNode">Action node defining the view to load, the kind of transition to display, etc.</param>
	/// <param name="parameters">Parameters to pass to the view as it is instantiated</param>
	/// <param name="onViewDisplayed">Action to call when the view is displayed</param>
	/// <param name="loadingMode">Loading mode defines which scene will be unload to show the new one</param>
	protected IEnumerator DisplayView(ActionNode actionNode, Dictionary<string, object> parameters, OnViewDisplayed onViewDisplayed, LoadSceneMode loadingMode = LoadSceneMode.Additive)
    {
        // A second DisplayView started while one is running does nothing, so a request started at
        // that point is dropped rather than delayed.
        if(!m_IsLoading)
        {
			bool isViewWillBeLoaded = false;
			bool isViewWillGainFocus = false;
            m_IsLoading = true;
			m_CurrentOnViewDisplayedDelegate = onViewDisplayed;
			// Loading-screen actions destroy popped views at once and free memory while the
			// loading screen hides them. Other actions keep the old views until the new one is in
			// place, so nothing blank appears in between.
			bool isDestroyNow = actionNode.Loading;
            string actionNodeView = actionNode.View;
            ViewNode viewNode = null;
            if(!string.IsNullOrEmpty(actionNodeView))
            {
                viewNode = m_Views[actionNodeView];
            }
			
			if(CurrentViewNode != null)
			{
				LastActiveViewKey = CurrentViewNode.Key;
			}

            //Load the loading screen
			if(actionNode.Loading)
			{
				ShowLoading(OnLoadingScreenShown, parameters);
				//Wait until loading screen is displayed
				while(m_LoadingScreen != null && m_LoadingScreen.IsBusy)
				{
					yield return null;
				}
			}
            
            // A shorter stack after popping means an existing view has come back to the top, so
            // below it gains focus instead of being loaded.
            int nbViewsBeforePopping = m_ViewStack.Count;
            

            //Unload the current view
            //Popup not supported for first view
            if(viewNode == null)
            {
                // An action with no destination view pops only the top view, which closes the top
                // popup.
                PopView(false);
                RefreshOverlay(actionNode, viewNode);
            }
            else if(CurrentView != null)
            {
                //Remove all view until the desination view
                int newViewIndex = -1;
                for(int i = 0; i < m_ViewStack.Count && newViewIndex < 0; i++)
                {
                    if(m_ViewStack[i].Key == actionNodeView)
                    {
                        newViewIndex = i;
                    }
                }

                // This pops everything above the destination, and only when the destination is
                // already stacked. For example, with [A, B, C] and destination A, the loop pops C
                // and then B.
                for(int i = m_ViewStack.Count - 1; i > newViewIndex && newViewIndex >= 0; i--)
                {
                    PopView(isDestroyNow);
                }
                
                //If the destination is an already opened view and the reload flag is set to true, it will unload the current view and load a new one
                if(CurrentView != null && CurrentView.Key == actionNodeView && actionNode.Reload)
                {
                    PopView(isDestroyNow);
                }
                else if(CurrentView != null && CurrentView.Key != actionNodeView)
                {
                    if(actionNode.Popup)
                    {
						bool refreshOverlay = false;
                        if(actionNode.UnstackAllPopup)
                        {
                            //Unstack all popup
                            while(m_ViewStack.Count > 1 && m_ViewStack.Peek() != null)
                            {
								refreshOverlay = true;
                                PopView(isDestroyNow);
                            }
                        }
                        else if(actionNode.UnstackPreviousPopup)
                        {
                            //Unstack the last popup
                            if(m_ViewStack.Count > 1 && m_ViewStack.Peek() != null)
                            {
								refreshOverlay = true;
                                PopView(isDestroyNow);
                            }
                        }

						if(refreshOverlay)
						{
							RefreshOverlay(actionNode, viewNode);
						}
                    }
                    else
                    {
                        // A non-popup destination that is not stacked replaces the whole stack.
                        while(m_ViewStack.Peek() != null)
                        {
                            PopView(isDestroyNow);
                        }
                    }
                }

				if(isDestroyNow)
				{
					RefreshOverlay(actionNode, viewNode);
					// The collection runs before and after the unload so that the views that were
					// just released can be reclaimed while the loading screen covers the change.
					GC.Collect();
					AsyncOperation async = Resources.UnloadUnusedAssets();
					yield return async;
					
					GC.WaitForPendingFinalizers();
				}
            }

			if(nbViewsBeforePopping > m_ViewStack.Count)
			{
				isViewWillGainFocus = true;
			}

            //Load and instantiate the new view
            if(viewNode != null)
            {
                //The action will be played if the destination view isn't already at the top of the view stack or if the reload flag is set to true
                if(m_ViewStack.Peek() == null || actionNodeView != m_ViewStack.Peek().Key || actionNode.Reload)
                {
					// Loading synchronously is used only for the first view with no loading
					// screen, where nothing on screen would show the stall. Every other load is
					// asynchronous.
					if(m_ViewStack.Count == 0 && !actionNode.Loading)
					{
						SceneManager.LoadScene(viewNode.Name, loadingMode);
						yield return null;
					}
					else
					{
						AsyncOperation async = SceneManager.LoadSceneAsync(viewNode.Name, loadingMode);
						while(!async.isDone)
						{
							yield return null;
						}
					}
					isViewWillBeLoaded = true;

					//Get all views in the scene
					View view = null;
					View[] views = (View[])GameObject.FindObjectsOfType(typeof(View));
					
					//Look for the new view in all the views in the scene
					foreach(View item in views)
					{
						//Check if the current view isn't already present in the view stack
						if(!m_ViewStack.Contains(item) && item.name == viewNode.Name)
						{
							view = item;
						}
					}
					
					//The new view will be added to the view stack
					if(view != null)
					{
						view.Key = viewNode.Key;

						// Wait until Views are loaded before adding it to the view stack. This addresses issues
						// with two popups being active simultaneously for too long when they should be closing/opening
						// if there are active operations on the view as it is loading (adding to overlays, etc)
						while(view.IsLoading)
						{
							yield return null;
						}

						if(actionNode.Reposition)
						{
							// Popup depth grows with the stack. For example, with the defaults (-3
							// and -1) and two views stacked, the popup sits at z = -3 + 2 * -1 =
							// -5.
							view.transform.localPosition = new Vector3(0f, 0f, actionNode.Popup ? m_PopupDepth + m_ViewStack.Count * m_PopupDepthOffset : 0f);
						}
						m_ViewStack.Push(view);
						// This keeps the overlay stack the same size as the view stack. PopView
						// pops both together, so every push or pop must be matched.
						m_OverlayStack.Push(actionNode.Popup && actionNode.Overlay);
					}
					else
					{
						Debug.Log("Couldn't find the GameObject " + viewNode.Name + ", make sure the view name matches the GameObject name in the Unity scene");
					}
				}
            }

			DestroyViewToPop();

			if(!isDestroyNow)
			{
				RefreshOverlay(actionNode, viewNode);
				Resources.UnloadUnusedAssets();
			}
			
			m_IsLoading = false;
			m_IsTriggeringAction = false;
			
            //The destination view is prepared for the views lifecycle
			if(m_ViewStack.Peek() != null && (string.IsNullOrEmpty(actionNodeView) || actionNodeView == m_ViewStack.Peek().Key))
            {
                Dictionary<string, object> newParameters = new Dictionary<string, object>();
				//We add the last viewname
				newParameters.Add("FROM", LastActiveViewKey);

				if(parameters != null)
                {
                    foreach(KeyValuePair<string, object> parameter in parameters)
                    {
                        AddParameter(newParameters, parameter.Key, parameter.Value);
                    }
                }
                
                // The XML parameters of the destination view come last, so earlier values win when
                // the same key appears.
                foreach(KeyValuePair<string, object> parameter in CurrentViewNode.Parameters)
				{
					AddParameter(newParameters, parameter.Key, parameter.Value);
				}
				
				if(isViewWillBeLoaded)
				{
					m_ViewStack.Peek().OnViewLoaded(newParameters);
					
					if(actionNode.Loading)
					{
						yield return StartCoroutine(HideLoadingScreen());
					}
					
					// Tell the overlay system that another buddy is on the way and increment count
					m_NbOpeningViews++;
					m_ViewStack.Peek().OpenView(newParameters);
				}
				else if(isViewWillGainFocus)
				{
					if(actionNode.Loading)
					{
						yield return StartCoroutine(HideLoadingScreen());
					}
					
					// Tell the overlay system that another buddy is on the way and increment count
					m_NbOpeningViews++;
					m_ViewStack.Peek().GainFocus(newParameters);
				}
				else
				{
					if(actionNode.Loading)
					{
						yield return StartCoroutine(HideLoadingScreen());
					}
					
					// When the destination was already on top and not reloaded, it handles the
					// action in place. The sequence completes here without waiting for any
					// opening.
					m_ViewStack.Peek().HandleAction(actionNode.Key, newParameters);
					OnLoadingSequenceCompleted(onViewDisplayed);
				}

				NotifyObservers(newParameters);
            }
			else
			{
				if(actionNode.Loading)
				{
					yield return StartCoroutine(HideLoadingScreen());
				}
			}
			
			// This runs even when nothing was displayed, so the queued actions and the triggering
			// view node are always cleared or consumed after each load.
			CheckForQueuedActions();
		}
    }

	/// <summary>
	/// Checks for queued actions.
	/// </summary>
	protected void CheckForQueuedActions()
	{
		//If there is any actions queued up
		if(m_QueuedActions != null && m_QueuedActions.Count > 0)
		{
			//Check that we are no in some transition which would point that there is no view
			if(CurrentView != null && CurrentView.HandlesQueuedActions)
			{
				//Loop through is in FIFO order, invoke them, remove them
				for(int i = 0; i < m_QueuedActions.Count; i++)
				{
					QueuedAction action = m_QueuedActions[i];
					if((action.ViewNode != null && action.ViewNode == CurrentViewNode) || action.ViewNode == null)
					{
						// The manager is not busy at this point, so the first action starts a new
						// trigger. Once the manager is busy, the remaining actions wait for the
						// next load to finish.
						action.Action();
						m_QueuedActions.RemoveAt(i);
						i--;
						if(IsBusy)
						{
							break;
						}
					}
				}
			}
		}
		
		//Cleanup all actions, but only if we have advanced to the next view (as opposed to instantiating the same view)
		if((CurrentViewNode != null && CurrentViewNode.ClearActionQueue) || m_ClearActionQueue)
		{
			m_QueuedActions.Clear();
		}
		
		m_ViewNodeOnActionTriggered = null;
	}

	/// <summary>
	/// Hides the loading screen.
	/// </summary>
	protected IEnumerator HideLoadingScreen()
	{
		// This is read before hiding, because the loading screen is expected to be destroyed once
		// it has hidden, and the reference is dropped afterwards.
		bool destroyOnLoad = m_LoadingScreen != null && m_LoadingScreen.DestroyOnHidden;
		HideLoading(OnLoadingScreenHidden);
		//Wait until loading screen is hidden
		while(m_LoadingScreen != null && m_LoadingScreen.IsBusy)
		{
			yield return null;
		}
		
		if(destroyOnLoad)
		{
			m_LoadingScreen = null;
			yield return Resources.UnloadUnusedAssets();
		}
	}
	
	/// <summary>
	/// Pop the top view from the stack
	/// </summary>
	/// <param name="destroyNow">True to destroy the view immediately, false to destroy the view as soon as a new view has been instanciate.</param>
	protected void PopView(bool destroyNow = true)
	{
		View viewToBeDestroyed = m_ViewStack.Pop();
		// The overlay entry is popped together with its view. Calling this on an empty stack
		// throws, because Stack.Pop fails on an empty stack and the popped view is null.
		m_OverlayStack.Pop();
		if(destroyNow)
		{
			viewToBeDestroyed.gameObject.SetActiveRecursivelyPre4(false);
			// The scene is unloaded by the view's GameObject name, which DisplayView requires to
			// match the scene name.
			SceneManager.UnloadSceneAsync(viewToBeDestroyed.name);
		}
		else
		{
			m_ViewToPopStack.Add(viewToBeDestroyed);
		}
	}

	/// <summary>
	/// Destroies the view to pop.
	/// </summary>
	protected void DestroyViewToPop()
	{
		// The pending views are unloaded in reverse order of when they were popped. This is called
		// only after the new view is in place.
		for(int i = m_ViewToPopStack.Count - 1; i >= 0; i--)
		{
			View view = m_ViewToPopStack.Pop();
			view.gameObject.SetActiveRecursivelyPre4(false);
			SceneManager.UnloadSceneAsync(view.name);
		}
	}
	
	/// <summary>
	/// Initializes the loading screen.
	/// </summary>
	/// <param name="show">Action to call when it finishes showing itself</param>
	/// <param name="flowParameters">Flow parameters to use to customize the loading screen</param>
	protected void ShowLoading(Action show = null, Dictionary<string, object> flowParameters = null)
	{
		//If the instance does not exist but a prefab has been assigned
		if(m_LoadingScreen == null && m_LoadingPrefab != null)
		{
			m_LoadingScreen = Instantiate(m_LoadingPrefab) as LoadingScreen;
            // The instance is parented to the manager so that it moves with it and stays alive
            // across scene loads.
            m_LoadingScreen.transform.parent = transform;
            m_LoadingScreen.transform.localPosition = new Vector3(0f, 0f, m_LoadingDepth);
        }
		
		// update/show the loading screen
        if(m_LoadingScreen != null)
        {
            m_LoadingScreen.transform.localPosition = new Vector3(0f, 0f, m_LoadingDepth);
			m_LoadingScreen.Show(show, flowParameters);
        }
	}
	
	/// <summary>
	/// Hides the loading screen
	/// </summary>
	/// <param name="hide">Action to call when the loading has completed its hiding animation</param>
	protected void HideLoading(Action hide = null)
	{
		if(m_LoadingScreen != null)
		{
			m_LoadingScreen.Hide(hide);
		}
	}
	#endregion
	
	#region Private Methods
	
	#region Overlay
	/// <summary>
	/// Refreshs the overlay.
	/// </summary>
	/// <param name="actionNode">Action node descriping the new overlay's state</param>
	/// <param name="viewNode">View node defining an overlay offset</param>
	protected void RefreshOverlay(ActionNode actionNode, ViewNode viewNode)
	{
		float overlayDepth = m_OverlayDepth;
		if(CurrentView != null && viewNode != null && (m_HasOverlayOffset || viewNode.OverlayOffset != null))
		{
			// Mathf.Min keeps the overlay at least as close to the camera as m_OverlayDepth. For
			// example, with the top view at z = -5 and an offset of 1, the overlay goes to -4, and
			// with the top view at z = 0 it stays at -2.9. A per-view offset takes priority over
			// the global one.
			overlayDepth = Mathf.Min(CurrentView.transform.localPosition.z + (viewNode.OverlayOffset != null ? (float)viewNode.OverlayOffset : m_OverlayOffset), m_OverlayDepth);
		}
		else if(CurrentView != null && m_HasOverlayOffset)
		{
			overlayDepth = Mathf.Min(CurrentView.transform.localPosition.z + m_OverlayOffset, m_OverlayDepth);
		}
		
		m_OverlayInstance = RefreshWidget(actionNode, m_OverlayInstance, m_OverlayPrefab, overlayDepth, m_OverlayStack);
	}
	
	/// <summary>
	/// Refreshs a widget (like overlay).
	/// </summary>
	/// <returns>The widget.</returns>
	/// <param name="actionNode">Action node descriping the new widget's state</param>
	/// <param name="instance">Widget's instance - created if null</param>
	/// <param name="prefab">Prefab used to create the instance</param>
	/// <param name="depth">Widget's depth</param>
	/// <param name="stack">Stack similar to views</param>
	protected GameObject RefreshWidget(ActionNode actionNode, GameObject instance, GameObject prefab, float depth, Stack stack)
	{
		bool overlay = false;
		// The overlay stays visible while any stacked entry asks for it, not only the top one.
		foreach(bool popupOverlay in stack)
		{
			if(popupOverlay)
			{
				overlay = true;
			}
		}

		if(overlay || (actionNode.Overlay && actionNode.Popup))
		{
			if(instance == null && prefab != null)
			{
				instance = Instantiate(prefab) as GameObject;
				instance.transform.parent = transform;
			}
			
			if(instance != null)
			{
				instance.transform.localPosition = new Vector3(0f, 0f, depth);
				instance.SetActiveRecursivelyPre4(true);
			}
		}
		else if(instance != null)
		{
			instance.SetActiveRecursivelyPre4(false);
		}

		return instance;
	}
	#endregion
	
	#region Utilities
	/// <summary>
	/// Returns the xml parameter based on its name and value
	/// </summary>
	/// <returns>a string, boolean, float, or int based on the xml type specified by it's element</returns>
	/// <param name="parameter">XML element read from the xml file</param>
	protected static object GetParameterValue(SecurityElement parameter)
	{
		object value = null;
		string type = parameter.Attribute("type");
		
		// Any type other than string, bool, float or int gives null. A bad value makes the parse
		// throw.
		if(type == "string")
		{
			value = parameter.Text;
		}
		else if(type == "bool")
		{
			value = bool.Parse(parameter.Text);
		}
		else if(type == "float")
		{
			value = float.Parse(parameter.Text);
		}
		else if(type == "int")
		{
			value = int.Parse(parameter.Text);
		}
		
		return value;
	}
	
	/// <summary>
	/// Adds the parameter to the dictionary if it hasn't been already added
	/// </summary>
	/// <param name="parameters">Dictionary instance to add the parameter to</param>
	/// <param name="key">unique identifier for the value within the dictionary</param>
	/// <param name="newValue">the value to add not null</param>
	protected void AddParameter(Dictionary<string, object> parameters, string key, object newValue)
	{
		// The first value for a key wins. Later duplicates are logged and ignored.
		if(!parameters.ContainsKey(key))
		{
			parameters.Add(key, newValue);
		}
		else
		{
			Debug.Log("Tried to add the parameter " + key + " twice with the values \"" + parameters[key] + "\" and \"" + newValue + "\"");
		}
	}

	/// <summary>
	/// Called when a loading sequence is completed
	/// </summary>
	/// <param name="viewDisplayedDelegate">Callback to be invoked when the sequence is completed</param>
	private void OnLoadingSequenceCompleted(OnViewDisplayed viewDisplayedDelegate = null)
	{
		if(viewDisplayedDelegate != null)
		{
			viewDisplayedDelegate();
		}
		
		// if we are ignoring touch events, restore them
		if(m_IsIgnoringTouches)
		{
			TouchManager.Instance.IsHandlingTouches = true;
		}
	}

	private bool IsViewWillUnload(View view, ActionNode action)
	{
		int viewIndex = m_ViewStack.IndexOf(action.View);
		// A view unloads when the action is not a popup, unless the action has no destination and
		// the view is not on top. It also unloads when it is the top view and the action has no
		// destination or unstacks the previous popup, when it sits above the root and all popups
		// are unstacked, when it is the destination and Reload is set, or when it lies above the
		// destination. For example, with stack [A, B, C] and destination A, viewIndex is 0, so B
		// (index 1) and C (index 2) unload.
		return !(action.Popup || 
					(string.IsNullOrEmpty(action.View) && 
						m_ViewStack.Peek() != view)) 
						|| (m_ViewStack.Peek() == view && 
						(string.IsNullOrEmpty(action.View) || 
						action.UnstackPreviousPopup))
						|| (action.UnstackAllPopup && m_ViewStack.IndexOf(view) > 0)
						|| (action.Reload && view.Key == action.View) 
						|| (viewIndex >= 0 && viewIndex < m_ViewStack.IndexOf(view));
	}
	#endregion
	#endregion
	
	#region Handle buttons
	/// <summary>
	/// Handles the back button on Android.
	/// </summary>
	[Conditional("UNITY_ANDROID")]
	private void OnAndroidBackButton()
	{
		// The back button is ignored during transitions, while touches are turned off.
		if(CurrentViewNode != null && TouchManager.Instance.IsHandlingTouches)
		{
			if(CurrentViewNode.ExitsOnBack)
			{
				ExitToHomeScreen();
			}
			else if(!string.IsNullOrEmpty(CurrentViewNode.DefaultAction))
			{
				TriggerAction(CurrentViewNode.DefaultAction);
			}
			else
			{
				OnBackButtonPressed();
			}
		}
	}

	[Conditional("UNITY_TVOS")]
	private void OnAppleTVBackButton()
	{
		if(CurrentViewNode != null && !string.IsNullOrEmpty(CurrentViewNode.DefaultAction))
		{
			TriggerAction(CurrentViewNode.DefaultAction);
		}
	}
    #endregion

    #region Misc
    private static string GetViewKeyForSceneName(IEnumerable<ViewNode> nodes, string name)
	{
		string key = null;
		if(nodes != null) {
			foreach(ViewNode node in nodes) {
				if(node != null && node.Name == name) {
					key = node.Key;
					break;
				}
			}
		}
		return key;
	}
	#endregion
}
