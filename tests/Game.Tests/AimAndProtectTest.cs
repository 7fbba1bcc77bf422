using System;
using System.Collections.Generic;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.GameScene;
using Landano.CYLAVEL.MicroGames;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>
	/// Base of the aim-and-shoot and protect games' tests. It does the game scene's part: the run's context (its micro
	/// game state shows the instructions), the shared timer, win/fail visual and hand hint, and the cameras
	/// (GameTest.CreateCameras). A test builds a game's controller and visuals prefabs and plays the game as the run
	/// does: both made active, then MicroGameContext.Initialize and StartMicroGame.
	/// </summary>
	public abstract class AimAndProtectTest : GameTest
	{
		protected const float FRAME = 1f / 60f;

		/// <summary>
		/// What the game reported to the run's result callback, and to its end callback.
		/// </summary>
		protected readonly List<bool> Results = new List<bool>();
		protected readonly List<bool> Completed = new List<bool>();

		/// <summary>
		/// The keys of the sound events sent.
		/// </summary>
		protected readonly List<string> Sounds = new List<string>();

		protected readonly Camera MainCamera;
		protected readonly HandHintManager HandHint;
		private readonly GameRunContext m_Run;

		protected AimAndProtectTest()
		{
			FreshStatics(typeof(HandHintManager));
			SceneServiceLocator.Release();
			CreateCameras();
			MainCamera = CameraManager.Instance.MainCamera;

			GameObject scene = new GameObject("GameScene");
			scene.SetActive(false);
			m_Run = scene.AddComponent<GameRunContext>();
			m_Run.Set("m_States", new List<State> { scene.AddComponent<GameRunMicroGameState>().Fill() });
			m_Run.Set("m_TimerVisual", Part<TimerVisual>(scene.transform, "TimerVisual").Set("m_GameContext", m_Run).Fill()).Fill();
			HandHint = m_Run.GetComponentInChildren<HandHintManager>(true);
			Animation hand = HandHint.GetComponentInChildren<Animation>(true);
			foreach(string clip in new[] { "Down", "hold", "Up" })
			{
				hand.AddClip(Clip(clip, 0.3f), clip);
			}
			scene.SetActive(true);
			GameEventDispatcher.AddEventHandler<SFXAudioEvent>(OnSound);
		}

		public override void Dispose()
		{
			GameEventDispatcher.RemoveEventHandler<SFXAudioEvent>(OnSound);
			base.Dispose();
		}

		/// <summary>
		/// Plays the game as the run does, at the given difficulty.
		/// </summary>
		protected void Play(MicroGameContext game, GameObject visuals, string microGameID, int difficulty = 0)
		{
			game.gameObject.SetActive(true);
			visuals.SetActive(true);
			game.Initialize(microGameID, difficulty, 1f, Results.Add, Completed.Add, new TelraTia.SeededRandom.Random(7), m_Run.GetComponentInChildren<TimerVisual>(),
				visuals, m_Run.GetComponentInChildren<WinFailVisual>(true), HandHint);
			game.StartMicroGame();
		}

		/// <summary>
		/// Steps frames for the given game time.
		/// </summary>
		protected static void RunFor(float seconds)
		{
			UnityHost.Step(Mathf.RoundToInt(seconds / FRAME), FRAME);
		}

		/// <summary>
		/// Steps frames until the condition holds, for at most the given game time; false if it never did.
		/// </summary>
		protected static bool RunUntil(Func<bool> condition, float seconds = 10f)
		{
			for(float time = 0f; time < seconds && !condition(); time += FRAME)
			{
				UnityHost.Step(FRAME);
			}
			return condition();
		}

		/// <summary>
		/// Feeds one phase of a finger on the world point, as the main camera sees it now, and steps a frame.
		/// </summary>
		protected void Touch(TouchPhase phase, Vector2 worldPoint)
		{
			Vector3 fromCamera = (Vector3)worldPoint - MainCamera.transform.position;
			float height = MainCamera.orthographicSize * 2f;
			Vector2 screenPoint = new Vector2((fromCamera.x / (height * MainCamera.aspect) + 0.5f) * Screen.width, (fromCamera.y / height + 0.5f) * Screen.height);
			UnityHost.SetTouches(new Touch { fingerId = 0, phase = phase, position = screenPoint });
			UnityHost.Step(FRAME);
		}

		/// <summary>
		/// A part of a prefab: an object of that name under the parent at the given local position, with the component
		/// asked for (a sprite with its renderer).
		/// </summary>
		protected static T Part<T>(Component parent, string name, float x = 0f, float y = 0f) where T : Component
		{
			GameObject part = new GameObject(name);
			part.transform.parent = parent.transform;
			part.transform.localPosition = new Vector3(x, y, 0f);
			if(typeof(T) == typeof(LandanoSprite))
			{
				part.AddComponent<MeshRenderer>();
			}
			return part.GetComponent<T>() ?? part.AddComponent<T>();
		}

		/// <summary>
		/// The root of a prefab, inactive until played.
		/// </summary>
		protected static GameObject Prefab(string name)
		{
			GameObject root = new GameObject(name);
			root.SetActive(false);
			return root;
		}

		/// <summary>
		/// A micro game state of the prefab, with its id.
		/// </summary>
		protected static T State<T>(GameObject prefab, string stateId) where T : MicroGameState
		{
			return prefab.AddComponent<T>().Set("m_MicroGameStateId", stateId);
		}

		/// <summary>
		/// A touchable over the whole screen, on its own object under the prefab.
		/// </summary>
		protected static T ScreenInput<T>(GameObject prefab) where T : Component
		{
			T input = Part<T>(prefab.transform, typeof(T).Name);
			input.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(10000f, 10000f);
			return input;
		}

		private static AnimationClip Clip(string name, float length)
		{
			AnimationCurve curve = new AnimationCurve();
			curve.AddKey(0f, 0f);
			curve.AddKey(length, 1f);
			AnimationClip clip = new AnimationClip { name = name };
			clip.SetCurve("", typeof(Transform), "m_Unanimated", curve);
			return clip;
		}

		private void OnSound(SFXAudioEvent sound)
		{
			Sounds.Add(sound.Key);
		}
	}
}
