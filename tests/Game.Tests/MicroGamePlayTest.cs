using System.Collections.Generic;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameScene;
using Landano.CYLAVEL.MicroGames;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>
	/// Base of the arrow-swipe and memory micro games' tests: the game scene's part (the camera, and the run's context with its micro game
	/// state, progression, timer, win/fail visual and hand hint), and a micro game played as the run plays it: handed
	/// its context through MicroGameContext.Initialize, then started by the run's micro game state. Touches are fed in
	/// screen pixels; the camera sees the world one unit a pixel, the world's origin at the screen's centre.
	/// </summary>
	public abstract class MicroGamePlayTest : GameTest
	{
		protected const float FRAME = 0.05f;

		protected static readonly Vector2 CENTRE = new Vector2(960f, 540f);

		protected readonly GameRunContext Run;

		/// <summary>
		/// What the game reported to the run: its result, then the end of its result state.
		/// </summary>
		protected readonly List<bool> Results = new List<bool>();
		protected readonly List<bool> Completions = new List<bool>();

		protected MicroGamePlayTest()
		{
			CreateCameras();

			GameObject scene = Prefab("GameRunContext");
			DifficultyCurve curve = ScriptableObject.CreateInstance<DifficultyCurve>();
			curve.m_Curve = new AnimationCurve { keys = new[] { new Keyframe(0f, 0f), new Keyframe(6f, 1f) } };
			GameRunProgression progression = scene.AddComponent<GameRunProgression>().Set("m_DifficultyCurve", curve);
			Run = scene.AddComponent<GameRunContext>()
				.Set("m_States", new List<State> { scene.AddComponent<GameRunMicroGameState>().Fill() })
				.Set("m_GameRunProgression", progression)
				.Set("m_WinFailVisual", Part<WinFailVisual>(scene, "WinFailVisual").Fill())
				.Set("m_HandHintManager", Part<HandHintManager>(scene, "HandHint").Fill());
			Run.Set("m_TimerVisual", Part<TimerVisual>(scene, "TimerVisual").Set("m_GameContext", Run).Fill());
			scene.SetActive(true);
			progression.Initialize();
		}

		/// <summary>
		/// A prefab's root: inactive, so that nothing wakes before it is filled.
		/// </summary>
		protected static GameObject Prefab(string name)
		{
			GameObject root = new GameObject(name);
			root.SetActive(false);
			return root;
		}

		/// <summary>
		/// An object of that name under the parent, with the component.
		/// </summary>
		protected static T Part<T>(GameObject parent, string name) where T : Component
		{
			GameObject part = new GameObject(name);
			part.transform.parent = parent.transform;
			return part.GetComponent<T>() ?? part.AddComponent<T>();
		}

		/// <summary>
		/// A visuals prefab's root.
		/// </summary>
		protected static AssetVisual Visuals(string microGameID)
		{
			return Prefab(microGameID + "Visuals").AddComponent<AssetVisual>();
		}

		/// <summary>
		/// A button of the visuals, 100 by 100 at the world point.
		/// </summary>
		protected static UIButton Button(GameObject parent, string name, Vector2 position)
		{
			UIButton button = Part<UIButton>(parent, name);
			button.transform.position = position;
			button.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(100f, 100f);
			return button;
		}

		/// <summary>
		/// Does what the run does with its next micro game (the prefab's root named as its id): activates it and its
		/// visuals, hands it its context at the difficulty, then begins the run's micro game state, which starts it.
		/// </summary>
		protected void Play(MicroGameContext game, AssetVisual visuals, int difficulty = 0)
		{
			string id = game.name;
			MicroGameData data = Resources.Load<MicroGameData>("ScriptableObjects/MicroGames/" + id);
			Run.Set("m_CurrentMicroGame", new MicroGameSelector.sMicroGamePrefab(data, game) { VisualsPrefabInstance = visuals.gameObject });
			game.gameObject.SetActive(true);
			visuals.gameObject.SetActive(true);
			game.Initialize(id, difficulty, 1f, Results.Add, Completions.Add, new TelraTia.SeededRandom.Random(7), Object.FindObjectOfType<TimerVisual>(),
				visuals.gameObject, Object.FindObjectOfType<WinFailVisual>(), Object.FindObjectOfType<HandHintManager>());
			Run.SetCurrentState(eGameRunStateId.MICROGAME_STATE);
		}

		protected static void RunFor(float seconds)
		{
			UnityHost.Step(Mathf.RoundToInt(seconds / FRAME), FRAME);
		}

		/// <summary>
		/// A touch laid at the world point and lifted, and a frame for the game to answer it.
		/// </summary>
		protected static void Tap(Vector3 position)
		{
			Vector2 screen = CENTRE + (Vector2)position;
			Touch(TouchPhase.Began, screen);
			Touch(TouchPhase.Ended, screen);
			UnityHost.Step(FRAME);
		}

		/// <summary>
		/// A touch from the screen's centre, 150 pixels in the direction, lifted.
		/// </summary>
		protected static void Swipe(Vector2 direction)
		{
			Touch(TouchPhase.Began, CENTRE);
			Touch(TouchPhase.Moved, CENTRE + direction.normalized * 150f);
			Touch(TouchPhase.Ended, CENTRE + direction.normalized * 150f);
		}

		private static void Touch(TouchPhase phase, Vector2 position)
		{
			UnityHost.SetTouches(new Touch { fingerId = 0, phase = phase, position = position });
			UnityHost.Step(FRAME);
		}
	}
}
