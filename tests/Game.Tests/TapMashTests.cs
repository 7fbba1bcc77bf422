using System.Collections.Generic;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.Common.TouchInputs;
using Landano.CYLAVEL.MicroGames;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The tap-mash games, RaceSuperman and ShrinkTheBunny: the player taps as many times as the game's tuning asks
	/// for at its difficulty before the play timer runs out.
	/// </summary>
	public class TapMashTests : MicroGameTest
	{
		[Fact]
		public void RaceSupermanIsWonByTappingTheRequiredTimesAndSupergirlReachesTheEnd()
		{
			MicroGameContext game = RaceSuperman(out AssetVisual visuals);
			Play(game, visuals);
			RunFor(0.2f);
			Assert.Equal("PLAY_STATE", game.CurrentState.StateId);
			Assert.True(Hint.transform.Find("Hand").gameObject.activeSelf);

			// Difficulty 0: 15 taps within 10 s.
			for(int i = 0; i < 15; i++)
			{
				Tap(Vector2.zero);
			}
			PlayUntilResult(2f);

			Assert.Equal(new[] { true }, Results);
			Assert.Equal("SUCCESS_STATE", game.CurrentState.StateId);
			Assert.False(Hint.transform.Find("Hand").gameObject.activeSelf);
			// The right anchor is held at the screen's right edge, 960: Supergirl ends half her width inside it.
			Assert.Equal(950f, visuals.GetAsset<Transform>("SupergirlParent").position.x, 1);
		}

		[Fact]
		public void OneTapShortOfTheDifficultysCountLosesWhenTheTimerRunsOut()
		{
			MicroGameContext game = RaceSuperman(out AssetVisual visuals);
			// Difficulty 3: 50 taps within 6 s.
			Play(game, visuals, 3);
			RunFor(0.2f);

			for(int i = 0; i < 49; i++)
			{
				Tap(Vector2.zero);
			}
			RunFor(0.5f);
			Assert.Empty(Results);
			PlayUntilResult(3f);

			Assert.Equal(new[] { false }, Results);
			Assert.Equal("FAIL_STATE", game.CurrentState.StateId);
		}

		[Fact]
		public void ShrinkTheBunnyIsWonByTappingTheBeastDownToAPileOfBunnies()
		{
			MicroGameContext game = ShrinkTheBunny(out AssetVisual visuals);
			Play(game, visuals);
			RunFor(0.2f);

			for(int i = 0; i < 15; i++)
			{
				Tap(Vector2.zero);
			}
			PlayUntilResult(2f);

			Assert.Equal(new[] { true }, Results);
			Assert.Equal(new Vector3(0.5f, 0.5f, 1f), visuals.GetAsset<Transform>("BunnyAnchor").localScale);
			Assert.False(visuals.GetAsset<Transform>("BunnyBeastParent").gameObject.activeSelf);
			Assert.True(visuals.GetAsset<Animator>("LeftCage").gameObject.activeSelf);
		}

		/// <summary>
		/// The ShrinkTheBunny prefab and its visuals: the bunny shrinks to half in the pile's scale.
		/// </summary>
		private MicroGameContext ShrinkTheBunny(out AssetVisual visuals)
		{
			GameObject root = new GameObject("ShrinkTheBunny");
			root.SetActive(false);
			root.AddComponent<MicroGameContext>();
			ShrinkTheBunnyController controller = root.AddComponent<ShrinkTheBunnyController>();
			controller.Set("m_TapInput", Input<TapTouchController>(root.transform, "TapInput")).Fill();
			MicroGameContext game = States(root, controller, root.AddComponent<ShrinkTheBunnyIntroState>(), root.AddComponent<ShrinkTheBunnySuccessState>(),
				root.AddComponent<MicroGameFailState>());

			visuals = Visuals("ShrinkTheBunnyVisuals");
			Part<Transform>(visuals.transform, "Zatanna");
			Animator(visuals.transform, "ConjureUpZatana", "Success", "Idle");
			Animator(visuals.transform, "ConjureUpMagicBall", "Unleash", "Idle");
			AssetData bunny = Part<AssetData>(visuals.transform, "BunnyAnchor").Set("m_Vector3Values", new List<AssetData.Vector3Value>
			{
				new AssetData.Vector3Value { m_Key = "BeastScale", m_Value = new Vector3(0.8f, 0.8f, 1f) },
				new AssetData.Vector3Value { m_Key = "PileScale", m_Value = new Vector3(0.5f, 0.5f, 1f) },
			});
			Animator(Part<Transform>(bunny.transform, "BunnyBeastParent"), "BeastFace", "Face").Set("m_DefaultAnimation", "Face");
			Part<Transform>(bunny.transform, "BunnyPile");
			Part<ParticleSystem>(visuals.transform, "BunnyParticles");
			Part<Transform>(visuals.transform, "BeastParticleAnchor");
			Part<Transform>(visuals.transform, "PileParticleAnchor");
			Part<Camera>(visuals.transform, "CaptureCamera");
			Part<Transform>(visuals.transform, "RenderQuad");
			Part<Animator>(visuals.transform, "LeftCage");
			Part<Animator>(visuals.transform, "RightCage");
			root.SetActive(true);
			return game;
		}

		/// <summary>
		/// The RaceSuperman prefab and its visuals: Supergirl 20 wide between an anchor at -500 and one held at the
		/// screen's right edge.
		/// </summary>
		private MicroGameContext RaceSuperman(out AssetVisual visuals)
		{
			GameObject root = new GameObject("RaceSuperman");
			root.SetActive(false);
			root.AddComponent<MicroGameContext>();
			RaceSupermanController controller = root.AddComponent<RaceSupermanController>();
			controller.Set("m_TapInput", Input<TapTouchController>(root.transform, "TapInput")).Fill();
			controller.Get<Transform>("m_SupergirlLeftAnchor").position = new Vector3(-500f, 0f, 0f);
			RepositionToResizeCam rightEdge = controller.Get<Transform>("m_SupergirlRightAnchor").gameObject.AddComponent<RepositionToResizeCam>()
				.Set("m_ViewportPosition", new Vector2(1f, 0.5f)).Set("m_Axis", RepositionToResizeCam.eAxis.X);
			controller.Set("m_Repositioners", new[] { rightEdge });
			MicroGameContext game = States(root, controller,
				root.AddComponent<RaceSupermanIntroState>().Set("m_Controller", controller),
				root.AddComponent<RaceSupermanSuccessState>().Set("m_Controller", controller),
				root.AddComponent<RaceSupermanFailState>().Set("m_Controller", controller));

			visuals = Visuals("RaceSupermanVisuals");
			Part<AssetData>(visuals.transform, "SupergirlParent").Set("m_FloatValues", new List<AssetData.FloatValue> { new AssetData.FloatValue { m_Key = "Width", m_Value = 20f } });
			Part<AssetData>(visuals.transform, "SupermanParent");
			Part<MeshRenderer>(visuals.transform, "ScrollingCloud").sharedMaterial = new Material((Shader)null);
			Animator(visuals.transform, "Supergirl_Race", "SG_Start", "SG_Race", "SG_Win", "SG_Lose");
			Animator(visuals.transform, "Superman_Race", "SM_Start", "SM_Race", "SM_Win", "SM_Lose");
			root.SetActive(true);
			return game;
		}

		/// <summary>
		/// The context, first on the prefab's root (it wakes first, handing its states their context), with its intro, the family's play state, and its success and fail states;
		/// a tap-mash game is lost when its timer runs out.
		/// </summary>
		private static MicroGameContext States(GameObject root, TapMashController controller, MicroGameIntroState intro, MicroGameSuccessState success, MicroGameFailState fail)
		{
			List<State> states = new List<State>
			{
				intro.Set("m_MicroGameStateId", "INTRO_STATE").Fill(),
				root.AddComponent<TapMashPlayState>().Set("m_MicroGameStateId", "PLAY_STATE").Set("m_Controller", controller).Fill(),
				success.Set("m_MicroGameStateId", "SUCCESS_STATE").Fill(),
				fail.Set("m_MicroGameStateId", "FAIL_STATE").Fill(),
			};
			return root.GetComponent<MicroGameContext>().Set("m_States", states).Set("m_HandHintType", HandHintManager.eHandHintType.FAST);
		}
	}
}
