/*
 * Builds the main menu's objects in code for the tests. Components are added under a root that is
 * kept inactive, and their private fields are set by name with Set, so no Awake runs until the
 * caller activates Root. One room is built per character, 1000 apart in the scroller's container.
 * Each room adds an entry of CharacterPlacement's private anchor struct and a sticker to the
 * shared lists, which are handed to the placement and the sticker manager once all rooms exist.
 * The structs and typed arrays are made by reflection in ToStruct and ToStructArray. Timelines
 * come from Director, whose event track calls methods by key at set times.
 */
using System.Collections.Generic;
using System.Linq;
using Landano.CYLAVEL;
using Landano.CYLAVEL.AnouncementSystem;
using Landano.CYLAVEL.ComicBookSystem;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameScene;
using Landano.CYLAVEL.MainMenu;
using Landano.CYLAVEL.MicroGames;
using Landano.Timeline.Event;
using TelraTia.LandanoAnimations;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Game.Tests
{
	/// <summary>
	/// The main menu scene's part in the tests: the objects the scene holds, with the names and references its code
	/// looks up. Three rooms stand 1000 apart in the scroller: Bat Girl's (free) at 0, Wonder Woman's (free) at 1000 and
	/// Bumblebee's (sold) at 2000; each crate's open button is 200 wide at its room's centre, the character's button at
	/// (0, 200) of its room, the costume panel's three outfits 100 wide at (-150, 400), (0, 400) and (150, 400), the
	/// safe zone the stickers stand on 200 high under the rooms, centred at y -300, each room's sticker (100 wide) at its
	/// middle under the room; the play button 200 wide at
	/// (0, -400) of the GUI camera, and the HUD's star counter, which the stars fly from to a crate, at (-800, 450). The
	/// collection screen is centred at (0, 2000): its close button at (-800, 2400), the comic's open button at its centre,
	/// the upsell's store button at (0, 1700) and its close button at (700, 2400). The
	/// timelines call their signal methods through the Timeline event track: a crate's drop lands at 0.5 s and ends at
	/// 1 s, its opening at 0.5 s, a reveal reaches the top anchor at 0.5 s and ends at 1 s, the announcement outro at
	/// 0.5 s, the comic's intro starts its shake at 0.5 s, and its after-tap timeline sends the panels back at 0.5 s.
	/// </summary>
	public class MainMenuScene
	{
		/// <summary>
		/// This order places the rooms at x 0, 1000 and 2000 and fills Rooms in the same order. The
		/// collection panels are built from this array reversed.
		/// </summary>
		public static readonly eCharacterName[] Characters = { eCharacterName.BAT_GIRL, eCharacterName.WONDER_WOMAN, eCharacterName.BUMBLEBEE };

		public GameObject Root;
		public MainMenuView View;
		public MainMenuContext Context;
		public MainMenuScroller Scroller;
		public MainMenuTVController TV;
		public UIButton PlayButton;
		public UIButton CollectionButton;
		public CollectionMenuMover CollectionMover;
		public CollectionScroller CollectionScroller;
		public ComicBookRevealController ComicReveal;
		public CharacterUnlockingController Unlocking;
		public CharacterPlacement Placement;
		public AnouncementSequencePlayer Anouncer;
		public CharacterBuyButtonVisualManager BuyButtons;
		public DCStickerOnStageManager Stickers;
		public StarCounter StarCounter;
		public readonly List<CharacterRoomController> Rooms = new List<CharacterRoomController>();
		/// <summary>
		/// Filled in reverse character order, so Panels[0] is Bumblebee's panel at y 0 and Bat
		/// Girl's is last at y -1200.
		/// </summary>
		public readonly List<CollectionCharacterPanel> Panels = new List<CollectionCharacterPanel>();
		/// <summary>
		/// Filled inside the Select lambda at the buy visuals, so it is complete only after that
		/// ToList has run.
		/// </summary>
		public readonly Dictionary<eCharacterName, GameObject> BuyBadges = new Dictionary<eCharacterName, GameObject>();
		/// <summary>
		/// Keyed by state id, which is also the name of each state's object under the context.
		/// </summary>
		public readonly Dictionary<string, MainMenuState> States = new Dictionary<string, MainMenuState>();

		/// <summary>
		/// Builds the scene under an inactive root, wires it, and wakes it.
		/// </summary>
		public MainMenuScene(FullScreenTransition transitionPrefab, MicroGameSelector selectorPrefab)
		{
			Root = new GameObject("MainMenu");
			// Deactivated before anything is added, so every component waits to wake until all the
			// Set calls below and Inspector.Wire have filled its fields.
			Root.SetActive(false);
			View = Root.AddComponent<MainMenuView>();

			// The context comes first because AddState parents each state under Context.transform.
			Context = Add<MainMenuContext>("MainMenuContext", Root.transform);
			AddState<MainMenuChartboostsState>("MAINMENU_CHARTBOOSTS_STATE");
			AddState<MainMenuRateThisAppState>("MAINMENU_RATE_THIS_APP_STATE");
			AddState<MainMenuAdvertisementsState>("MAINMENU_ADVERTISEMENTS_STATE");
			AddState<MainMenuOnboardingState>("MAINMENU_ONBOARDING_STATE");
			AddState<MainMenuCrateDropState>("MAINMENU_CRATE_DROP_STATE");
			AddState<MainMenuCrateState>("MAINMENU_CRATE_STATE");
			AddState<MainMenuInteractiveState>("MAINMENU_INTERACTIVE_STATE");
			AddState<MainMenuLeavingState>("MAINMENU_LEAVING_STATE");
			AddState<MainMenuBatgirlAnouncementState>("MAINMENU_BATGIRLANOUNCEMENT_STATE");
			AddState<MainMenuComicBookRevealState>("MAINMENU_COMIC_BOOK_REVEAL_STATE");
			AddState<MainMenuState>("MAINMENU_COLLECTION_SCREEN_STATE");
			AddState<MainMenuState>("MAINMENU_COMIC_CHARACTER_REVEAL_STATE");
			// The context's state list is taken from the twelve states added above, so any state
			// added after this line would be missing from it.
			Context.Set("m_States", States.Values.Cast<State>().ToList());

			Scroller = Add<MainMenuScroller>("MainMenuScroller", Root.transform);
			Transform container = Add<Transform>("Rooms", Scroller.transform);
			List<Transform> anchors = new List<Transform>();
			Placement = Add<CharacterPlacement>("CharacterPlacement", Root.transform);
			List<object> placements = new List<object>();
			// The sticker manager must exist before the room loop, because BuildRoom puts every
			// sticker and its assets under Stickers.transform.
			Stickers = Add<DCStickerOnStageManager>("Stickers", container);
			List<Sticker> stickers = new List<Sticker>();
			for(int i = 0; i < Characters.Length; i++)
			{
				// Here x is 1000 * i, giving Bat Girl 0, Wonder Woman 1000 and Bumblebee 2000 in
				// the container.
				CharacterRoomController room = BuildRoom(Characters[i], container, 1000f * i, placements, stickers);
				Rooms.Add(room);
				anchors.Add(room.transform);
			}
			Scroller.Set("m_ScrollingContainer", container).Set("m_ScrollingAnchors", anchors)
				.Set("m_CallForActionUI", Add<CallForActionUI>("CallForAction", Root.transform).Set("m_TargetTransform", Rooms[0].transform));
			// The placement entries become an array of CharacterPlacement's nested
			// sCharacterAnchors type. Each particle list holds one system per character, three in
			// all, because the lambda ignores c.
			Placement.Set("m_CharacterAnchors", ToStructArray(typeof(CharacterPlacement), "sCharacterAnchors", placements))
				.Set("m_PurchasedParticles", Characters.Select(c => Add<ParticleSystem>("PurchasedParticles", Placement.transform)).ToList())
				.Set("m_ExtraParticles", Characters.Select(c => Add<ParticleSystem>("ExtraParticles", Placement.transform)).ToList());
			BoxCollider2D floor = Add<BoxCollider2D>("SafeZone", container);
			// Centred at x 1000 with width 3000, the zone spans x -500 to 2500 and y -400 to -200,
			// which covers each room's sticker at y -300.
			floor.transform.localPosition = new Vector3(1000f, -300f, 0f);
			floor.size = new Vector2(3000f, 200f);
			// Both keys have the value 1, so the scaling curve stays flat at 1 between -10000 and
			// 10000.
			Stickers.Set("m_SafeZones", new List<Collider2D> { floor }).Set("m_ScalingCurve", Line(-10000f, 1f, 10000f, 1f)).Set("m_Stickers", stickers);

			PlayButton = Button("PlayButton", Root.transform, new Vector3(0f, -400f, 0f), true);
			// The same Play button is given to the TV both as its only list entry and as its
			// single button.
			TV = Add<MainMenuTVController>("TV", Root.transform).Set("m_PlayButtons", new[] { PlayButton }).Set("m_PlayButton", PlayButton);
			CollectionButton = Button("CollectionButton", Root.transform, new Vector3(700f, -400f, 0f), true);
			CollectionButton.gameObject.AddComponent<CollectionScreenButton>();
			MeshRenderer slice = Renderer(Add<Transform>("BackgroundSlices", Root.transform));
			Scroller.Set("m_Background", Add<MainMenuBackground>("Background", Root.transform).Set("m_Slices", new List<MeshRenderer> { slice }));
			StarCounter = Add<StarCounter>("StarCounter", Root.transform);
			StarCounter.transform.localPosition = new Vector3(-800f, 450f, 0f);
			UIPanel starsPanel = Add<UIPanel>("SteeredStarsPanel", StarCounter.transform);
			Add<SteeredParticles>("SteeredStars", starsPanel.transform);

			Transform collectionAnchor = Add<Transform>("CollectionCenter", Root.transform);
			// The world position is set, not the local one, so every child placed relative to this
			// anchor sits 2000 higher on screen, for example the close button at (-800, 400) lands
			// at (-800, 2400).
			collectionAnchor.position = new Vector3(0f, 2000f, 0f);
			CollectionScroller = Add<CollectionScroller>("CollectionScroller", collectionAnchor);
			Add<ScrollBar>("ScrollBar", collectionAnchor).Set("m_Scroller", CollectionScroller);
			Transform panels = Add<Transform>("Panels", CollectionScroller.transform);
			// Each panel goes 600 lower than the one before, using Panels.Count before the Add,
			// which gives Bumblebee y 0, Wonder Woman -600 and Bat Girl -1200.
			foreach(eCharacterName character in Characters.Reverse())
			{
				CollectionCharacterPanel panel = Add<CollectionCharacterPanel>(character + "Panel", panels).Set("m_Character", character);
				// Each panel gets four comic sprites, named Comic0 to Comic3.
				panel.Set("m_Comics", Enumerable.Range(0, 4).Select(n => Sprite("Comic" + n, panel.transform)).ToArray());
				UIButton storeButton = Button("StoreButton", panel.transform, new Vector3(0f, -200f, 0f), true);
				// The Picture child, found by that name, is scaled to (0.9, 0.9, 1) while the
				// store button is held.
				Add<ScaleOnButtonPressed>("Picture", storeButton.transform).Set("m_ControllingButton", storeButton).Set("m_PressedScale", new Vector3(0.9f, 0.9f, 1f));
				panel.Set("m_StoreButton", storeButton);
				panel.transform.localPosition = new Vector3(0f, -600f * Panels.Count, 0f);
				Panels.Add(panel);
			}
			// The scrolling anchors follow the Panels order, which is the reverse of Characters.
			CollectionScroller.Set("m_ScrollingContainer", panels).Set("m_ScrollingAnchors", Panels.Select(p => p.transform).ToList());
			CollectionMover = Add<CollectionMenuMover>("CollectionMenuMover", Root.transform).Set("m_Scroller", CollectionScroller).Set("m_CenterAnchor", collectionAnchor)
				.Set("m_CloseButton", Button("CloseButton", collectionAnchor, new Vector3(-800f, 400f, 0f), true));
			// Relative to the anchor, the open button sits at its centre, the upsell store button
			// at (0, -300), which is world (0, 1700), and the upsell close button at (700, 400),
			// which is world (700, 2400).
			ComicReveal = Add<ComicBookRevealController>("ComicBookReveal", collectionAnchor).Set("m_Scroller", CollectionScroller)
				.Set("m_OpenButton", Button("OpenComicButton", collectionAnchor, Vector3.zero, true))
				.Set("m_UpsellStoreButton", Button("UpsellStoreButton", collectionAnchor, new Vector3(0f, -300f, 0f), true))
				.Set("m_CloseUpsellButton", Button("CloseUpsellButton", collectionAnchor, new Vector3(700f, 400f, 0f), true));
			// All four comic timelines last 0.5 s and make their single call at their end, since
			// no "@time" is given.
			ComicReveal.Set("m_IntroTimeline", Director(ComicReveal, "Intro", 0.5, "ComicBookRevealController.StartShakingComic"))
				.Set("m_UpsellIntroTimeline", Director(ComicReveal, "UpsellIntro", 0.5, "ComicBookRevealController.StartShakingComic"))
				.Set("m_AfterTapTimeline", Director(ComicReveal, "AfterTap", 0.5, "ComicBookRevealController.AnimatePanelsToOriginalPosition"))
				.Set("m_UpsellCloseTimeline", Director(ComicReveal, "UpsellClose", 0.5, "ComicBookRevealController.AnimatePanelsToOriginalPosition"));
			// The clip and fade curves rise from 0 to 1 over one second, and the shake curve stays
			// at 0.
			Unlocking = Add<CharacterUnlockingController>("CharacterUnlocking", Root.transform).Set("m_RoomControllers", Rooms)
				.Set("m_ClipCurve", Line(0f, 0f, 1f, 1f)).Set("m_FadeCurve", Line(0f, 0f, 1f, 1f)).Set("m_ShakeCurve", Line(0f, 0f, 1f, 0f));

			Anouncer = Add<AnouncementSequencePlayer>("Anouncer", Root.transform).Set("m_CharacterRoomControllers", Rooms.ToArray());
			Anouncer.Set("m_OutroTimeline", Director(Anouncer, "Outro", 0.5, "AnouncementSequencePlayer.OnOutroSequenceFinished"));
			BuyButtons = Add<CharacterBuyButtonVisualManager>("BuyButtons", Root.transform);
			// Each badge is an object named "Buy" plus the character under the buy buttons. It is
			// stored in BuyBadges as its visual is built.
			BuyButtons.m_BuyVisuals = Characters.Select(c => new CharacterBuyButtonVisualManager.BuyButtonVisualData { m_CharacterName = c, m_BuySprite = BuyBadges[c] = Add<Transform>("Buy" + c, BuyButtons.transform).gameObject }).ToList();

			States["MAINMENU_ONBOARDING_STATE"].Set("m_PlayButton", PlayButton).Set("m_CharacterRoomControllers", Rooms.ToArray());
			// The touch blocker starts inactive, and only the leaving state holds it.
			TouchBlocker blocker = Add<TouchBlocker>("TouchBlocker", Root.transform).Set("m_TouchPriority", TouchHandler.Priority.Interface6);
			blocker.gameObject.SetActive(false);
			States["MAINMENU_LEAVING_STATE"].Set("m_TouchBlocker", blocker);
			States["MAINMENU_CRATE_DROP_STATE"].Set("m_Rooms", Rooms);
			States["MAINMENU_CRATE_STATE"].Set("m_Rooms", Rooms.ToArray());
			// The fade timeline is given no calls, so it only has its end clip at 0.5 s.
			View.Set("m_PlayButtons", new[] { PlayButton }).Set("m_CollectionScreenButton", CollectionButton)
				.Set("m_FullScreenFadeTransition", Director(View, "Fade", 0.5))
				.Set("m_FullScreenTransitionPrefab", transitionPrefab).Set("m_MicroGameSelectorPrefab", selectorPrefab);

			Inspector.Wire(Root, typeof(MainMenuContext), typeof(MainMenuScroller), typeof(MainMenuTVController), typeof(CollectionMenuMover),
				typeof(CollectionScroller), typeof(ComicBookRevealController), typeof(CharacterUnlockingController), typeof(CharacterPlacement),
				typeof(MainMenuCrateDropState), typeof(AnouncementSequencePlayer), typeof(CharacterBuyButtonVisualManager), typeof(StarCounter), typeof(ScrollBar));
			// The buttons the scene has not placed take no touch: their boxes lie far off the screen.
			foreach(UIButton button in Root.GetComponentsInChildren<UIButton>(true).Where(button => button.GetComponent<BoxCollider>() == null))
			{
				// Passing true to GetComponentsInChildren also reaches inactive buttons. Buttons
				// made by Button already have a box and are skipped, so only the others get this
				// zero-sized box.
				BoxCollider box = button.gameObject.AddComponent<BoxCollider>();
				box.size = Vector3.zero;
				box.center = new Vector3(100000f, 100000f, 0f);
			}
		}

		/// <summary>
		/// The state of the id.
		/// </summary>
		public MainMenuState this[string stateId]
		{
			// An unknown id throws KeyNotFoundException.
			get { return States[stateId]; }
		}

		public CharacterRoomController Room(eCharacterName character)
		{
			// First throws if no room holds the character.
			return Rooms.First(room => room.Character == character);
		}

		/// <summary>
		/// A director of a timeline of the given length on its own object under the owner, whose event track calls the
		/// owner's methods ("Component.Method"), each at the end of the timeline unless "@time" follows it.
		/// </summary>
		public static PlayableDirector Director(Component owner, string name, double duration, params string[] calls)
		{
			PlayableDirector director = Add<PlayableDirector>(name, owner.transform);
			TimelineAsset timeline = ScriptableObject.CreateInstance<TimelineAsset>();
			TimelineEventTrack track = timeline.CreateTrack<TimelineEventTrack>(null, "Events");
			TimelineClip end = track.CreateClip<TimelineEventClip>();
			end.start = duration;
			end.duration = 0.0001;
			foreach(string call in calls)
			{
				string[] parts = call.Split('@');
				TimelineClip clip = track.CreateClip<TimelineEventClip>();
				// The time is parsed with the invariant culture, so "0.5" reads the same whatever
				// the machine's locale. A malformed time throws FormatException.
				clip.start = parts.Length > 1 ? double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture) : duration;
				clip.duration = 0.0001;
				((TimelineEventClip)clip.asset).template.Set("m_MethodKey", parts[0]);
			}
			director.playableAsset = timeline;
			director.SetGenericBinding(track, owner.gameObject);
			return director;
		}

		private void AddState<T>(string stateId) where T : MainMenuState
		{
			T state = Add<T>(stateId, Context.transform);
			state.m_MainMenuStateId = stateId;
			States[stateId] = state;
		}

		/// <summary>
		/// A character's room: its crate, its character standing on an anchor of the placement (or in its locked crate),
		/// the drapes and three room upgrades, the common room upgrade, its reveal timeline and its sticker.
		/// </summary>
		private CharacterRoomController BuildRoom(eCharacterName character, Transform container, float x, List<object> placements, List<Sticker> stickers)
		{
			// The room is named after its character with a "Room" suffix and sits at x in the
			// container.
			CharacterRoomController room = Add<CharacterRoomController>(character + "Room", container).Set("m_Character", character);
			room.transform.localPosition = new Vector3(x, 0f, 0f);

			CrateVisual crate = Add<CrateVisual>("Crate", room.transform);
			crate.Set("m_StateBubbleParent", Add<UIPanel>("StateBubble", Add<Transform>("StateBubbleAnchor", crate.transform)));
			// The open button is centred on the crate and is not an interface button, so it is
			// seen through the main camera. The drop timeline lasts 1 s, landing at 0.5 s and
			// completing at 1 s, and the open timeline completes at 0.5 s.
			crate.Set("m_OpenButton", Button("OpenButton", crate.transform, Vector3.zero, false))
				.Set("m_DropCrateTimeline", Director(crate, "Drop", 1.0, "CrateVisual.OnCrateLanded@0.5", "CrateVisual.OnCrateDropAnimationComplete"))
				.Set("m_OpenCrateTimeline", Director(crate, "Open", 0.5, "CrateVisual.OnCrateOpenAnimationComplete"));

			Transform characterParent = Add<Transform>("CharacterParent", room.transform);
			CharacterAnimation animation = Add<CharacterAnimation>("Character", characterParent).Set("m_Character", character);
			CostumeUILayout costumes = Add<CostumeUILayout>("CostumeUI", room.transform);
			// The costume panel sits 400 above the room, with 100-wide outfit buttons at -150, 0
			// and 150. Left, middle and right map to the keys Idle_Casual, Idle_Costume and
			// Idle_Gala.
			costumes.transform.localPosition = new Vector3(0f, 400f, 0f);
			costumes.Set("m_LeftButton", Button("LeftOutfit", costumes.transform, new Vector3(-150f, 0f, 0f), false, 100f))
				.Set("m_MidButton", Button("MidOutfit", costumes.transform, Vector3.zero, false, 100f))
				.Set("m_RightButton", Button("RightOutfit", costumes.transform, new Vector3(150f, 0f, 0f), false, 100f));
			animation.Set("m_CostumeUI", costumes.Set("m_Character", character)
				.Set("m_FTUXFlashingBackground", Sprite("FTUXBackground", room.transform)).Set("m_LeftCostumeKey", "Idle_Casual").Set("m_MidCostumeKey", "Idle_Costume").Set("m_RightCostumeKey", "Idle_Gala"));
			animation.Set("m_CostumeRevealer", Add<CharacterRevealer>("CostumeRevealer", room.transform))
				.Set("m_PurchasedRevealer", Add<UpgradeRevealer>("PurchaseRevealer", room.transform));
			// The free body stands at (-100, -50) and the locked body at (100, -50), each on its
			// own anchor, so the placement can move the character between them.
			LandanoAnimator body = Body("Body", room.transform, new Vector3(-100f, -50f, 0f));
			LandanoAnimator lockedBody = Body("LockedBody", room.transform, new Vector3(100f, -50f, 0f));
			UIButton characterButton = Button("CharacterButton", room.transform, new Vector3(0f, 200f, 0f), false);
			animation.Set("m_Button", characterButton);
			// The entry's Anchors array holds one animator entry, whose anchor is the free body's
			// parent and whose button is the character's button. The locked crate anchor has no
			// button.
			placements.Add(ToStruct(typeof(CharacterPlacement), "sCharacterAnchors", new Dictionary<string, object>
			{
				{ "Character", character },
				{ "Anchors", ToStructArray(typeof(CharacterPlacement), "sAnimators", new List<object> { Anchor(body, characterButton) }) },
				{ "m_UIAnchor", Add<Transform>("UIAnchor", room.transform) },
				{ "m_LockedCrateAnchor", Anchor(lockedBody, null) },
				{ "Animation", animation },
			}));

			// Four room upgrades, RoomUpgrade0 to RoomUpgrade3, each reveal a renderer of their
			// own.
			UpgradeRevealer[] upgrades = Enumerable.Range(0, 4).Select(n => Revealer("RoomUpgrade" + n, room.transform)).ToArray();
			// The buy button sits at (0, -200) in the room. The reveal timeline reaches the top
			// anchor at 0.5 s and ends at 1 s.
			room.Set("m_Crate", crate).Set("m_CharacterAnimation", animation).Set("m_RoomUpgrades", upgrades)
				.Set("m_CommonRoomUpgrade", Revealer("CommonRoomUpgrade", room.transform))
				.Set("m_BuyButton", Button("BuyButton", room.transform, new Vector3(0f, -200f, 0f), false))
				.Set("m_UpgradeRevealTimeline", Director(room, "Reveal", 1.0, "CharacterRoomController.OnParticlesReachedTopAnchor@0.5", "CharacterRoomController.OnRevealSequenceComplete"));

			Sticker sticker = Add<Sticker>(character + "Sticker", Stickers.transform);
			// Each sticker stands at its room's x and at y -300, the safe zone's centre, with a
			// 100 by 100 box collider.
			sticker.transform.localPosition = new Vector3(x, -300f, 0f);
			sticker.gameObject.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
			// The sticker, its main asset and its shadow all start inactive.
			sticker.gameObject.SetActive(false);
			// The main asset and the shadow are placed under the sticker manager, not under the
			// sticker itself.
			BoxCollider2D mainAsset = Add<BoxCollider2D>("MainAsset", Stickers.transform);
			mainAsset.size = new Vector2(100f, 100f);
			mainAsset.gameObject.SetActive(false);
			Transform shadowParent = Add<Transform>("ShadowParent", Stickers.transform);
			LandanoSprite shadow = Sprite("Shadow", shadowParent);
			shadow.gameObject.SetActive(false);
			StickerAnimation stickerAnimation = Add<StickerAnimation>("StickerAnimation", sticker.transform);
			// The sticker's animation sequence has one idle, "Idle", whose duration range is
			// exactly 1 to 1 second.
			stickerAnimation.Set("m_AnimationSequence", ToStructArray(typeof(StickerAnimation), "sAnimationIdles", new List<object>
			{
				ToStruct(typeof(StickerAnimation), "sAnimationIdles", new Dictionary<string, object> { { "IdleAnimationName", "Idle" }, { "IdleDuration", new MinMaxFloat(1f, 1f) } })
			}));
			UpgradeRevealer stickerRevealer = Add<UpgradeRevealer>("StickerRevealer", room.transform).Set("m_RenderersParent", mainAsset.gameObject);
			// The sticker id is the character's entry in CHARACTER_INITIAL_KEYS followed by "01".
			// A character missing from that dictionary throws here.
			sticker.Set("m_StickerID", ComicBookUtility.CHARACTER_INITIAL_KEYS[character] + "01").Set("m_MainAsset", mainAsset).Set("m_Shadow", shadow)
				.Set("m_Animation", stickerAnimation).Set("m_StickerRevealer", stickerRevealer);
			Renderer(mainAsset.transform);
			stickers.Add(sticker);
			return room;
		}

		/// <summary>
		/// A straight curve through the two keys.
		/// </summary>
		private static AnimationCurve Line(float time0, float value0, float time1, float value1)
		{
			// The same slope is used for both tangents of both keys, so the curve is a straight
			// line. For example, Line(0, 0, 1, 1) has slope 1, and Line(-10000, 1, 10000, 1) has
			// slope 0. Equal times would divide by zero.
			float slope = (value1 - value0) / (time1 - time0);
			return new AnimationCurve { keys = new[] { new Keyframe(time0, value0, slope, slope), new Keyframe(time1, value1, slope, slope) } };
		}

		private static object Anchor(LandanoAnimator animator, UIButton button)
		{
			// The anchor is the animator's parent, which is the object Body creates for it, and
			// the button may be null.
			return ToStruct(typeof(CharacterPlacement), "sAnimators", new Dictionary<string, object>
			{
				{ "m_Anchor", animator.transform.parent },
				{ "m_Animator", animator },
				{ "m_UIButton", button },
			});
		}

		/// <summary>
		/// A character's body on its own anchor, at the local position: an animator with the body's renderer.
		/// </summary>
		private static LandanoAnimator Body(string name, Transform parent, Vector3 localPosition)
		{
			Transform anchor = Add<Transform>(name + "Anchor", parent);
			anchor.localPosition = localPosition;
			LandanoAnimator body = Add<LandanoAnimator>(name, anchor);
			// Each body gets an Animator holding a new, empty controller, alongside its own
			// renderer.
			body.gameObject.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController();
			Renderer(body.transform);
			return body;
		}

		private static UpgradeRevealer Revealer(string name, Transform parent)
		{
			UpgradeRevealer revealer = Add<UpgradeRevealer>(name, parent);
			// The revealer gets a renderer child of its own as the only renderer it reveals.
			return revealer.Set("m_RenderersToReveal", new Renderer[] { Renderer(revealer.transform) });
		}

		private static MeshRenderer Renderer(Transform parent)
		{
			MeshRenderer renderer = Add<MeshRenderer>("Renderer", parent);
			// Each renderer gets a new material of its own.
			renderer.sharedMaterial = new Material((Shader)null);
			return renderer;
		}

		private static LandanoSprite Sprite(string name, Transform parent)
		{
			LandanoSprite sprite = Add<LandanoSprite>(name, parent);
			sprite.gameObject.AddComponent<MeshFilter>();
			sprite.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
			return sprite;
		}

		/// <summary>
		/// A button 200 by 200 (or the size given) at the local position, seen through the GUI camera or the main camera. Its collider is a
		/// box, so the stickers' 2D casts, which only the stickers' stage takes part in, pass it by.
		/// </summary>
		private static UIButton Button(string name, Transform parent, Vector3 localPosition, bool isInterface, float size = 200f)
		{
			UIButton button = Add<UIButton>(name, parent).Set("m_IsInterface", isInterface);
			button.transform.localPosition = localPosition;
			button.gameObject.AddComponent<BoxCollider>().size = new Vector3(size, size, 1f);
			return button;
		}

		public static T Add<T>(string name, Transform parent) where T : Component
		{
			GameObject gameObject = new GameObject(name);
			gameObject.transform.parent = parent;
			gameObject.transform.localPosition = Vector3.zero;
			// Because of the existing-component check, Add<Transform> returns the object's own
			// Transform instead of adding a second one. The local position is reset after
			// parenting, so the object sits at its parent's origin.
			return gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
		}

		/// <summary>
		/// A value of a private serializable struct, its fields set by name.
		/// </summary>
		private static object ToStruct(System.Type owner, string typeName, Dictionary<string, object> fields)
		{
			// Activator.CreateInstance yields a boxed default struct. FieldInfo.SetValue writes
			// into that box, so the returned object carries every field. GetField only finds
			// public instance fields, and an unknown name leads to a NullReferenceException.
			System.Type type = owner.GetNestedType(typeName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
			object value = System.Activator.CreateInstance(type);
			foreach(KeyValuePair<string, object> field in fields)
			{
				type.GetField(field.Key).SetValue(value, field.Value);
			}
			return value;
		}

		private static System.Array ToStructArray(System.Type owner, string typeName, List<object> values)
		{
			System.Type type = owner.GetNestedType(typeName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
			// The array is typed to the nested struct, so it can be assigned to a private field of
			// that array type. SetValue throws if a value is of another type.
			System.Array array = System.Array.CreateInstance(type, values.Count);
			for(int i = 0; i < values.Count; i++)
			{
				array.SetValue(values[i], i);
			}
			return array;
		}
	}
}
