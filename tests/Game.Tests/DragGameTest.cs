using System.Collections.Generic;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.GameScene;
using Landano.CYLAVEL.MicroGames;
using TelraTia.LandanoAnimations;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>
	/// Base of the drag and draw micro game tests: the game scene's part (a main camera one world unit a pixel, centred
	/// on the origin, and the run's timer, win/fail visual and hand hint with its clips), a micro game's prefabs built as the run finds
	/// them, handed their context as the run hands it, and a finger that drags.
	/// </summary>
	public abstract class DragGameTest : GameTest
	{
		protected const float FRAME = 0.05f;

		/// <summary>
		/// The sound events sent, in order.
		/// </summary>
		protected readonly List<string> Sounds = new List<string>();

		/// <summary>
		/// What the game reported as its result, null before it did.
		/// </summary>
		protected bool? Result;

		private readonly GameRunContext m_Run;
		private readonly TimerVisual m_Timer;

		protected DragGameTest()
		{
			CreateCameras();

			GameObject scene = new GameObject("GameScene");
			scene.SetActive(false);
			m_Run = Part(scene, "GameRunContext").AddComponent<GameRunContext>();
			m_Timer = Part(scene, "TimerVisual").AddComponent<TimerVisual>().Set("m_GameContext", m_Run).Fill();
			m_Run.Set("m_TimerVisual", m_Timer).Fill();
			Animation hand = m_Run.GetComponentInChildren<HandHintManager>(true).GetComponentInChildren<Animation>(true);
			foreach(string clip in new[] { "Down", "hold", "Up" })
			{
				hand.AddClip(new AnimationClip { name = clip }, clip);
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
		/// An object under the parent, at the position.
		/// </summary>
		protected static GameObject Part(GameObject parent, string name, float x = 0f, float y = 0f)
		{
			GameObject part = new GameObject(name);
			part.transform.parent = parent.transform;
			part.transform.position = new Vector3(x, y, 0f);
			return part;
		}

		/// <summary>
		/// A piece the finger can take: a square collider 60 wide.
		/// </summary>
		protected static GameObject Piece(GameObject parent, string name, float x, float y)
		{
			GameObject piece = Part(parent, name, x, y);
			piece.AddComponent<BoxCollider2D>().size = new Vector2(60f, 60f);
			return piece;
		}

		/// <summary>
		/// Adds the micro game's context to its controller prefab, with the states (play, success and fail) and the drag
		/// hand hint.
		/// </summary>
		protected static T Context<T>(GameObject prefab, params MicroGameState[] states) where T : MicroGameContext
		{
			string[] ids = { "PLAY_STATE", "SUCCESS_STATE", "FAIL_STATE" };
			for(int i = 0; i < states.Length; i++)
			{
				states[i].Set("m_MicroGameStateId", ids[i]);
			}
			return prefab.AddComponent<T>().Set("m_States", new List<State>(states)).Set("m_HandHintType", HandHintManager.eHandHintType.DRAG);
		}

		/// <summary>
		/// An animated part, with the Animation its animator plays (no clips: the game's art is not written).
		/// </summary>
		protected static LandanoAnimator Animated(GameObject parent, string name)
		{
			GameObject part = Part(parent, name);
			return part.AddComponent<LandanoAnimator>().Set("m_Animation", part.AddComponent<Animation>());
		}

		/// <summary>
		/// A mesh renderer with its material.
		/// </summary>
		protected static MeshRenderer Renderer(GameObject parent, string name)
		{
			MeshRenderer renderer = Part(parent, name).AddComponent<MeshRenderer>();
			renderer.sharedMaterial = new Material((Shader)null);
			return renderer;
		}

		/// <summary>
		/// An inactive object that a prefab is built on.
		/// </summary>
		protected static GameObject Inactive(string name)
		{
			GameObject gameObject = new GameObject(name);
			gameObject.SetActive(false);
			return gameObject;
		}

		/// <summary>
		/// The visuals prefab: a root whose parts the game finds by name.
		/// </summary>
		protected static GameObject Visuals(string id)
		{
			GameObject visuals = new GameObject(id + "Visuals");
			visuals.AddComponent<AssetVisual>();
			return visuals;
		}

		/// <summary>
		/// Hands the game its context as the run does (at the difficulty, at full speed) and starts it.
		/// </summary>
		protected void Play(MicroGameContext context, GameObject visuals, int difficulty)
		{
			context.gameObject.SetActive(true);
			context.Initialize(context.name, difficulty, 1f, result => Result = result, complete => { }, new TelraTia.SeededRandom.Random(7),
				m_Timer, visuals, m_Run.GetComponentInChildren<WinFailVisual>(),
				m_Run.GetComponentInChildren<HandHintManager>());
			context.StartMicroGame();
			UnityHost.Step(FRAME);
		}

		/// <summary>
		/// A finger touches the world point, moves in steps of at most 20 to the other, and is lifted there.
		/// </summary>
		protected static void Drag(Vector3 from, Vector3 to)
		{
			Feed(TouchPhase.Began, from);
			int steps = Mathf.Max(1, Mathf.CeilToInt(Vector2.Distance(from, to) / 20f));
			for(int step = 1; step <= steps; step++)
			{
				Feed(TouchPhase.Moved, Vector3.Lerp(from, to, (float)step / steps));
			}
			Feed(TouchPhase.Ended, to);
		}

		protected static void RunFor(float seconds)
		{
			UnityHost.Step(Mathf.RoundToInt(seconds / FRAME), FRAME);
		}

		private static void Feed(TouchPhase phase, Vector3 world)
		{
			Vector2 screen = new Vector2(world.x + Screen.width / 2f, world.y + Screen.height / 2f);
			UnityHost.SetTouches(new Touch { fingerId = 0, phase = phase, position = screen });
			UnityHost.Step(FRAME);
		}

		private void OnSound(SFXAudioEvent sound)
		{
			Sounds.Add(sound.Key);
		}
	}
}
