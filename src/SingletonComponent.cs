using UnityEngine;

/// <summary>
/// A component that has one instance, found in the loaded scenes or created on its own object when first asked for,
/// and kept across scene loads.
/// </summary>
/// <typeparam name="T">The component type</typeparam>
public abstract class SingletonComponent<T> : Subject where T : SingletonComponent<T>
{
	#region Vars
	/// <summary>
	/// The instance, null until first asked for or awoken.
	/// </summary>
	private static T s_Instance;
	#endregion

	#region Public properties
	/// <summary>
	/// The instance. It is found in the loaded scenes, or created on a new object named after the type.
	/// </summary>
	public static T Instance
	{
		get
		{
			if(s_Instance == null)
			{
				T instance = FindObjectOfType<T>();
				if(instance == null)
				{
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
				instance.SetAsInstance();
			}
			return s_Instance;
		}
	}

	/// <summary>
	/// True while there is no instance. It creates none.
	/// </summary>
	public static bool IsInstanceNull
	{
		get
		{
			return s_Instance == null;
		}
	}
	#endregion

	#region Public Methods
	/// <summary>
	/// Creates the instance now rather than on first use.
	/// </summary>
	public static void PrewarmInstance()
	{
		T instance = Instance;
	}
	#endregion

	#region Protected Methods
	/// <summary>
	/// Becomes the instance, unless there is already another one: then this object is destroyed.
	/// </summary>
	protected virtual void Awake()
	{
		if(s_Instance != null && s_Instance != this)
		{
			Destroy(gameObject);
		}
		else
		{
			SetAsInstance();
		}
	}

	/// <summary>
	/// Called once, when this component becomes the instance.
	/// </summary>
	protected virtual void Initialize()
	{
	}

	/// <summary>
	/// Forgets the instance when it is this one.
	/// </summary>
	protected override void OnDestroy()
	{
		if(s_Instance == this)
		{
			s_Instance = null;
		}
		base.OnDestroy();
	}
	#endregion

	#region Private Methods
	/// <summary>
	/// Makes this component the instance, kept across scene loads, and initializes it once.
	/// </summary>
	private void SetAsInstance()
	{
		if(s_Instance != this)
		{
			s_Instance = (T)this;
			DontDestroyOnLoad(gameObject);
			Initialize();
		}
	}
	#endregion
}
