using System.Collections.Generic;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameScene;
using Landano.CYLAVEL.MicroGames;
using TelraTia.LandanoAnimations;
using UnityEngine;
using Random = TelraTia.SeededRandom.Random;

namespace Game.Tests
{
	/// <summary>
	/// The scenes' part for playing one micro game as the game run does: the game scene's cameras and its run context
	/// with the timer, win/fail visual and hand hint it hands each game, then MicroGameContext.Initialize with the run's
	/// arguments and StartMicroGame. The main and GUI cameras are orthographic, half a screen high (540) and centred
	/// on the world's origin, so a world point (x, y) is under the screen point (960 + x, 540 + y) while the main
	/// camera has not moved.
	/// </summary>
	public abstract class MicroGameTest : GameTest
	{
		protected const float FRAME = 1f / 30f;

		/// <summary>
		/// What the result callback reported, in order.
		/// </summary>
		protected readonly List<bool> Results = new List<bool>();

		protected readonly GameRunContext Run;
		protected readonly TimerVisual Timer;
		protected readonly WinFailVisual WinFail;
		protected readonly HandHintManager Hint;

		protected MicroGameTest()
		{
			// The hints passed are kept for the process.
			FreshStatics(typeof(HandHintManager));
			CreateCameras();

			GameObject scene = new GameObject("GameScene");
			scene.SetActive(false);
			Run = scene.AddComponent<GameRunContext>();
			GameRunMicroGameState runState = scene.AddComponent<GameRunMicroGameState>().Fill();
			Timer = Part<TimerVisual>(scene.transform, "TimerVisual").Set("m_GameContext", Run).Fill();
			WinFail = Part<WinFailVisual>(scene.transform, "WinFailVisual").Set("m_Animator", Animator(scene.transform, "WinFail", "Win", "Fail"));
			Hint = Part<HandHintManager>(scene.transform, "HandHint");
			Hint.Set("m_LandanoAnimator", Animator(Hint.transform, "Hand", "SmallTap", "Down", "Up", "hold"));
			Run.Set("m_States", new List<State> { runState }).Set("m_TimerVisual", Timer).Set("m_WinFailVisual", WinFail).Set("m_HandHintManager", Hint);
			scene.SetActive(true);
		}

		/// <summary>
		/// Hands the game its context as the run does, at the difficulty, and starts it at its intro.
		/// </summary>
		protected void Play(MicroGameContext game, AssetVisual visuals, int difficulty = 0)
		{
			game.Initialize(game.name, difficulty, 1f, Results.Add, null, new Random(7), Timer, visuals.gameObject, WinFail, Hint);
			game.StartMicroGame();
		}

		/// <summary>
		/// Steps frames until the game reports its result, at most the given seconds.
		/// </summary>
		protected void PlayUntilResult(float seconds)
		{
			for(float time = 0f; time < seconds && Results.Count == 0; time += FRAME)
			{
				UnityHost.Step(FRAME);
			}
		}

		protected static void RunFor(float seconds)
		{
			UnityHost.Step(Mathf.RoundToInt(seconds / FRAME), FRAME);
		}

		/// <summary>
		/// A finger touches the screen over the world point and lifts, a frame each.
		/// </summary>
		protected static void Tap(Vector2 world)
		{
			Touch(TouchPhase.Began, world);
			Touch(TouchPhase.Ended, world);
		}

		/// <summary>
		/// One phase of a finger's touch over the world point, and a frame.
		/// </summary>
		protected static void Touch(TouchPhase phase, Vector2 world)
		{
			UnityHost.SetTouches(new Touch { fingerId = 0, phase = phase, position = new Vector2(960f + world.x, 540f + world.y) });
			UnityHost.Step(FRAME);
		}

		/// <summary>
		/// A component on a new object under the parent, named as given.
		/// </summary>
		protected static T Part<T>(Transform parent, string name) where T : Component
		{
			GameObject part = new GameObject(name);
			part.transform.parent = parent;
			return part.AddComponent<T>();
		}

		/// <summary>
		/// A touch area over the whole screen, as a prefab's input object: its collider is a trigger, so the games'
		/// bodies pass through it.
		/// </summary>
		protected static T Input<T>(Transform parent, string name) where T : Component
		{
			T input = Part<T>(parent, name);
			BoxCollider2D area = input.gameObject.AddComponent<BoxCollider2D>();
			area.size = new Vector2(4000f, 4000f);
			area.isTrigger = true;
			return input;
		}

		/// <summary>
		/// An animator under the parent whose object holds the named one-second clips.
		/// </summary>
		protected static LandanoAnimator Animator(Transform parent, string name, params string[] clips)
		{
			Animation animation = Part<Animation>(parent, name);
			foreach(string clip in clips)
			{
				animation.AddClip(LandanoAnimatorTests.Clip(1f), clip);
			}
			return animation.gameObject.AddComponent<LandanoAnimator>();
		}

		/// <summary>
		/// The visuals prefab of a game: an AssetVisual, inactive until played.
		/// </summary>
		protected static AssetVisual Visuals(string name)
		{
			GameObject visuals = new GameObject(name);
			return visuals.AddComponent<AssetVisual>();
		}
	}
}
