using System.Collections.Generic;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.Common.TouchInputs;
using Landano.CYLAVEL.MicroGames;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The hold-to-fly games, EscapeTheVent and SleepFlying: the screen scrolls right, and the flier follows the held
	/// finger to the level's goal, clear of what kills it. The level starts at x -400; the goal is at x 1000.
	/// </summary>
	public class HoldToFlyTests : MicroGameTest
	{
		private const int KILL_LAYER = 8;

		[Fact]
		public void EscapeTheVentIsWonByHoldingTheBeeIntoTheGoal()
		{
			HoldToFlyContext game = HoldToFly<EscapeTheVentController>("EscapeTheVent", out AssetVisual visuals);
			Part<LandanoSprite>(visuals.transform, "GenericBackground");
			Part<ParticleSystem>(visuals.GetAsset<Transform>("MovingObject"), "SuccessParticles");
			// A vent at x 600, low: its gate flies off as the bee nears it.
			Transform vent = Part<Transform>(visuals.GetAsset<Transform>("Obstacles"), "Vent");
			vent.position = new Vector3(600f, -400f, 0f);
			Transform gate = Part<Transform>(vent, "Gate");
			Part<LandanoSprite>(Part<Transform>(Part<Transform>(vent, "Anchor"), "PlantObject"), "Animator");
			Play(game, visuals);

			// The finger ahead of the bee, a little up.
			Touch(TouchPhase.Began, new Vector2(400f, 100f));
			PlayUntilResult(5f);

			Assert.Equal(new[] { true }, Results);
			Assert.Equal("SUCCESS_STATE", game.CurrentState.StateId);
			Assert.InRange(visuals.GetAsset<Transform>("MovingObject").position.x, 900f, 1000f);
			Assert.True(gate.localPosition.y > 100f, "the vent's gate flew off");
		}

		[Fact]
		public void SleepFlyingIsWonByHoldingKaraAboveTheWire()
		{
			HoldToFlyContext game = SleepFlying(out AssetVisual visuals);
			Play(game, visuals);

			Touch(TouchPhase.Began, new Vector2(0f, 300f));
			PlayUntilResult(6f);

			Assert.Equal(new[] { true }, Results);
		}

		[Fact]
		public void SleepFlyingLeftAloneRunsKaraIntoTheWireAndShocksHerOutOfTheGame()
		{
			HoldToFlyContext game = SleepFlying(out AssetVisual visuals, 6);
			// Difficulty 6 flies at 550 a second: the wire is reached after about 1.2 s, and the shock lasts 1 s.
			Play(game, visuals, 6);

			RunFor(2f);
			Assert.Empty(Results);
			PlayUntilResult(0.5f);

			Assert.Equal(new[] { false }, Results);
			Assert.Equal("FAIL_STATE", game.CurrentState.StateId);
		}

		/// <summary>
		/// SleepFlying's prefab and visuals, with a live wire across Kara's starting height at x 300.
		/// </summary>
		private HoldToFlyContext SleepFlying(out AssetVisual visuals, int difficulty = 0)
		{
			HoldToFlyContext game = HoldToFly<SleepFlyingController>("SleepFlying", out visuals, difficulty);
			LandanoSprite kara = Part<LandanoSprite>(visuals.GetAsset<Transform>("MovingObject"), "Kara");
			kara.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Sprite"));
			Part<Transform>(visuals.transform, "MovingBackground");
			BoxCollider2D wire = Part<BoxCollider2D>(visuals.GetAsset<Transform>("Colliders"), "Wire");
			wire.transform.position = new Vector3(300f, 0f, 0f);
			wire.size = new Vector2(20f, 200f);
			wire.gameObject.layer = KILL_LAYER;
			return game;
		}

		/// <summary>
		/// A hold-to-fly prefab: its context, a play, success and fail state (the game is lost when its timer runs
		/// out), the controller with the flier's body and the GUI drag area the body follows; and its visuals: the
		/// drawn flier and the level of the difficulty, its start and its goal.
		/// </summary>
		private HoldToFlyContext HoldToFly<T>(string name, out AssetVisual visuals, int difficulty = 0) where T : HoldToFlyController
		{
			GameObject root = new GameObject(name);
			root.SetActive(false);
			HoldToFlyContext game = root.AddComponent<HoldToFlyContext>();
			T controller = root.AddComponent<T>();
			HoldToFlyPlayingState play = root.AddComponent<HoldToFlyPlayingState>();
			game.Set("m_States", new List<State>
			{
				play.Set("m_MicroGameStateId", "PLAY_STATE"),
				root.AddComponent<MicroGameSuccessState>().Set("m_MicroGameStateId", "SUCCESS_STATE").Fill(),
				root.AddComponent<MicroGameFailState>().Set("m_MicroGameStateId", "FAIL_STATE").Fill(),
			}).Set("m_Controller", controller).Set("m_HandHintType", HandHintManager.eHandHintType.SLOW).Fill();

			DragTouchController drag = Input<DragTouchController>(root.transform, "DragArea").Set("m_IsInterface", true);
			Rigidbody2D body = Part<Rigidbody2D>(root.transform, "Body");
			body.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(80f, 80f);
			body.gameObject.AddComponent<CollidableComponent>();
			controller.Set("m_TouchController", drag).Set("m_FollowAnchor", drag.transform).Set("m_PlayState", play).Set("m_MovingObject", body)
				.Set("m_InstantKillLayer", (LayerMask)(1 << KILL_LAYER)).Set("m_FollowSpeed", 5f).Fill();

			visuals = Visuals(name + "Visuals");
			Part<Transform>(visuals.transform, "MovingObject");
			Transform level = Part<Transform>(visuals.transform, "Level_" + difficulty);
			Part<Transform>(level, "StartPosition").position = new Vector3(-400f, 0f, 0f);
			Part<Transform>(level, "Obstacles");
			BoxCollider2D goal = Part<BoxCollider2D>(Part<Transform>(level, "Colliders"), "Goal");
			goal.transform.position = new Vector3(1000f, 0f, 0f);
			goal.size = new Vector2(100f, 1080f);
			level.gameObject.SetActive(false);
			root.SetActive(true);
			return game;
		}
	}
}
