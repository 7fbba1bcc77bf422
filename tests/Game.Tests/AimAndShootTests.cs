using System.Collections.Generic;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.Common.TouchInputs;
using Landano.CYLAVEL.MicroGames;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The aim-and-shoot micro games: an aim point sweeps to and fro along a line, and one tap anywhere wins while it
	/// lies on the target. BatGirlZipLine sweeps up and down through a target placed between its anchors;
	/// KryptoniteContainment sweeps across a still target.
	/// </summary>
	public class AimAndShootTests : AimAndProtectTest
	{
		private MicroGameContext m_Game;
		private AimAndShootController m_Controller;
		private GameObject m_Visuals;

		[Fact]
		public void BatGirlZipLineIsWonByTappingWhileTheAimIsOnTheTarget()
		{
			BuildBatGirlZipLine();
			Play(m_Game, m_Visuals, "BatGirlZipLine");
			Assert.True(RunUntil(() => m_Game.CurrentState.StateId == "PLAY_STATE"));

			TapWhenAimed(true);

			Assert.Equal(new[] { true }, Results);
			Assert.Equal("SUCCESS_STATE", m_Game.CurrentState.StateId);
			Assert.Contains("ON_HIT", Sounds);
			// The hook flies off with its trail.
			Assert.True(m_Visuals.GetComponent<AssetVisual>().GetAsset<TrailRenderer>("BatGirlHookTrailRenderer").enabled);
			RunFor(1.1f);
			Assert.Equal(new[] { true }, Completed);
		}

		[Fact]
		public void KryptoniteContainmentIsWonByTappingWhileTheAimIsOnTheTarget()
		{
			BuildKryptoniteContainment();
			Play(m_Game, m_Visuals, "KryptoniteContainment");
			Assert.True(RunUntil(() => m_Game.CurrentState.StateId == "PLAY_STATE"));

			TapWhenAimed(true);

			Assert.Equal(new[] { true }, Results);
			Assert.Equal("SUCCESS_STATE", m_Game.CurrentState.StateId);
			// The beam reaches from the pivot to the aim point, and the laser is fired at the target.
			Transform pivot = m_Visuals.GetComponent<AssetVisual>().GetAsset<Transform>("AimPivot");
			Assert.False(pivot.gameObject.activeSelf);
			Assert.Equal(20, m_Visuals.GetComponent<AssetVisual>().GetAsset<LineRenderer>("LaserLine").positionCount);
			Assert.Contains("CYLAVEL_SgKry_Laser", Sounds);
			RunFor(1.1f);
			Assert.Equal(new[] { true }, Completed);
		}

		[Fact]
		public void ATapOffTheTargetLosesAtOnce()
		{
			BuildBatGirlZipLine();
			Play(m_Game, m_Visuals, "BatGirlZipLine");
			RunUntil(() => m_Game.CurrentState.StateId == "PLAY_STATE");

			TapWhenAimed(false);

			Assert.Equal(new[] { false }, Results);
			Assert.Equal("FAIL_STATE", m_Game.CurrentState.StateId);
			Assert.Contains("ON_MISS", Sounds);
			// A second tap changes nothing.
			Touch(TouchPhase.Began, Vector2.zero);
			Touch(TouchPhase.Ended, Vector2.zero);
			Assert.Single(Results);
		}

		[Fact]
		public void NoTapLosesWhenThePlayTimeOfTheDifficultyRunsOut()
		{
			BuildBatGirlZipLine();
			Play(m_Game, m_Visuals, "BatGirlZipLine", 6);
			RunUntil(() => m_Game.CurrentState.StateId == "PLAY_STATE");

			// At the top difficulty the target is at its smallest and the play lasts 4 s.
			Assert.Equal(0.9f, m_Visuals.GetComponent<AssetVisual>().GetAsset<Transform>("TargetScalingAnchor").localScale.x, 3);
			RunFor(3.95f);
			Assert.Empty(Results);
			RunFor(0.1f);

			Assert.Equal(new[] { false }, Results);
			Assert.Equal("FAIL_STATE", m_Game.CurrentState.StateId);
			// No shot was fired: the hook stays hidden.
			Assert.False(m_Visuals.GetComponent<AssetVisual>().GetAsset<Transform>("BatGirlHook").gameObject.activeSelf);
		}

		[Fact]
		public void TheHandHintPressesAsTheAimIsAboutToReachTheTargetAndLiftsOnceItHasPassed()
		{
			BuildBatGirlZipLine();
			Play(m_Game, m_Visuals, "BatGirlZipLine");
			RunUntil(() => m_Game.CurrentState.StateId == "PLAY_STATE");
			Animation hand = HandHint.GetComponentInChildren<Animation>(true);

			// The hand waits at the game's hint location, on the first frame of its press.
			Assert.True(hand.gameObject.activeInHierarchy);
			Assert.Equal(new Vector2(300f, -300f), (Vector2)HandHint.transform.position);
			Assert.Equal(0f, hand["Down"].speed);

			// It presses a press's length (0.1 s) before the aim reaches the target, which it then does.
			Assert.True(RunUntil(() => hand["Down"].speed > 0f));
			float timeToTarget = m_Controller.CurrentTimeToTarget;
			Assert.InRange(timeToTarget, 0f, 0.1f);
			Assert.False(m_Controller.IsInZone());
			RunFor(timeToTarget + FRAME);
			Assert.True(m_Controller.IsInZone());

			// Once the aim has passed the target, the hand lifts.
			Assert.True(RunUntil(() => hand.IsPlaying("Up")));
			Assert.False(m_Controller.IsInZone());
		}

		#region The prefabs' part
		/// <summary>
		/// Steps until the aim point is on the target (or off it), then taps.
		/// </summary>
		private void TapWhenAimed(bool onTarget)
		{
			Assert.True(RunUntil(() => m_Controller.IsInZone() == onTarget, 5f), "the aim never got there");
			Touch(TouchPhase.Began, new Vector2(300f, -300f));
			Touch(TouchPhase.Ended, new Vector2(300f, -300f));
		}

		/// <summary>
		/// The parts both games' visuals share: the aim pivot and point, the line the point sweeps along, and the target
		/// with the line it is placed on.
		/// </summary>
		private AssetVisual AimVisuals(string name, Vector2 aimStart, Vector2 aimEnd, Vector2 targetStart, Vector2 targetEnd)
		{
			AssetVisual visuals = Prefab(name).AddComponent<AssetVisual>();
			Part<Transform>(visuals, "AimPivot", -600f, -300f);
			Part<Transform>(visuals, "AimLocation");
			Part<Transform>(visuals, "AimLocationStartAnchor", aimStart.x, aimStart.y);
			Part<Transform>(visuals, "AimLocationEndAnchor", aimEnd.x, aimEnd.y);
			Part<BoxCollider2D>(visuals, "Target").size = new Vector2(100f, 100f);
			Part<Transform>(visuals, "TargetStartAnchor", targetStart.x, targetStart.y);
			Part<Transform>(visuals, "TargetEndAnchor", targetEnd.x, targetEnd.y);
			m_Visuals = visuals.gameObject;
			return visuals;
		}

		/// <summary>
		/// The controller prefab's root: the game's context first, then its intro, play, success and fail states, and
		/// the controller under it with its tap input over the screen. Lost when the play timer runs out.
		/// </summary>
		private GameObject AimGame<TContext, TController>(string name) where TContext : MicroGameContext where TController : AimAndShootController
		{
			GameObject prefab = Prefab(name);
			m_Game = prefab.AddComponent<TContext>();
			m_Controller = Part<TController>(prefab.transform, "Controller").Set("m_TapInput", ScreenInput<TapTouchController>(prefab));
			return prefab;
		}

		private void BuildBatGirlZipLine()
		{
			AssetVisual visuals = AimVisuals("BatGirlZipLineVisuals", new Vector2(0f, -200f), new Vector2(0f, 400f), new Vector2(-100f, 100f), new Vector2(300f, 100f));
			Transform scaling = Part<Transform>(visuals, "TargetScalingAnchor");
			visuals.GetAsset<Transform>("Target").parent = scaling;
			foreach(string part in new[] { "LeftAnchor", "RightAnchor", "Background", "AimingLineParent", "BatGirlArmAimingLine", "LandingAnchor" })
			{
				Part<Transform>(visuals, part);
			}
			Part<LandanoSprite>(visuals, "BatGirlAiming");
			Part<LandanoSprite>(visuals, "BatGirlArm");
			Part<TrailRenderer>(Part<Transform>(visuals, "BatGirlHook", -600f, -300f), "BatGirlHookTrailRenderer");
			Part<LineRenderer>(visuals, "BatGirlZipLineRenderer", -600f, -300f);
			Transform handle = Part<Transform>(visuals, "ZipLineHandle");
			Part<LandanoSprite>(handle, "BatGirl");
			Part<MeshRenderer>(handle, "Handle");

			GameObject prefab = AimGame<BatGirlZipLineContext, BatGirlZipLineController>("BatGirlZipLine");
			List<State> states = new List<State>
			{
				State<BatGirlZipLineIntroState>(prefab, "INTRO_STATE"),
				State<BatGirlZipLinePlayState>(prefab, "PLAY_STATE").Set("m_Controller", m_Controller),
				State<BatGirlZipLineSuccessState>(prefab, "SUCCESS_STATE"),
				State<BatGirlZipLineFailState>(prefab, "FAIL_STATE"),
			};
			m_Game.Set("m_States", states).Set("m_HandHintType", HandHintManager.eHandHintType.CONTROL_TAP)
				.Set("m_ScalingAnchor", Part<Transform>(prefab.transform, "ScalingAnchor", -700f))
				.Set("m_HandHintLocation", Part<Transform>(prefab.transform, "HandHintLocation", 300f, -300f));
		}

		private void BuildKryptoniteContainment()
		{
			AssetVisual visuals = AimVisuals("KryptoniteContainmentVisuals", new Vector2(-400f, 200f), new Vector2(400f, 200f), new Vector2(-300f, 200f), new Vector2(300f, 200f));
			Part<ParticleSystem>(visuals, "LaserParticles");
			Part<LineRenderer>(visuals, "LaserLine");
			Part<AssetData>(visuals, "JarSprite");
			Part<LandanoSprite>(visuals, "RopeSprite");
			Part<LandanoSprite>(visuals, "SuperGirlSprite");

			GameObject prefab = AimGame<KryptoniteContainmentContext, KryptoniteContainmentController>("KryptoniteContainment");
			List<State> states = new List<State>
			{
				State<MicroGameIntroState>(prefab, "INTRO_STATE"),
				State<AimAndShootPlayState>(prefab, "PLAY_STATE").Set("m_Controller", m_Controller),
				State<KryptoniteContainmentSuccessState>(prefab, "SUCCESS_STATE"),
				State<KryptoniteContainmentFailState>(prefab, "FAIL_STATE"),
			};
			m_Game.Set("m_States", states).Set("m_HandHintType", HandHintManager.eHandHintType.CONTROL_TAP)
				.Set("m_HandHintLocation", Part<Transform>(prefab.transform, "HandHintLocation", 300f, -300f));
		}
		#endregion
	}
}
