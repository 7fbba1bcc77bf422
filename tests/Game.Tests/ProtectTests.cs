using System.Collections.Generic;
using System.Linq;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.Common.TouchInputs;
using Landano.CYLAVEL.MicroGames;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The protect micro games: projectiles fly from the start boxes to the end boxes, and the player drags a blocker
	/// into their way; the game is won by blocking every one until the play timer runs out (the HeartAttack entry of
	/// the ProtectConfig: 6 s, a throw every 1.5 s lasting 1.5 s at the first difficulty). Here every projectile lands
	/// in one small box.
	/// </summary>
	public class ProtectTests : AimAndProtectTest
	{
		private static readonly Vector2 LANDING = new Vector2(0f, -300f);

		private ProtectContext m_Game;
		private List<State> m_States;
		private AssetVisual m_Visuals;

		[Fact]
		public void ProtectIsWonByHoldingTheBlockerWhereTheProjectilesLand()
		{
			BuildGame<ProtectController>("HeartAttack", LANDING);
			Play(m_Game, m_Visuals.gameObject, "HeartAttack");
			Assert.True(RunUntil(() => m_Game.CurrentState.StateId == "PLAY_STATE"));

			Block(LANDING);
			RunFor(6f);

			Assert.Equal(new[] { true }, Results);
			Assert.Equal("SUCCESS_STATE", m_Game.CurrentState.StateId);
			RunFor(1.5f);
			Assert.Equal(new[] { true }, Completed);
		}

		[Fact]
		public void AProjectileThatGetsThroughLosesAtOnce()
		{
			BuildGame<ProtectController>("HeartAttack", LANDING);
			Play(m_Game, m_Visuals.gameObject, "HeartAttack");
			RunUntil(() => m_Game.CurrentState.StateId == "PLAY_STATE");

			// The first projectile, thrown as the play begins, lands beside the blocker.
			Block(LANDING + new Vector2(300f, 0f));
			RunFor(1.45f);
			Assert.Empty(Results);
			RunFor(0.1f);

			Assert.Equal(new[] { false }, Results);
			Assert.Equal("FAIL_STATE", m_Game.CurrentState.StateId);
		}

		[Fact]
		public void FoodFightIsWonByBlockingEveryHeartThrownWhileOneCanLandInTime()
		{
			BuildFoodFight();
			Play(m_Game, m_Visuals.gameObject, "HeartAttack", 1);
			RunUntil(() => m_Game.CurrentState.StateId == "PLAY_STATE");

			Block(LANDING);
			RunFor(6f);

			Assert.Equal(new[] { true }, Results);
			// At the second difficulty a heart flies 1.4 s every 1.3 s: thrown at 0, 1.3, 2.6 and 3.9 s, not at 5.2 s
			// with 0.8 s left.
			Assert.Equal(4, Sounds.Count(key => key == "CYLAVEL_GlHa_Heart"));
			Assert.Equal(4, Sounds.Count(key => key == "CYLAVEL_GlHa_Block"));
			Assert.Contains("CYLAVEL_GlHa_Win", Sounds);
			Assert.False(m_Visuals.GetAsset<LandanoSprite>("HeartBackground").gameObject.activeSelf);
		}

		[Fact]
		public void CatchTheArtIsWonByHoldingTheNetUnderTheFallingArt()
		{
			// The first piece falls from a set place at the first difficulty, straight down to (-250, 251).
			Vector2 landing = new Vector2(-250f, 251f);
			CatchTheArtController catchTheArt = BuildGame<CatchTheArtController>("CatchTheArt", landing);
			foreach(string part in new[] { "CatWoman", "Zatanna", "GalleryAlarm", "GallerySignAlarm" })
			{
				Part<LandanoSprite>(m_Visuals, part);
			}
			Part<ParticleSystem>(m_Visuals, "Bunny_Poof_Emitter");
			Part<Transform>(m_Visuals, "Clonk");
			Part<Transform>(m_Visuals, "ClonkText");
			CatchTheArtCameraController camera = Part<CatchTheArtCameraController>(m_Game, "CameraController")
				.Set("m_FollowTransform", Part<Transform>(m_Game, "Follow")).Set("m_StartTransform", Part<Transform>(m_Game, "Start"));
			catchTheArt.Set("m_Background", Part<StepsUpBackground>(m_Game, "Background")).Set("m_BlockerLimits", new Vector2(-400f, 400f)).Set("m_CameraController", camera);
			m_States[0] = State<CatchTheArtIntroState>(m_Game.gameObject, "INTRO_STATE").Set("m_CameraController", camera).Set("m_GameController", catchTheArt);
			Play(m_Game, m_Visuals.gameObject, "CatchTheArt");
			RunUntil(() => m_Game.CurrentState.StateId == "PLAY_STATE");
			// The camera frames the gallery for the screen's shape: 429 units above and below at 16:9.
			Assert.Equal(429.1f, MainCamera.orthographicSize, 1);

			// The net follows the finger across only.
			Block(landing + new Vector2(0f, 300f));
			Assert.Equal(new Vector2(-250f, 251f), (Vector2)m_Visuals.GetAsset<Transform>("BlockingObject").position);
			RunFor(6f);

			Assert.Equal(new[] { true }, Results);
			Assert.True(Sounds.Count(key => key == "CYLAVEL_ZtCa_ItemDrop") >= 3);
			Assert.Equal(Sounds.Count(key => key == "CYLAVEL_ZtCa_ItemDrop"), Sounds.Count(key => key == "CYLAVEL_ZtCa_Catch"));
			// Released, the game gives the camera back as it found it.
			RunFor(1.5f);
			m_Game.ReleaseMicroGame();
			Assert.Equal(Screen.height / 2f, MainCamera.orthographicSize);
		}

		[Fact]
		public void SchoolDanceIsWonByTappingEachNoteOnceItLightsUp()
		{
			BuildGame<SchoolDanceController>("SchoolDance", LANDING, circleBlocker: true);
			Part<Animation>(m_Visuals, "Characters").gameObject.AddComponent<TelraTia.LandanoAnimations.LandanoAnimator>();
			m_States[3] = State<SchoolDanceFailState>(m_Game.gameObject, "FAIL_STATE");
			Play(m_Game, m_Visuals.gameObject, "SchoolDance");
			RunUntil(() => m_Game.CurrentState.StateId == "PLAY_STATE");

			Block(LANDING);
			RunFor(6f);

			Assert.Equal(new[] { true }, Results);
			Assert.True(Sounds.Count(key => key == "CYLAVEL_WwDnc_Hit") >= 3);
			Assert.DoesNotContain("CYLAVEL_WwDnc_Miss", Sounds);
		}

		[Fact]
		public void TheHandHintShowsWhereTheFirstProjectileLandsWhichWaitsForItUntilTheHintIsPassed()
		{
			FoodFightController foodFight = BuildFoodFight();
			foodFight.Set("m_HandHintAnchor", Part<Transform>(m_Game, "HandHintAnchor", 300f, -450f));
			m_Game.Set("m_HandHintType", HandHintManager.eHandHintType.DRAG);
			Play(m_Game, m_Visuals.gameObject, "HeartAttack");
			RunUntil(() => m_Game.CurrentState.StateId == "PLAY_STATE");
			RunFor(FRAME);

			// The hand presses at the anchor, then drags to where the first heart will land; none is thrown yet.
			Assert.True(HandHint.GetComponentInChildren<Animation>().gameObject.activeInHierarchy);
			Assert.Equal(new Vector2(300f, -450f), (Vector2)HandHint.transform.position);
			RunFor(1.35f);
			Assert.InRange(Vector2.Distance(HandHint.transform.position, LANDING), 0f, 15f);
			Assert.DoesNotContain("CYLAVEL_GlHa_Heart", Sounds);

			// A touch puts the hand away; the first heart comes one throw interval (1.5 s) after the play began.
			Block(LANDING);
			Assert.False(HandHint.GetComponentInChildren<Animation>(true).gameObject.activeInHierarchy);
			RunFor(0.15f);
			Assert.Contains("CYLAVEL_GlHa_Heart", Sounds);
			RunFor(4.5f);
			Assert.Equal(new[] { true }, Results);

			// Once won, the hint is passed: played again, the game throws its first heart as the play begins.
			RunFor(1.5f);
			m_Game.ReleaseMicroGame();
			Sounds.Clear();
			Play(m_Game, m_Visuals.gameObject, "HeartAttack");
			RunUntil(() => m_Game.CurrentState.StateId == "PLAY_STATE");
			Assert.Contains("CYLAVEL_GlHa_Heart", Sounds);
			Assert.False(HandHint.GetComponentInChildren<Animation>(true).gameObject.activeInHierarchy);
		}

		#region The prefabs' part
		/// <summary>
		/// Touches the blocker's place and lifts the finger: the blocker stays there.
		/// </summary>
		private void Block(Vector2 worldPoint)
		{
			Touch(TouchPhase.Began, worldPoint);
			Touch(TouchPhase.Ended, worldPoint);
		}

		/// <summary>
		/// A protect game's prefabs: the controller prefab (the protect context, won when the play timer runs out, its
		/// intro, play, success and fail states, the controller with the drag input over the screen, whose object is
		/// the anchor the blocker follows, one start box above and one small end box at the landing), and the visuals
		/// (the blocker aside, its collider, and four projectiles in their holder).
		/// </summary>
		private T BuildGame<T>(string microGameID, Vector2 landing, bool circleBlocker = false) where T : ProtectController
		{
			GameObject prefab = Prefab(microGameID);
			m_Game = prefab.AddComponent<ProtectContext>();
			ProtectPlayingState play = State<ProtectPlayingState>(prefab, "PLAY_STATE");
			m_States = new List<State>
			{
				State<MicroGameIntroState>(prefab, "INTRO_STATE"),
				play,
				State<ProtectSuccessState>(prefab, "SUCCESS_STATE"),
				State<ProtectedFailState>(prefab, "FAIL_STATE"),
			};
			DragTouchController drag = ScreenInput<DragTouchController>(prefab);
			BoxCollider2D start = Part<BoxCollider2D>(prefab.transform, "StartLocation", landing.x, landing.y + 700f);
			start.size = new Vector2(400f, 20f);
			BoxCollider2D end = Part<BoxCollider2D>(prefab.transform, "EndLocation", landing.x, landing.y);
			end.size = new Vector2(20f, 20f);
			T controller = Part<T>(prefab.transform, "Controller").Set("m_PlayState", play).Set("m_TouchController", drag).Set("m_FollowAnchor", drag.transform)
				.Set("m_StartLocations", new List<BoxCollider2D> { start }).Set("m_EndLocations", new List<BoxCollider2D> { end });
			play.Set("m_ProtectController", controller);
			m_Game.Set("m_States", m_States).Set("m_Controller", controller).Set("m_SucceedOnTimerExpire", true);

			m_Visuals = Prefab(microGameID + "Visuals").AddComponent<AssetVisual>();
			LandanoSprite blockingObject = Part<LandanoSprite>(m_Visuals, "BlockingObject", 350f, landing.y);
			if(circleBlocker)
			{
				Part<CircleCollider2D>(blockingObject, "BlockingObjectCollider").radius = 150f;
			}
			else
			{
				Part<BoxCollider2D>(blockingObject, "BlockingObjectCollider").size = new Vector2(200f, 200f);
			}
			Transform holder = Part<Transform>(m_Visuals, "ProjectileHolder");
			for(int i = 0; i < 4; i++)
			{
				LandanoSprite projectile = Part<LandanoSprite>(holder, "Projectile" + i);
				projectile.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(50f, 50f);
			}
			return controller;
		}

		/// <summary>
		/// FoodFight's prefabs: a protect game with the thrower Carol, the splat of a heart
		/// that gets through, the hearts behind, the flash of a block, and the shared background.
		/// </summary>
		private FoodFightController BuildFoodFight()
		{
			FoodFightController foodFight = BuildGame<FoodFightController>("HeartAttack", LANDING);
			foodFight.Set("m_Background", Part<InGameGenericBackground>(foodFight, "Background"))
				.Set("m_SplatSequencer", Part<LandanoSpriteSequencer>(foodFight, "Splat")).Set("m_HeartBackgroundSequencer", Part<LandanoSpriteSequencer>(foodFight, "HeartBackground"));
			foreach(string part in new[] { "Carol", "Splat", "HeartBackground", "GenericBackground" })
			{
				Part<LandanoSprite>(m_Visuals, part);
			}
			Part<MeshRenderer>(m_Visuals, "Flash");
			return foodFight;
		}
		#endregion
	}
}
