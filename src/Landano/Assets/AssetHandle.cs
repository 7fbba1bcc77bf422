using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Landano.Assets
{
	/// <summary>
	/// Base of the handles a store of type <typeparamref name="TResources"/> hands out: one asset by key, loaded and
	/// unloaded by the store's own handle type. Its events are raised both as the untyped ones, which the store counts
	/// references by, and as the typed ones the callers subscribe to.
	/// </summary>
	/// <typeparam name="T">The type of the asset</typeparam>
	/// <typeparam name="TResources">The store the handle loads from</typeparam>
	public abstract class AssetHandle<T, TResources> : IAssetHandle<T>
		where T : Object
		where TResources : AssetResources
	{
		#region Vars
		/// <summary>
		/// The store the asset is loaded from.
		/// </summary>
		protected readonly TResources m_Resources;

		/// <summary>
		/// The asset's key in the store.
		/// </summary>
		protected readonly string m_Key;

		/// <summary>
		/// The type asked for, when the handle was asked for by type rather than by <typeparamref name="T"/>.
		/// </summary>
		protected readonly Type m_Type;

		/// <summary>
		/// The asset, null until loaded.
		/// </summary>
		protected T m_Asset;

		/// <summary>
		/// True from the load until the unload.
		/// </summary>
		protected bool m_IsLoaded;

		/// <summary>
		/// True once disposed; the handle is then of no further use.
		/// </summary>
		protected bool m_IsDisposed;

		private Action<IAssetHandle> m_Disposed;
		private Action<IAssetHandle> m_Loaded;
		private Action<IAssetHandle> m_Unloaded;
		#endregion

		#region Constructors
		protected AssetHandle(TResources resources, string key)
			: this(resources, key, typeof(T))
		{
		}

		protected AssetHandle(TResources resources, string key, Type type)
		{
			m_Resources = resources;
			m_Key = key;
			m_Type = type;
		}
		#endregion

		#region Events
		/// <summary>
		/// Raised once the handle is disposed.
		/// </summary>
		public event Action<IAssetHandle<T>> Disposed;

		/// <summary>
		/// Raised once the asset is loaded.
		/// </summary>
		public event Action<IAssetHandle<T>> Loaded;

		/// <summary>
		/// Raised once a loaded asset is unloaded.
		/// </summary>
		public event Action<IAssetHandle<T>> Unloaded;

		event Action<IAssetHandle> IAssetHandle.Disposed
		{
			add { m_Disposed += value; }
			remove { m_Disposed -= value; }
		}

		event Action<IAssetHandle> IAssetHandle.Loaded
		{
			add { m_Loaded += value; }
			remove { m_Loaded -= value; }
		}

		event Action<IAssetHandle> IAssetHandle.Unloaded
		{
			add { m_Unloaded += value; }
			remove { m_Unloaded -= value; }
		}
		#endregion

		#region Public properties
		/// <summary>
		/// The asset, null while not loaded.
		/// </summary>
		public T Asset
		{
			get { return m_Asset; }
		}

		Object IAssetHandle.Asset
		{
			get { return m_Asset; }
		}

		/// <summary>
		/// True while the asset is loaded.
		/// </summary>
		public bool IsLoaded
		{
			get { return m_IsLoaded; }
		}

		/// <summary>
		/// The asset's key in the store.
		/// </summary>
		public string Key
		{
			get { return m_Key; }
		}

		/// <summary>
		/// The type of asset asked for.
		/// </summary>
		public Type Type
		{
			get { return m_Type; }
		}

		/// <summary>
		/// How far the load has gone, 0 to 1.
		/// </summary>
		public abstract float Progress { get; }
		#endregion

		#region Public Methods
		/// <summary>
		/// Starts loading the asset.
		/// </summary>
		public abstract void Load();

		/// <summary>
		/// Releases the asset.
		/// </summary>
		public abstract void Unload();

		/// <summary>
		/// A copy of the loaded asset (null while it is not loaded).
		/// </summary>
		public T Instantiate()
		{
			return m_Asset != null ? Object.Instantiate(m_Asset) : null;
		}

		Object IAssetHandle.Instantiate()
		{
			return Instantiate();
		}

		/// <summary>
		/// Unloads a loaded asset, then raises <see cref="Disposed"/>; a load still running is ignored when it ends.
		/// </summary>
		public void Dispose()
		{
			if (m_IsDisposed)
			{
				return;
			}
			if (m_IsLoaded)
			{
				Unload();
			}
			m_IsDisposed = true;
			m_Disposed?.Invoke(this);
			Disposed?.Invoke(this);
			m_Disposed = null;
			m_Loaded = null;
			m_Unloaded = null;
			Disposed = null;
			Loaded = null;
			Unloaded = null;
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// The key of the asset at the given path of the project.
		/// </summary>
		protected abstract string AssetPathToKey(string path);

		/// <summary>
		/// How far the operation has gone: 1 once loaded, 0 with no operation.
		/// </summary>
		protected float GetProgress(AsyncOperation operation)
		{
			if (operation == null)
			{
				return m_IsLoaded ? 1f : 0f;
			}
			return operation.isDone ? 1f : 0f;
		}

		/// <summary>
		/// The operation loading the key, shared by every handle asking for it while it runs: it is made from the path
		/// when none runs, and forgotten once done. <paramref name="onCompleted"/> is called when it ends.
		/// </summary>
		protected TOperation GetOrCreate<TOperation>(IDictionary<string, TOperation> operations, string key, string path,
			Func<string, TOperation> create, Action<AsyncOperation> onCompleted)
			where TOperation : AsyncOperation
		{
			TOperation operation;
			if (!operations.TryGetValue(key, out operation))
			{
				operation = create(path);
				operations[key] = operation;
				operation.completed += done => operations.Remove(key);
			}
			operation.completed += onCompleted;
			return operation;
		}

		/// <summary>
		/// The loaded object as a <typeparamref name="TAsset"/>: a component is taken from a loaded GameObject. Null
		/// when it is neither.
		/// </summary>
		protected TAsset GetAssetReference<TAsset>(Object asset) where TAsset : Object
		{
			TAsset result = asset as TAsset;
			GameObject gameObject = asset as GameObject;
			if (result == null && gameObject != null && typeof(Component).IsAssignableFrom(typeof(TAsset)))
			{
				result = gameObject.GetComponent(typeof(TAsset)) as TAsset;
			}
			return result;
		}

		/// <summary>
		/// Marks the asset loaded and raises <see cref="Loaded"/>; a disposed handle drops the asset instead.
		/// </summary>
		protected void OnLoaded()
		{
			if (m_IsDisposed)
			{
				m_Asset = null;
				return;
			}
			m_IsLoaded = true;
			m_Loaded?.Invoke(this);
			Loaded?.Invoke(this);
		}

		/// <summary>
		/// Marks the asset unloaded and raises <see cref="Unloaded"/>, when it was loaded.
		/// </summary>
		protected void OnUnloaded()
		{
			if (!m_IsLoaded)
			{
				return;
			}
			m_IsLoaded = false;
			m_Unloaded?.Invoke(this);
			Unloaded?.Invoke(this);
		}
		#endregion
	}
}
