/*
 * Drives three arrow-swipe micro games through their states. Each game's prefab and visuals are
 * built in code, then the test swipes or waits in game time and reads the results the base test
 * records. StackGame and StepsUp assemble the object graph, with State giving every state its id
 * and Context linking the play state and the context to the controller. The controller's
 * serialized fields are wired by name before it is filled. SwipeEachArrow and Direction read the
 * level's current arrow and swipe the direction it shows, so swiping the negated vector is a wrong
 * swipe.
 */
using System.Collections.Generic;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.Common.TouchInputs;
using Landano.CYLAVEL.GameEvents;
using Landano.CYLAVEL.MicroGames;
using TelraTia.LandanoAnimations;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The arrow-swipe micro games (CheetahAttack, GuitarStrumming, StepsUp): each arrow of the level is swiped in its
	/// direction, in turn, before the time of the game's tuning at the difficulty runs out.
	/// </summary>
	public class ArrowSwipeTests : MicroGamePlayTest
	{
		[Fact]
		public void CheetahAttackIsWonBySwipingEachArrowInTurn()
		{
			ArrowMechanicContext game = StackGame<CheetahAttackGameController, CheetahAttackLevelController>("CheetahAttack", out AssetVisual visuals, "CheetahAttack_WonderWoman", "CheetahAttack_Cheetah");
			Play(game, visuals);

			SwipeEachArrow(game);

			Assert.Equal(new[] { true }, Results);
			// The win is already in Results, while Completions is checked only after a further 1.5
			// s of play, once the success state has had time to run.
			RunFor(1.5f);
			Assert.Equal(new[] { true }, Completions);
		}

		[Fact]
		public void GuitarStrummingIsWonBySwipingItsArrowsTheirNumberTakenFromTheDifficulty()
		{
			ArrowMechanicContext game = StackGame<GuitarStrummingGameController, GuitarStrummingLevelController>("GuitarStrumming", out AssetVisual visuals, "StrummingGuitar_Kara@2x", "StrummingGuitar_FX@2x");
			// Difficulty 2 picks entry 2 of NumberOfArrows, four arrows, as the comment below
			// counts them.
			Play(game, visuals, 2);

			// NumberOfArrows [2, 3, 4, ...]: the first is shown, three wait in the stack.
			ArrowMechanicLevel level = game.GetComponentInChildren<ArrowMechanicLevel>();
			Assert.Equal(3, level.SwipeDirections.Count);
			// This game stacks vertical arrows only, so each one is TOP or BOTTOM.
			Assert.All(level.SwipeDirections, direction => Assert.True(direction == SwipeTouchController.eSwipeDirection.TOP || direction == SwipeTouchController.eSwipeDirection.BOTTOM));
			SwipeEachArrow(game);

			Assert.Equal(new[] { true }, Results);
		}

		[Fact]
		public void StepsUpIsWonBySwipingTowardsEachLadderUntilTheLastIsClimbed()
		{
			ArrowMechanicContext game = StepsUp(out AssetVisual visuals);
			Transform character = visuals.GetAsset<Transform>("Character");
			Play(game, visuals);
			// The context's states open with the intro, so the test waits 0.5 s before the first
			// swipe.
			RunFor(0.5f);

			SwipeEachArrow(game);
			RunFor(1f);

			Assert.Equal(new[] { true }, Results);
			// Ladder 1 ends at anchor (0, 400), so only a full climb leaves the character there;
			// stopping after the first ladder would leave it at (100, 200).
			Assert.Equal(new Vector2(0f, 400f), (Vector2)character.position);
			// The second ladder climbs left, from (100, 200) to (0, 400), which is why the left
			// diffusing anchor is the one shown.
			Assert.True(visuals.GetAsset<Transform>("2_Level-0_DiffusingAnchorLeft").gameObject.activeSelf);
		}

		[Fact]
		public void StepsUpRunOutOfTimeBlowsTheBombUp()
		{
			ArrowMechanicContext game = StepsUp(out AssetVisual visuals);
			// Passing true lets the lookup find the shake controller while its object is inactive.
			Transform shaken = game.GetComponentInChildren<CameraShakeController>(true).transform;
			Play(game, visuals);

			// The intro's pan, then Time [5, ...].
			RunFor(5.2f);

			Assert.Equal(new[] { false }, Results);
			Assert.True(visuals.GetAsset<LandanoSprite>("Explosion").gameObject.activeSelf);
			// A nonzero local offset shows that the shake ran when the bomb went off.
			Assert.NotEqual(Vector3.zero, shaken.localPosition);
		}

		[Fact]
		public void AWrongSwipeLosesAtOnce()
		{
			ArrowMechanicContext game = StackGame<CheetahAttackGameController, CheetahAttackLevelController>("CheetahAttack", out AssetVisual visuals, "CheetahAttack_WonderWoman", "CheetahAttack_Cheetah");
			Play(game, visuals);
			RunFor(0.1f);

			// The listener is added after play has started, so only sounds from the wrong swipe
			// onward are counted.
			List<string> sounds = new List<string>();
			GameEventDispatcher.AddEventHandler<SFXAudioEvent>(sound => sounds.Add(sound.Key));
			// Negating the vector the current arrow shows gives the opposite swipe.
			Swipe(-Direction(game.GetComponentInChildren<ArrowMechanicLevel>()));
			RunFor(0.1f);

			Assert.Equal(new[] { false }, Results);
			Assert.Equal("FAIL_STATE", game.CurrentState.StateId);
			// The fail plays once: the end of play does not fail the arrow still shown again.
			Assert.Single(sounds, "CYLAVEL_WwChta_Hit");
		}

		[Fact]
		public void AnArrowLeftWhenTheTimeRunsOutLoses()
		{
			ArrowMechanicContext game = StackGame<GuitarStrummingGameController, GuitarStrummingLevelController>("GuitarStrumming", out AssetVisual visuals, "StrummingGuitar_Kara@2x", "StrummingGuitar_FX@2x");
			// No difficulty is passed, so NumberOfArrows[0] applies, two arrows; the one swipe
			// below leaves one arrow on screen.
			Play(game, visuals);
			RunFor(0.1f);
			Swipe(Direction(game.GetComponentInChildren<ArrowMechanicLevel>()));

			// Time [5, ...]
			RunFor(4.7f);
			// 0.1 + 4.7 = 4.8 s of play is still inside the 5 s limit, so nothing is reported yet.
			Assert.Empty(Results);
			// 0.3 s more brings play to 5.1 s, past the limit, with one arrow still shown.
			RunFor(0.3f);
			Assert.Equal(new[] { false }, Results);
		}

		#region The prefabs' part
		/// <summary>
		/// A stack arrow game: its context with a play, success and fail state, its controller and level, and its
		/// visuals with the arrow the stack is cloned from, the generic background and the characters' animators.
		/// </summary>
		private static ArrowMechanicContext StackGame<TController, TLevel>(string id, out AssetVisual visuals, params string[] animators)
			where TController : BaseArrowStackGameController where TLevel : ArrowMechanicLevel
		{
			// The three states are made first because the controller holds each of them in a
			// field.
			GameObject root = Prefab(id);
			ArrowMechanicPlayState play = State<ArrowMechanicPlayState>(root, "PLAY_STATE");
			MicroGameSuccessState success = State<MicroGameSuccessState>(root, "SUCCESS_STATE");
			MicroGameFailState fail = State<MicroGameFailState>(root, "FAIL_STATE");
			TController controller = Part<TController>(root, "Controller").Set("m_LevelController", Part<TLevel>(root, "Level"))
				.Set("m_PlayState", play).Set("m_SuccessState", success).Set("m_FailState", fail).Fill();

			visuals = Visuals(id);
			// The arrow visual nests its sprite, which in turn holds a Glow child.
			GameObject arrow = Part<Transform>(visuals.gameObject, "CurrentArrowVisual").gameObject;
			Part<Transform>(Part<LandanoSprite>(arrow, "CurrentArrowLandanoSprite").gameObject, "Glow");
			Part<LandanoSprite>(visuals.gameObject, "GenericBackground");
			foreach (string animator in animators)
			{
				// Each name passed in gets an Animation object with a LandanoAnimator added beside
				// it.
				Part<Animation>(visuals.gameObject, animator).gameObject.AddComponent<LandanoAnimator>();
			}
			return Context(root, controller, play, success, fail);
		}

		/// <summary>
		/// StepsUp: its context with an intro, play, success and fail state, its controller, level, camera,
		/// background and explosion, and its visuals: the character, and the level of two arrows, two ladders, the first
		/// climbing right and the second left, with its bomb.
		/// </summary>
		private static ArrowMechanicContext StepsUp(out AssetVisual visuals)
		{
			GameObject root = Prefab("StepsUp");
			StepsUpCameraController camera = Part<StepsUpCameraController>(root, "Camera");
			StepsUpIntroState intro = State<StepsUpIntroState>(root, "INTRO_STATE").Set("m_CameraController", camera);
			ArrowMechanicPlayState play = State<ArrowMechanicPlayState>(root, "PLAY_STATE");
			StepsUpSuccessState success = State<StepsUpSuccessState>(root, "SUCCESS_STATE");
			StepsUpGameController controller = Part<StepsUpGameController>(root, "Controller").Set("m_LevelController", Part<StepsUpLevelController>(root, "Level"))
				.Set("m_CameraController", camera).Set("m_PlayState", play).Set("m_ExplosionSequencers", new[] { Part<LandanoSpriteSequencer>(root, "Explosion") }).Fill();
			// The success state was made before the controller existed, so its link is set here;
			// the fail state is made afterwards and linked inline.
			success.Set("m_GameController", controller);
			StepsUpFailState fail = State<StepsUpFailState>(root, "FAIL_STATE").Set("m_GameController", controller).Fill();

			visuals = Visuals("StepsUp");
			Part<LandanoSprite>(Part<Transform>(visuals.gameObject, "Character").gameObject, "CharacterVisual");
			Part<Transform>(visuals.gameObject, "BottomLimit");
			Part<Transform>(visuals.gameObject, "Parralax");
			GameObject level = Part<Transform>(visuals.gameObject, "2_Level-0").gameObject;
			level.SetActive(false);
			// Three anchors make two ladders, with ladder i running from anchors[i] to anchors[i +
			// 1]. Ladder 0 climbs right to (100, 200) and ladder 1 climbs left to (0, 400).
			Vector2[] anchors = { new Vector2(0f, 0f), new Vector2(100f, 200f), new Vector2(0f, 400f) };
			for (int i = 0; i < 2; i++)
			{
				GameObject ladder = Part<Transform>(level, "Ladder (" + i + ")").gameObject;
				Part<Transform>(ladder, "Start").position = anchors[i];
				Part<Transform>(ladder, "End").position = anchors[i + 1];
			}
			Part<Transform>(Part<Transform>(visuals.gameObject, "2_Level-0_ArmedVisuals").gameObject, "Glow");
			Part<LandanoSprite>(Part<Transform>(visuals.gameObject, "2_Level-0_DiffusingAnchorLeft").gameObject, "Batgirl");
			Part<LandanoSprite>(Part<Transform>(visuals.gameObject, "2_Level-0_DiffusingAnchorRight").gameObject, "Batgirl");
			Part<Transform>(visuals.gameObject, "Explosions");
			Part<ParticleSystem>(visuals.gameObject, "Boucane");
			Part<LandanoSprite>(visuals.gameObject, "Explosion");

			ArrowMechanicContext game = Context(root, controller, intro, play, success, fail);
			// The controller and the context refer to each other, so the controller's context can
			// only be set once the context exists.
			controller.Set("m_GameContext", game);
			return game;
		}

		private static T State<T>(GameObject root, string id) where T : MicroGameState
		{
			// The id set here is what CurrentState.StateId reports, as the FAIL_STATE check relies
			// on.
			return root.AddComponent<T>().Set("m_MicroGameStateId", id);
		}

		private static ArrowMechanicContext Context(GameObject root, BaseArrowGameController controller, params MicroGameState[] states)
		{
			foreach (MicroGameState state in states)
			{
				// Only a play state takes the controller; the other states go into m_States
				// unchanged, in the order passed.
				if (state is ArrowMechanicPlayState)
				{
					state.Set("m_ArrowGameController", controller);
				}
			}
			return root.AddComponent<ArrowMechanicContext>().Set("m_States", new List<State>(states)).Set("m_ArrowGameController", controller);
		}
		#endregion

		/// <summary>
		/// The player swipes each arrow shown, as it comes.
		/// </summary>
		private static void SwipeEachArrow(ArrowMechanicContext game)
		{
			ArrowMechanicLevel level = game.GetComponentInChildren<ArrowMechanicLevel>();
			RunFor(0.1f);
			// The loop stops as soon as no arrow is current, and the cap of 10 bounds it if an
			// arrow never clears.
			for (int arrows = 0; level.CurrentArrow != null && arrows < 10; arrows++)
			{
				Swipe(Direction(level));
				RunFor(0.5f);
			}
		}

		/// <summary>
		/// The direction the current arrow shows.
		/// </summary>
		private static Vector2 Direction(ArrowMechanicLevel level)
		{
			// CurrentArrow.Value throws when no arrow is shown, so callers check it or wait first.
			// The map turns the arrow into the direction its hint shows, and the first angle
			// listed for that direction becomes the swipe vector.
			SwipeTouchController.eSwipeDirection shown = level.HandHintDirectionMap[level.CurrentArrow.Value];
			return DCUtilities.DegreeToVector2(SwipeTouchController.SWIPE_DIRECTION_TO_DEGREES[shown][0]);
		}
	}
}
