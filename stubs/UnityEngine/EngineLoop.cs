// Part of the stand-in for the Unity engine: the player loop (lifecycle, coroutines, destruction, operations).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>
	/// The engine's frame loop and lifecycle bookkeeping. <see cref="UnityHost.Step(float)"/> drives it.
	/// </summary>
	internal static class EngineLoop
	{
		#region Fields

		private static readonly List<MonoBehaviour> s_Enabled = new List<MonoBehaviour>();
		private static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
		private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		private static readonly List<InvokeCall> s_Invokes = new List<InvokeCall>();
		private static readonly List<KeyValuePair<Object, float>> s_PendingDestroys = new List<KeyValuePair<Object, float>>();
		private static readonly List<AsyncOperation> s_PendingOperations = new List<AsyncOperation>();
		private static readonly List<Action> s_PendingSceneLoads = new List<Action>();
		private static readonly List<Component> s_Ticking = new List<Component>();
		private static int s_StepIndex;
		private static bool s_InStep;
		private static bool s_EndOfFramePassed;

		#endregion

		#region Properties

		/// <summary>Number of frame steps started so far (the current one included while stepping).</summary>
		public static int StepIndex
		{
			get { return s_StepIndex; }
		}

		#endregion

		#region Frame

		/// <summary>Runs one frame.</summary>
		public static void Step(float deltaTime)
		{
			if (s_InStep)
			{
				throw new InvalidOperationException("UnityHost.Step cannot be called from inside a frame step.");
			}
			s_InStep = true;
			s_StepIndex++;
			s_EndOfFramePassed = false;
			List<AsyncOperation> operations = new List<AsyncOperation>(s_PendingOperations);
			try
			{
				Time.BeginFrame(deltaTime);
				Input.BeginFrame();

				Action[] sceneLoads = s_PendingSceneLoads.ToArray();
				s_PendingSceneLoads.Clear();
				foreach (Action sceneLoad in sceneLoads)
				{
					sceneLoad();
				}
				RunStartPass();
				while (Time.BeginFixedStep())
				{
					RunFixedUpdatePass();
					Time.EndFixedStep();
				}

				RunStartPass();
				RunBehaviourPass("Update");
				RunCoroutinePass();
				RunInvokePass();
				RunTickPass();
				RunBehaviourPass("LateUpdate");
				GUI.s_Shown.Clear();
				// OnGUI is sent once per frame here, right after LateUpdate. Unity calls OnGUI
				// several times per frame, once for each GUI event such as layout and repaint, so
				// code that counts OnGUI calls or relies on Event.current sees fewer calls here.
				RunBehaviourPass("OnGUI");

				// Nothing is rendered here, so the end-of-frame point where WaitForEndOfFrame
				// coroutines resume comes straight after the single OnGUI pass. In Unity, that
				// point comes after cameras and GUI have rendered.
				s_EndOfFramePassed = true;
				foreach (Coroutine coroutine in s_Coroutines.ToArray())
				{
					if (coroutine.IsReadyAtEndOfFrame())
					{
						coroutine.Resume();
					}
				}
				s_Coroutines.RemoveAll(c => c.IsDone);

				// Pending Destroy calls take effect only here, after the end-of-frame coroutines
				// have resumed. Unity carries out a delayed Destroy after the current Update loop
				// and before rendering, which is also before its WaitForEndOfFrame coroutines. So
				// an object destroyed during Update is still attached, with its components, when
				// those coroutines run here.
				RunDestroyPass();
				RunOperationPass(operations);
			}
			finally
			{
				Time.EndFrame();
				Input.EndFrame();
				s_InStep = false;
			}
		}

		/// <summary>The step in which a WaitForEndOfFrame started now resumes.</summary>
		public static int EndOfFrameStepForNewWaits()
		{
			return s_InStep && !s_EndOfFramePassed ? s_StepIndex : s_StepIndex + 1;
		}

		private static void RunStartPass()
		{
			while (s_StartQueue.Count > 0)
			{
				MonoBehaviour[] batch = s_StartQueue.ToArray();
				s_StartQueue.Clear();
				foreach (MonoBehaviour behaviour in batch)
				{
					if (behaviour.IsDestroyed || !behaviour.EnableCalled || behaviour.Started)
					{
						continue;
					}
					behaviour.Started = true;
					IEnumerator routine = MessageCache.Send(behaviour, "Start") as IEnumerator;
					if (routine != null && !behaviour.IsDestroyed && behaviour.gameObject.activeInHierarchy)
					{
						behaviour.StartCoroutine(routine);
					}
				}
			}
		}

		private static void RunBehaviourPass(string message)
		{
			foreach (MonoBehaviour behaviour in s_Enabled.ToArray())
			{
				if (behaviour.EnableCalled && behaviour.Started && !behaviour.IsDestroyed)
				{
					MessageCache.Send(behaviour, message);
				}
			}
		}

		/// <summary>Steps the engine's own components (directors, animations) after Update, as Unity evaluates them.</summary>
		private static void RunTickPass()
		{
			foreach (Component component in s_Ticking.ToArray())
			{
				if (component.EnableCalled && !component.IsDestroyed)
				{
					SafeCall(component.EngineUpdate, component);
				}
			}
		}

		private static void RunFixedUpdatePass()
		{
			RunBehaviourPass("FixedUpdate");
			Rigidbody2D.Simulate();
		}

		private static void RunCoroutinePass()
		{
			foreach (Coroutine coroutine in s_Coroutines.ToArray())
			{
				if (coroutine.IsReadyAfterUpdate())
				{
					coroutine.Resume();
				}
			}
			s_Coroutines.RemoveAll(c => c.IsDone);
		}

		private static void RunInvokePass()
		{
			foreach (InvokeCall call in s_Invokes.ToArray())
			{
				if (call.Cancelled)
				{
					continue;
				}
				if (call.Target.IsDestroyed)
				{
					call.Cancelled = true;
					continue;
				}
				if (Time.time < call.DueTime)
				{
					continue;
				}
				if (call.RepeatRate > 0f)
				{
					call.DueTime += call.RepeatRate;
				}
				else
				{
					call.Cancelled = true;
				}
				if (MessageCache.FindMethod(call.Target.GetType(), call.MethodName, 0) == null)
				{
					Debug.LogError("Trying to Invoke method: " + call.Target.GetType().Name + "." + call.MethodName + " couldn't be called.");
					call.Cancelled = true;
					continue;
				}
				MessageCache.Send(call.Target, call.MethodName);
			}
			s_Invokes.RemoveAll(c => c.Cancelled);
		}

		private static void RunDestroyPass()
		{
			bool any = true;
			int guard = 0;
			while (any && guard++ < 100)
			{
				any = false;
				foreach (KeyValuePair<Object, float> entry in s_PendingDestroys.ToArray())
				{
					if (entry.Value <= Time.time)
					{
						s_PendingDestroys.Remove(entry);
						DestroyNow(entry.Key);
						any = true;
					}
				}
			}
		}

		private static void RunOperationPass(List<AsyncOperation> operations)
		{
			foreach (AsyncOperation operation in operations)
			{
				if (!s_PendingOperations.Contains(operation))
				{
					continue;
				}
				s_PendingOperations.Remove(operation);
				operation.Complete();
			}
		}

		#endregion

		#region Lifecycle

		/// <summary>Brings one component's lifecycle in line with its current active/enabled state.</summary>
		public static void RefreshComponent(Component component)
		{
			if (component.IsDestroyed || component.gameObject == null)
			{
				return;
			}
			GameObject owner = component.gameObject;
			bool active = owner.activeInHierarchy;
			if (active && !component.Awoken)
			{
				component.Awoken = true;
				SafeCall(component.EngineAwake, component);
				if (component.IsDestroyed)
				{
					return;
				}
				active = owner.activeInHierarchy;
			}
			bool shouldEnable = active && component.LifecycleEnabled;
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (shouldEnable && !component.EnableCalled)
			{
				component.EnableCalled = true;
				if (behaviour != null)
				{
					s_Enabled.Add(behaviour);
					if (!behaviour.Started)
					{
						s_StartQueue.Add(behaviour);
					}
				}
				if (component.Ticks)
				{
					s_Ticking.Add(component);
				}
				SafeCall(component.EngineOnEnable, component);
			}
			else if (!shouldEnable && component.EnableCalled)
			{
				component.EnableCalled = false;
				if (behaviour != null)
				{
					s_Enabled.Remove(behaviour);
				}
				s_Ticking.Remove(component);
				SafeCall(component.EngineOnDisable, component);
			}
			if (behaviour != null && !owner.activeInHierarchy && !behaviour.IsDestroyed)
			{
				behaviour.StopAllCoroutines();
			}
		}

		/// <summary>Refreshes every component of the GameObject and its descendants (parents first).</summary>
		public static void RefreshHierarchy(GameObject root)
		{
			foreach (GameObject gameObject in root.Hierarchy(true))
			{
				foreach (Component component in gameObject.Components.ToArray())
				{
					RefreshComponent(component);
				}
			}
		}

		private static void SafeCall(Action action, Object context)
		{
			try
			{
				action();
			}
			catch (Exception exception)
			{
				Debug.LogException(exception, context);
			}
		}

		#endregion

		#region Destruction

		/// <summary>Queues the object for destruction at the end of the frame, after <paramref name="delay"/> seconds.</summary>
		public static void ScheduleDestroy(Object obj, float delay)
		{
			obj.IsDestroyScheduled = true;
			float due = delay > 0f ? Time.time + delay : float.NegativeInfinity;
			s_PendingDestroys.Add(new KeyValuePair<Object, float>(obj, due));
		}

		/// <summary>Destroys the object at once, sending OnDisable/OnDestroy as Unity does.</summary>
		public static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.IsDestroyed)
			{
				return;
			}
			GameObject gameObject = obj as GameObject;
			if (gameObject != null)
			{
				DestroyGameObject(gameObject);
				return;
			}
			Component component = obj as Component;
			if (component != null)
			{
				if (component is Transform && !component.gameObject.IsDestroyed)
				{
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					return;
				}
				DisableForDestroy(component);
				if (component.Awoken)
				{
					SafeCall(component.EngineOnDestroy, component);
				}
				component.gameObject.Components.Remove(component);
				component.MarkDestroyed();
				return;
			}
			if (obj is ScriptableObject)
			{
				MessageCache.Send(obj, "OnDisable");
				MessageCache.Send(obj, "OnDestroy");
			}
			obj.MarkDestroyed();
		}

		private static void DestroyGameObject(GameObject root)
		{
			List<GameObject> all = root.Hierarchy(true);
			foreach (GameObject gameObject in all)
			{
				gameObject.IsDestroyScheduled = true;
			}
			foreach (GameObject gameObject in all)
			{
				foreach (Component component in gameObject.Components.ToArray())
				{
					DisableForDestroy(component);
				}
			}
			foreach (GameObject gameObject in all)
			{
				foreach (Component component in gameObject.Components.ToArray())
				{
					if (component.Awoken && !component.IsDestroyed)
					{
						SafeCall(component.EngineOnDestroy, component);
					}
				}
			}
			root.transform.DetachForDestroy();
			foreach (GameObject gameObject in root.Hierarchy(true))
			{
				foreach (Component component in gameObject.Components.ToArray())
				{
					component.MarkDestroyed();
				}
				gameObject.MarkDestroyed();
			}
			foreach (GameObject gameObject in all)
			{
				if (!gameObject.IsDestroyed)
				{
					foreach (Component component in gameObject.Components.ToArray())
					{
						component.MarkDestroyed();
					}
					gameObject.MarkDestroyed();
				}
			}
		}

		private static void DisableForDestroy(Component component)
		{
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null)
			{
				behaviour.StopAllCoroutines();
				CancelInvokes(behaviour, null);
			}
			if (component.EnableCalled)
			{
				component.EnableCalled = false;
				if (behaviour != null)
				{
					s_Enabled.Remove(behaviour);
				}
				s_Ticking.Remove(component);
				SafeCall(component.EngineOnDisable, component);
			}
		}

		#endregion

		#region Coroutines and invokes

		/// <summary>Registers a started coroutine.</summary>
		public static void AddCoroutine(Coroutine coroutine)
		{
			s_Coroutines.Add(coroutine);
		}

		/// <summary>Resumes at once the coroutines waiting on a coroutine that just finished.</summary>
		public static void ResumeWaitersOf(Coroutine finished)
		{
			foreach (Coroutine coroutine in s_Coroutines.ToArray())
			{
				if (coroutine.WaitedCoroutine == finished && coroutine.IsReadyAfterUpdate())
				{
					coroutine.Resume();
				}
			}
		}

		/// <summary>Registers an Invoke.</summary>
		public static void AddInvoke(InvokeCall call)
		{
			s_Invokes.Add(call);
		}

		/// <summary>Cancels the Invokes of a behaviour (all, or those of one method).</summary>
		public static void CancelInvokes(MonoBehaviour target, string methodName)
		{
			foreach (InvokeCall call in s_Invokes)
			{
				if (call.Target == target && (methodName == null || call.MethodName == methodName))
				{
					call.Cancelled = true;
				}
			}
		}

		/// <summary>Is an Invoke pending for the behaviour (any, or of one method)?</summary>
		public static bool IsInvoking(MonoBehaviour target, string methodName)
		{
			foreach (InvokeCall call in s_Invokes)
			{
				if (!call.Cancelled && ReferenceEquals(call.Target, target) && (methodName == null || call.MethodName == methodName))
				{
					return true;
				}
			}
			return false;
		}

		#endregion

		#region Operations

		/// <summary>Queues a scene load to run at the start of the next frame step, before its Start and Update.</summary>
		public static void QueueSceneLoad(Action load)
		{
			s_PendingSceneLoads.Add(load);
		}

		/// <summary>Queues an operation to complete at the end of the next frame step.</summary>
		public static void QueueOperation(AsyncOperation operation)
		{
			s_PendingOperations.Add(operation);
		}

		#endregion

		#region Application messages

		/// <summary>Sends a message to every MonoBehaviour on an active GameObject in loaded scenes.</summary>
		public static void Broadcast(string message, object argument, bool hasArgument)
		{
			foreach (SceneData scene in SceneManager.AllLoadedScenes())
			{
				foreach (GameObject root in scene.Roots.ToArray())
				{
					foreach (GameObject gameObject in root.Hierarchy(false))
					{
						foreach (Component component in gameObject.Components.ToArray())
						{
							if (component is MonoBehaviour && !component.IsDestroyed)
							{
								if (hasArgument)
								{
									MessageCache.Send(component, message, argument);
								}
								else
								{
									MessageCache.Send(component, message);
								}
							}
						}
					}
				}
			}
		}

		#endregion

		#region Reset

		/// <summary>Destroys every object and forgets all loop state.</summary>
		public static void Reset()
		{
			s_InStep = false;
			foreach (SceneData scene in SceneManager.AllLoadedScenes())
			{
				foreach (GameObject root in scene.Roots.ToArray())
				{
					DestroyNow(root);
				}
			}
			foreach (Object obj in ObjectRegistry.AllLoose())
			{
				DestroyNow(obj);
			}
			ObjectRegistry.Clear();
			s_Enabled.Clear();
			s_StartQueue.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_PendingDestroys.Clear();
			s_PendingOperations.Clear();
			s_PendingSceneLoads.Clear();
			s_Ticking.Clear();
			s_StepIndex = 0;
			s_EndOfFramePassed = false;
		}

		#endregion
	}
}
