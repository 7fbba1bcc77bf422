/*
 * Builds the memory micro games in code as prefab roots, with their states, controllers and sprite
 * visuals wired by reflection-style Set calls, then plays them through the base class's run and
 * checks what they report. Each test calls Play, then advances time with RunFor. It reads what the
 * game shows through the Request and Tray helpers and the papers and selections, and answers with
 * taps whose world positions become screen touches. The result and completion callbacks fill
 * Results and Completions, which the assertions compare. Timings in the tests are sums of the
 * intro, learn, reveal and answer times quoted in their comments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.MicroGames;
using Landano.Timeline.Event;
using TelraTia.Extensions;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The memory micro games. Without sequence (BurritoBucket, MakeASundae): the customer's request is learnt, then
	/// its items are picked from the tray, in any order. With sequence (OpenLocker, RockPaperScissors): the sequence
	/// shown is learnt, then repeated on the buttons, in order. The player reads the sprites the game shows.
	/// </summary>
	public class MemoryTests : MicroGamePlayTest
	{
		[Fact]
		public void BurritoBucketIsWonByPickingTheRequestFromTheTray()
		{
			MemoryNoSequenceContext game = BurritoBucket(out AssetVisual visuals);
			Play(game, visuals);
			// The 1 s intro, then TimeToLearn [4, ...].
			RunFor(5.1f);

			// Only active request slots count, so this is the items actually asked for at
			// difficulty 0.
			List<string> request = Request(visuals);
			Assert.Single(request);
			// Each pick is one Tap, which steps three frames (0.15 s), so the result is already in
			// when the next line checks it.
			Pick(visuals, request);

			Assert.Equal(new[] { true }, Results);
			// A correct pick activates the placed sprite named from the same format, here "Taco_"
			// plus the item.
			Assert.True(visuals.GetAsset<Transform>("Taco_" + request[0]).gameObject.activeSelf);
			// The result comes first; the completion callback fires only once the success state
			// has run on, within these 1.6 s.
			RunFor(1.6f);
			Assert.Equal(new[] { true }, Completions);
		}

		[Fact]
		public void MakeASundaeIsWonByPickingTheRequestItsSizeTakenFromTheDifficulty()
		{
			MemoryNoSequenceContext game = MakeASundae(out AssetVisual visuals);
			// Difficulty 2 selects the third entry of each difficulty list quoted below: 2 s to
			// learn, so the tray opens at 3 s.
			Play(game, visuals, 2);
			// The 1 s intro, then TimeToLearn [4, 3, 2, ...].
			RunFor(3.1f);

			// NumberOfItemsToRemember [1, 2, 3, ...] and NumberOfExtraItemsToShow [2, ...]: three asked for, five offered.
			List<string> request = Request(visuals);
			Assert.Equal(3, request.Count);
			// GetComponentsInChildren(false) skips inactive objects, so of the six tray buttons
			// only the 3 + 2 = 5 offered are counted.
			Assert.Equal(5, visuals.GetComponentsInChildren<UIButton>(false).Length);
			Pick(visuals, request);

			Assert.Equal(new[] { true }, Results);
		}

		[Fact]
		public void AnItemNotAskedForLoses()
		{
			MemoryNoSequenceContext game = BurritoBucket(out AssetVisual visuals);
			Play(game, visuals);
			RunFor(5.1f);

			// Takes the first tray sprite outside the request; Except also drops duplicates, so
			// the picked item is surely not asked for.
			Pick(visuals, Tray(visuals).Select(slot => slot.CurrentSprite).Except(Request(visuals)).Take(1));

			Assert.Equal(new[] { false }, Results);
			// A wrong pick also moves the game into the state whose id was set to FAIL_STATE.
			Assert.Equal("FAIL_STATE", game.CurrentState.StateId);
		}

		[Fact]
		public void PartOfTheRequestPickedWinsNothingTheTrayOpensOnceLearntAndTheTimeToPickRunsOut()
		{
			MemoryNoSequenceContext game = MakeASundae(out AssetVisual visuals);
			Play(game, visuals, 1);
			// The request is read right after Play, before any frame, and is already shown.
			List<string> request = Request(visuals);

			// Picked while it is still learnt, it is not taken.
			RunFor(3.5f);
			Pick(visuals, request.Take(1));
			// At 3.5 s the 4 s of intro and learning are not over, so the tap places nothing.
			Assert.False(visuals.GetAsset<Transform>("Sundae_" + request[0]).gameObject.activeSelf);

			// TimeToLearn [4, 3, ...] after the 1 s intro, then half of two.
			RunFor(0.6f);
			// About 4.25 s have passed (3.5 + a 0.15 s tap + 0.6), so the tray is open and this
			// pick is taken.
			Pick(visuals, request.Take(1));
			Assert.True(visuals.GetAsset<Transform>("Sundae_" + request[0]).gameObject.activeSelf);
			// TimeToEnter [5, 4, ...]
			RunFor(3.5f);
			// The 4 s to pick start at 4.0 s and end at 8.0; after this pick (about 4.4 s) plus
			// 3.5 s it is 7.9, so no result yet, and 0.5 s more passes the end.
			Assert.Empty(Results);
			RunFor(0.5f);
			Assert.Equal(new[] { false }, Results);
		}

		[Fact]
		public void OpenLockerIsWonByRepeatingTheCodeOnThePadOnceItIsRevealed()
		{
			MemorySequenceContext game = OpenLocker(out AssetVisual visuals);
			Play(game, visuals);
			// The code is the digits after "Paper_" on the active paper sprites, in slot order.
			List<int> code = visuals.GetAssetList<LandanoSprite>("Paper_{0}").Where(paper => paper.gameObject.activeSelf)
				.Select(paper => int.Parse(paper.CurrentSprite.Substring("Paper_".Length))).ToList();
			// NumberOfItemsToRemember [2, ...]
			Assert.Equal(2, code.Count);

			// TimeToLearn [3, ...], then the pad's reveal timeline (0.5 s): until it is revealed, the pad takes no key.
			RunFor(3.1f);
			// code[0] % 4 + 1 maps 1→2, 2→3, 3→4 and 4→1, so this key is never the code's first.
			Tap(visuals.GetAsset<Transform>("PadButton_" + (code[0] % 4 + 1)).position);
			// At about 3.1 s the 0.5 s reveal after the 3 s of learning is still running, so the
			// key is ignored rather than failing.
			Assert.Empty(Results);
			// About 3.75 s now (3.1 + a 0.15 s tap + 0.5), past the reveal's end at 3.5.
			RunFor(0.5f);
			foreach (int key in code)
			{
				Tap(visuals.GetAsset<Transform>("PadButton_" + key).position);
			}

			Assert.Equal(new[] { true }, Results);
		}

		[Fact]
		public void AKeyOutOfTheSequenceLoses()
		{
			MemorySequenceContext game = OpenLocker(out AssetVisual visuals);
			Play(game, visuals);
			int first = int.Parse(visuals.GetAsset<LandanoSprite>("Paper_1").CurrentSprite.Substring("Paper_".Length));
			// 3.6 s is past learning and the reveal, so the pad takes keys.
			RunFor(3.6f);

			Tap(visuals.GetAsset<Transform>("PadButton_" + (first % 4 + 1)).position);

			Assert.Equal(new[] { false }, Results);
		}

		[Fact]
		public void RockPaperScissorsIsWonByTheChoiceThatBeatsTheOpponents()
		{
			MemorySequenceContext game = RockPaperScissors(out AssetVisual visuals, out List<UIButton> buttons);
			Play(game, visuals);
			// 1.2 s is past the 1 s intro, when the opponent's selection is shown.
			RunFor(1.2f);

			string opponent = visuals.GetAsset<LandanoSprite>("StarSaphire_Selection").CurrentSprite;
			// Buttons follow RpsChoices, so index + 1 mod 3 is the winner: Rock→Paper,
			// Paper→Scissors, Scissors (2)→Rock (0).
			Tap(buttons[(Array.IndexOf(RpsChoices, opponent) + 1) % 3].transform.position);

			Assert.Equal(new[] { true }, Results);
		}

		[Fact]
		public void RockPaperScissorsLeftUnansweredLosesWithTheNoResponseTimeline()
		{
			MemorySequenceContext game = RockPaperScissors(out AssetVisual visuals, out List<UIButton> buttons);
			// The director is looked up before Play so its time can be read after the game fails.
			PlayableDirector noResponse = game.GetComponentsInChildren<PlayableDirector>(true).First(director => director.name == "m_FailTimeline_NoResponse");
			Play(game, visuals);

			// The 1 s intro, then TimeToEnter [3, ...].
			RunFor(4.4f);

			Assert.Equal(new[] { false }, Results);
			Assert.True(((RockPaperScissorsContext)game).m_HasRunOutOfTime);
			// A time above zero shows the no-response timeline was played, not just selected.
			Assert.True(noResponse.time > 0d);
		}

		#region The prefabs' part
		/// <summary>
		/// This order sets both the button order and the beats-by-next rule used in the
		/// rock-paper-scissors test.
		/// </summary>
		private static readonly string[] RpsChoices = { "Rock", "Paper", "Scissors" };

		private static MemoryNoSequenceContext BurritoBucket(out AssetVisual visuals)
		{
			return NoSequenceGame("BurritoBucket", typeof(BatGirlMemoryController), typeof(BatGirlMemoryGamePlayingState), typeof(BatGirlMemoryRequestLayout), typeof(BatGirlMemoryTrayLayout),
				typeof(BatGirlMemoryGameSuccessState), typeof(BatGirlMemoryGameFailState), MemoryNoSequenceHelper.BurritoBucketType, "Taco_{0}", out visuals);
		}

		private static MemoryNoSequenceContext MakeASundae(out AssetVisual visuals)
		{
			return NoSequenceGame("MakeASundae", typeof(MakeASundaeController), typeof(MakeASundaeGamePlayingState), typeof(MakeASundaeRequestLayout), typeof(MakeASundaeTrayLayout),
				typeof(MakeASundaeGameSuccessState), typeof(MakeASundaeGameFailState), MemoryNoSequenceHelper.MakeASundaeType, "Sundae_{0}", out visuals);
		}

		/// <summary>
		/// A memory game without sequence: its context, intro, playing, success and fail states, controller, request
		/// and tray; its visuals with the customer, four request slots, six tray slots and a placed sprite an item.
		/// </summary>
		private static MemoryNoSequenceContext NoSequenceGame(string id, Type controllerType, Type playingType, Type requestType, Type trayType, Type successType,
			Type failType, Type itemsType, string placedFormat, out AssetVisual visuals)
		{
			GameObject root = Prefab(id);
			List<State> states = new List<State> { State(root, typeof(MicroGameIntroState), "INTRO_STATE") };
			MicroGameState playing = State(root, playingType, "PLAY_STATE");
			states.Add(playing);
			states.Add(State(root, successType, "SUCCESS_STATE"));
			states.Add(State(root, failType, "FAIL_STATE"));
			// The controller references the request, tray and playing state, and the playing state
			// references the controller back, so both links are set.
			Component controller = Part(root, "Controller", controllerType).Set("m_RequestLayout", Part(root, "Request", requestType))
				.Set("m_TrayLayout", Part(root, "Tray", trayType)).Set("m_PlayState", playing);
			playing.Set("m_Controller", controller);
			// States go in with the intro first, the order they were listed in.
			MemoryNoSequenceContext game = root.AddComponent<MemoryNoSequenceContext>().Set("m_States", states).Set("m_Controller", controller);

			visuals = Visuals(id);
			// One name list serves the request slots, the tray atlas and the placed sprites, so a
			// sprite name read from a slot matches a placed sprite's name.
			string[] items = Enum.GetNames(itemsType).Select(name => name.EnumToAssetName()).ToArray();
			foreach (string part in new[] { "Background", "Tray", "BurritoGirl", "SpeeechBubbleScalingAnchor" })
			{
				Part<Transform>(visuals.gameObject, part);
			}
			Part<LandanoSprite>(Part<Transform>(visuals.gameObject, "NPC_Body").gameObject, "NPC_Face");
			// Four request slots, each of which can show any item.
			for (int i = 0; i < 4; i++)
			{
				Sprite(visuals.gameObject, "RequestItem_" + i, items);
				Part<Transform>(visuals.gameObject, "RequestSuccess_" + i);
			}
			// Tray buttons sit at x = -500, -300 … 500 and y = -300, 200 apart, so their 100-wide
			// colliders never overlap; slot 0 is tapped at screen (460, 240).
			for (int i = 0; i < 6; i++)
			{
				Button(visuals.gameObject, "TrayItem_" + i, new Vector2(-500f + 200f * i, -300f)).gameObject.AddComponent<LandanoSprite>().Set("m_AtlasData", Atlas(items));
			}
			// One placed sprite for every item, named by the format, for example "Sundae_" plus
			// the item.
			foreach (string item in items)
			{
				Part<LandanoSprite>(visuals.gameObject, string.Format(placedFormat, item));
			}
			return game;
		}

		/// <summary>
		/// OpenLocker: its context, playing state with the pad's reveal timeline, success and fail states, controller
		/// and combination layout; its visuals with the code's papers and the four pad buttons.
		/// </summary>
		private static MemorySequenceContext OpenLocker(out AssetVisual visuals)
		{
			GameObject root = Prefab("OpenLocker");
			// OpenLocker's state list has no intro: it begins at its playing state.
			OpenLockerGamePlayingState playing = (OpenLockerGamePlayingState)State(root, typeof(OpenLockerGamePlayingState), "PLAY_STATE");
			PlayableDirector reveal = Part<PlayableDirector>(root, "Reveal");
			// The reveal timeline lasts 0.5 s and at its end calls OnRevealAnimDone on the root,
			// which is what lets the pad take keys.
			playing.Set("m_PlayableDirector", reveal).Set("m_PlayableAsset", Timeline(0.5f, reveal, root, "OpenLockerGamePlayingState.OnRevealAnimDone"));
			List<State> states = new List<State> { playing, State(root, typeof(OpenLockerGameSuccessState), "SUCCESS_STATE").Fill(), State(root, typeof(OpenLockerGameFailState), "FAIL_STATE").Fill() };
			OpenLockerController controller = Part<OpenLockerController>(root, "Controller").Set("m_PlayState", playing).Fill();
			playing.Set("m_Controller", controller);
			MemorySequenceContext game = root.AddComponent<OpenLockerContext>().Set("m_States", states).Set("m_Controller", controller);

			visuals = Visuals("OpenLocker");
			Part<Transform>(visuals.gameObject, "SpeechBubble");
			Part<LandanoSprite>(visuals.gameObject, "Face");
			Part<BoxCollider2D>(visuals.gameObject, "Limits").size = new Vector2(800f, 200f);
			// The papers' atlas holds "Paper_1" to "Paper_4", one sprite per pad key, which is how
			// the tests parse the code.
			string[] papers = Enumerable.Range(1, 4).Select(key => "Paper_" + key).ToArray();
			// Eight paper slots, of which the tests read only the active ones as the code.
			for (int i = 1; i <= 8; i++)
			{
				Sprite(visuals.gameObject, "Paper_" + i, papers).gameObject.AddComponent<MeshRenderer>();
			}
			// Pad key k is at x = -300 + 200k: -100, 100, 300, 500.
			for (int key = 1; key <= 4; key++)
			{
				Button(visuals.gameObject, "PadButton_" + key, new Vector2(-300f + 200f * key, -300f));
			}
			return game;
		}

		/// <summary>
		/// RockPaperScissors: its context, 1 s intro, play, success and fail states (with the timeline of no
		/// response), its controller with the three buttons (rock, paper, scissors); its visuals with both selections,
		/// the opponent, the flash and the generic background.
		/// </summary>
		private static MemorySequenceContext RockPaperScissors(out AssetVisual visuals, out List<UIButton> buttons)
		{
			GameObject root = Prefab("RockPaperScissors");
			MicroGameState intro = State(root, typeof(RockPaperScissorsIntroState), "INTRO_STATE").Fill();
			TimelineAsset introTimeline = Timeline(1f, null, null, null);
			// The intro timeline is set both on the state and on its director.
			intro.Set("m_PlayableAsset", introTimeline).GetComponentInChildren<PlayableDirector>(true).playableAsset = introTimeline;
			MicroGameState playing = State(root, typeof(RockPaperScissorsPlayState), "PLAY_STATE");
			MicroGameState fail = State(root, typeof(RockPaperScissorsFailState), "FAIL_STATE").Fill();
			// The director is found by name among the fail state's children.
			PlayableDirector noResponse = fail.GetComponentsInChildren<PlayableDirector>(true).First(director => director.name == "m_FailTimeline_NoResponse");
			// The no-response timeline is 0.5 s long and calls nothing at its end.
			noResponse.playableAsset = Timeline(0.5f, null, null, null);
			List<State> states = new List<State> { intro, playing, State(root, typeof(RockPaperScissorsSuccessState), "SUCCESS_STATE"), fail };
			// Buttons at x = -200, 0, 200, in RpsChoices order.
			buttons = Enumerable.Range(0, 3).Select(i => Button(root, RpsChoices[i], new Vector2(-200f + 200f * i, -300f))).ToList();
			RockPaperScissorsController controller = Part<RockPaperScissorsController>(root, "Controller").Set("m_Buttons", buttons).Set("m_PlayState", playing).Fill();
			playing.Set("m_Controller", controller);
			MemorySequenceContext game = root.AddComponent<RockPaperScissorsContext>().Set("m_States", states).Set("m_Controller", controller);

			visuals = Visuals("RockPaperScissors");
			foreach (string sprite in new[] { "StarSaphire_Selection", "GreenLantern_Selection", "StarSaphire", "ColouredFlash", "GenericBackground" })
			{
				Sprite(visuals.gameObject, sprite, RpsChoices);
			}
			return game;
		}

		private static MicroGameState State(GameObject root, Type type, string id)
		{
			// The id set here is what CurrentState.StateId reports, for example FAIL_STATE.
			return ((MicroGameState)root.AddComponent(type)).Set("m_MicroGameStateId", id);
		}

		private static Component Part(GameObject parent, string name, Type type)
		{
			return Part<Transform>(parent, name).gameObject.AddComponent(type);
		}

		private static LandanoSprite Sprite(GameObject parent, string name, string[] sprites)
		{
			return Part<LandanoSprite>(parent, name).Set("m_AtlasData", Atlas(sprites));
		}

		private static LandanoSpriteAtlasData Atlas(string[] sprites)
		{
			LandanoSpriteAtlasData atlas = ScriptableObject.CreateInstance<LandanoSpriteAtlasData>();
			atlas.SpriteDataList.AddRange(sprites.Select(sprite => new LandanoSpriteAtlasData.SpriteData { name = sprite }));
			return atlas;
		}

		/// <summary>
		/// A timeline of the given length, whose end calls the method ("Component.Method") of the object bound on the
		/// director; with no method, it calls nothing.
		/// </summary>
		private static TimelineAsset Timeline(float seconds, PlayableDirector director, GameObject target, string method)
		{
			TimelineAsset timeline = ScriptableObject.CreateInstance<TimelineAsset>();
			TimelineEventTrack track = timeline.CreateTrack<TimelineEventTrack>(null, "Events");
			TimelineClip clip = track.CreateClip<TimelineEventClip>();
			// The clip ends exactly at the given length: for 0.5 s it starts at 0.45 and lasts
			// 0.05.
			clip.start = seconds - 0.05;
			clip.duration = 0.05;
			// With no method, the director and target are not used, so callers pass null for both.
			if (method != null)
			{
				((TimelineEventClip)clip.asset).template.Set("m_MethodKey", method);
				director.SetGenericBinding(track, target);
			}
			return timeline;
		}
		#endregion

		/// <summary>
		/// The items the request shows.
		/// </summary>
		private static List<string> Request(AssetVisual visuals)
		{
			// Inactive slots are unused, so the list's count is the size of the request.
			return visuals.GetAssetList<LandanoSprite>("RequestItem_{0}").Where(slot => slot.gameObject.activeSelf).Select(slot => slot.CurrentSprite).ToList();
		}

		private static List<LandanoSprite> Tray(AssetVisual visuals)
		{
			return visuals.GetAssetList<LandanoSprite>("TrayItem_{0}").Where(slot => slot.gameObject.activeSelf).ToList();
		}

		/// <summary>
		/// The player taps the tray's slots showing the items.
		/// </summary>
		private static void Pick(AssetVisual visuals, IEnumerable<string> items)
		{
			foreach (string item in items)
			{
				// The tray is read again before each tap; First throws if no open slot shows the
				// item.
				Tap(Tray(visuals).First(slot => slot.CurrentSprite == item).transform.position);
			}
		}
	}
}
