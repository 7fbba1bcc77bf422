using System.Collections.Generic;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.Common.TouchInputs;
using Landano.CYLAVEL.MicroGames;
using Landano.Timeline.Event;
using TelraTia.LandanoAnimations;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The tap-to-jump games, BatGirlWalkOnRoof and LassoSwing: the heroine runs over rooftops 1000 wide and the
	/// player taps to jump each gap as her right edge nears the rooftop's end. At difficulty 0 she runs at 900 a
	/// second over two gaps; the game is won by lasting until the timer runs out.
	/// </summary>
	public class TapToJumpTests : MicroGameTest
	{
		[Fact]
		public void BatGirlWalkOnRoofIsWonByJumpingEachGapAtItsEdge()
		{
			TapToJumpContext game = BatGirlWalkOnRoof(out AssetVisual visuals);
			Play(game, visuals);
			PlayUntilPlayState(game);

			// The gaps start at 1000 and 2900 (900 wide): the jump zones are the last 200 before them.
			Assert.True(Hint.transform.Find("Hand").gameObject.activeSelf);
			TapWhenAt(game, 950f);
			// A jump made stops the hint, which is not shown again.
			Assert.False(Hint.transform.Find("Hand").gameObject.activeSelf);
			Assert.True(HandHintManager.HasPassedHintForID("BatGirlWalkOnRoof"));
			TapWhenAt(game, 2850f);
			PlayUntilResult(4f);

			Assert.Equal(new[] { true }, Results);
			Assert.Equal("SUCCESS_STATE", game.CurrentState.StateId);
		}

		[Fact]
		public void BatGirlNeverTappingRunsOffTheFirstRooftopAndLoses()
		{
			TapToJumpContext game = BatGirlWalkOnRoof(out AssetVisual visuals);
			Play(game, visuals);
			PlayUntilPlayState(game);

			// Her left edge passes the rooftop's end at 1000 when her right edge is at 1100, 1.22 s in.
			RunFor(1.1f);
			Assert.Empty(Results);
			PlayUntilResult(0.3f);

			Assert.Equal(new[] { false }, Results);
		}

		[Fact]
		public void LassoSwingIsWonByLassoingAcrossEachGap()
		{
			TapToJumpContext game = LassoSwing(out AssetVisual visuals);
			Play(game, visuals);
			PlayUntilPlayState(game);

			// The gaps start at 1000 and 2800 (800 wide).
			TapWhenAt(game, 950f);
			TapWhenAt(game, 2750f);
			PlayUntilResult(4f);

			Assert.Equal(new[] { true }, Results);
			Assert.True(visuals.GetAsset<Transform>("LassoSprite").gameObject.activeSelf);
		}

		[Fact]
		public void ATapBeforeTheJumpZoneLassoesIntoTheGapAndLoses()
		{
			TapToJumpContext game = LassoSwing(out AssetVisual visuals);
			Play(game, visuals);
			PlayUntilPlayState(game);

			TapWhenAt(game, 500f);
			PlayUntilResult(4f);

			Assert.Equal(new[] { false }, Results);
			Assert.Equal("FAIL_STATE", game.CurrentState.StateId);
		}

		/// <summary>
		/// Steps frames until the play state runs.
		/// </summary>
		private static void PlayUntilPlayState(MicroGameContext game)
		{
			for(int frame = 0; frame < 300 && game.CurrentState?.StateId != "PLAY_STATE"; frame++)
			{
				UnityHost.Step(FRAME);
			}
			Assert.Equal("PLAY_STATE", game.CurrentState.StateId);
		}

		/// <summary>
		/// Steps frames until the heroine's right edge has run to the level position, then taps.
		/// </summary>
		private static void TapWhenAt(TapToJumpContext game, float position)
		{
			TapToJumpForeground foreground = game.Controller.Get<TapToJumpForeground>("m_ForegroundLayer");
			int frame = 0;
			do
			{
				UnityHost.Step(FRAME);
			}
			while(++frame < 300 && foreground.CharacterRightPosition < position);
			Tap(Vector2.zero);
		}

		/// <summary>
		/// BatGirlWalkOnRoof's prefab and visuals; its intro's timeline starts the run-in.
		/// </summary>
		private TapToJumpContext BatGirlWalkOnRoof(out AssetVisual visuals)
		{
			GameObject root = new GameObject("BatGirlWalkOnRoof");
			root.SetActive(false);
			TapToJumpContext game = root.AddComponent<TapToJumpContext>();
			BatGirlWalkOnRoofIntroState intro = root.AddComponent<BatGirlWalkOnRoofIntroState>();
			TimelineAsset timeline = ScriptableObject.CreateInstance<TimelineAsset>();
			TimelineEventTrack track = timeline.CreateTrack<TimelineEventTrack>(null, "Events");
			TimelineClip runIn = track.CreateClip<TimelineEventClip>();
			runIn.start = 0.1;
			((TimelineEventClip)runIn.asset).template.Set("m_MethodKey", "BatGirlWalkOnRoofIntroState.StartRunIn");
			PlayableDirector director = Part<PlayableDirector>(root.transform, "IntroTimeline");
			director.playableAsset = timeline;
			director.SetGenericBinding(track, root);
			intro.Set("m_IntroTimeline", director);
			TapToJump<BatGirlWalkOnRoofController, BatGirlWalkOnRoofCharacter, TapToJumpForeground>(game, intro, root.AddComponent<BatGirlWalkOnRoofSuccessState>(), root.AddComponent<BatGirlWalkOnRoofFailState>());

			visuals = Level("BatGirlWalkOnRoofVisuals", "RunCycle", "Jump", "Win");
			Animator(visuals.transform, "EnemyAnimator", "Laugh", "Catch");
			root.SetActive(true);
			return game;
		}

		/// <summary>
		/// LassoSwing's prefab and visuals: the villain rides the wire between the poles.
		/// </summary>
		private TapToJumpContext LassoSwing(out AssetVisual visuals)
		{
			GameObject root = new GameObject("LassoSwing");
			root.SetActive(false);
			TapToJumpContext game = root.AddComponent<TapToJumpContext>();
			LassoSwingEnemy enemy = Part<LassoSwingEnemy>(root.transform, "Enemy");
			LassoSwingSuccessState success = root.AddComponent<LassoSwingSuccessState>();
			TapToJump<LassoSwingController, LassoSwingCharacter, LassoSwingForeground>(game, root.AddComponent<LassoSwingIntroState>(), success, root.AddComponent<LassoSwingFailState>());
			game.Controller.Set("m_Enemy", enemy);
			success.Set("m_CharacterAnimation", game.Controller.Get<TapToJumpCharacter>("m_Character")).Set("m_EnemyAnimation", enemy);

			visuals = Level("LassoSwingVisuals", "Run Cycle", "Crouch", "Jump", "Victory", "Shocked");
			Transform container = visuals.GetAsset<Transform>("Foreground_ScrollingContainer");
			Animator(container, "EnemyAnimator", "Electricity", "Idle", "EnterWire", "Caught");
			Part<AssetData>(container, "Pole");
			AssetData wire = Part<AssetData>(container, "Wire").Set("m_FloatValues", Width(100f));
			wire.gameObject.AddComponent<EdgeCollider2D>();
			Part<EdgeCollider2D>(container, "CutWire");
			Part<Transform>(visuals.transform, "LassoSprite");
			root.SetActive(true);
			return game;
		}

		/// <summary>
		/// The family's part of a prefab: the context's states (the play state and its controller, won when the timer
		/// runs out), the controller with its tap area, character and foreground layer.
		/// </summary>
		private static void TapToJump<TController, TCharacter, TForeground>(TapToJumpContext game, MicroGameIntroState intro, MicroGameSuccessState success, TapToJumpFailState fail)
			where TController : TapToJumpController where TCharacter : TapToJumpCharacter where TForeground : TapToJumpForeground
		{
			Transform root = game.transform;
			TController controller = Part<TController>(root, "Controller");
			Part<Transform>(root, "ScreenLeftEdge").position = new Vector3(-960f, 0f, 0f);
			controller.Set("m_TapInput", Input<TapTouchController>(root, "TapArea")).Set("m_Character", Part<TCharacter>(root, "Character"))
				.Set("m_ForegroundLayer", Part<TForeground>(root, "Foreground").Set("m_LayerName", "Foreground"))
				.Set("m_ScreenLeftEdge", root.Find("ScreenLeftEdge")).Set("m_FailBufferDistance", 100f).Fill();
			game.Set("m_States", new List<State>
			{
				intro.Set("m_MicroGameStateId", "INTRO_STATE").Fill(),
				root.gameObject.AddComponent<TapToJumpPlayState>().Set("m_MicroGameStateId", "PLAY_STATE"),
				success.Set("m_MicroGameStateId", "SUCCESS_STATE").Fill(),
				fail.Set("m_MicroGameStateId", "FAIL_STATE").Fill(),
			}).Set("m_Controller", controller).Set("m_SucceedOnTimerExpire", true).Set("m_HandHintType", HandHintManager.eHandHintType.CONTROL_TAP).Fill();
		}

		/// <summary>
		/// A tap-to-jump game's visuals: the foreground's scrolling container with its starting, pool and ending
		/// rooftops (1000 wide) and a prop, and the heroine (100 wide) with her animator's clips.
		/// </summary>
		private static AssetVisual Level(string name, params string[] characterClips)
		{
			AssetVisual visuals = Visuals(name);
			Transform container = Part<Transform>(visuals.transform, "Foreground_ScrollingContainer");
			foreach(string piece in new[] { "StartingPieceLeftAnchor", "Foreground_LevelPiece_0_LeftAnchor", "EndingPieceLeftAnchor" })
			{
				Part<AssetData>(container, piece).Set("m_FloatValues", Width(1000f));
			}
			Part<AssetData>(container, "Prop_0").Set("m_FloatValues", Width(100f));
			AssetData anchor = Part<AssetData>(container, "CharacterAnchor").Set("m_FloatValues", Width(100f));
			LandanoAnimator character = Animator(anchor.transform, "CharacterAnimator", characterClips);
			character.gameObject.AddComponent<Animator>();
			Part<Transform>(visuals.transform, "FailBubbleAnchor");
			return visuals;
		}

		private static List<AssetData.FloatValue> Width(float width)
		{
			return new List<AssetData.FloatValue> { new AssetData.FloatValue { m_Key = "Width", m_Value = width } };
		}
	}
}
