/*
 * Drives the toolkit's buttons, background and auto scroller with pointer events and frame steps
 * from the host, then checks what they report or show. Each test gets a fresh event system from
 * the constructor. Buttons are built inactive, have their serialized fields set and are then
 * activated. Their Pressed and Released events are recorded as strings in order, and the host
 * reports the colour a graphic shows. The scroller test lays a tall content rect under a
 * screen-sized view, so one list button starts in view and one below it.
 */
using System.Collections.Generic;
using System.Linq;
using TelraTia.BelnoTra;
using TelraTia.BelnoTra.Styles;
using TelraTia.BelnoTra.Utilities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The UI toolkit: buttons, their styles and the auto scroller, driven by UI touches through the host hook.
	/// </summary>
	public class UIToolkitTests : GameTest
	{
		/// <summary>
		/// In the test buttons' background colours, only the pressed entry uses this red, so seeing
		/// it proves the press recoloured the background.
		/// </summary>
		private static readonly Color Pressed = new Color(1f, 0f, 0f, 1f);

		public UIToolkitTests()
		{
			// xUnit builds a new instance of the class for each test, so each test gets its own
			// event system.
			new GameObject("EventSystem").AddComponent<BUIEventSystem>();
		}

		[Fact]
		public void ButtonReleasesOnceOnATapInsideItAndNotWhenDraggedOff()
		{
			BUIButton button = CreateButton("Play", null);
			List<string> events = Record(button);

			// A 4-pixel move released over the button is a tap: one press, one release.
			Tap(button.gameObject, new Vector2(100f, 100f), new Vector2(104f, 100f), button.gameObject);
			Assert.Equal(new[] { "Pressed", "Released" }, events);

			// 12 pixels is past the drag threshold of 10: the click releases it instead, still once.
			events.Clear();
			Tap(button.gameObject, new Vector2(100f, 100f), new Vector2(112f, 100f), button.gameObject);
			Assert.Equal(new[] { "Pressed", "Released" }, events);

			events.Clear();
			// Released over nothing, 300 pixels away: the press is reported and no release
			// follows.
			Tap(button.gameObject, new Vector2(100f, 100f), new Vector2(400f, 100f), null);
			Assert.Equal(new[] { "Pressed" }, events);

			events.Clear();
			// A non-interactable button reports neither event.
			button.Interactable = false;
			Tap(button.gameObject, new Vector2(100f, 100f), new Vector2(100f, 100f), button.gameObject);
			Assert.Empty(events);
		}

		[Fact]
		public void ButtonRecolorsItsBackgroundOnlyWhereItsPlatformsStyleMaskAllows()
		{
			BUIButton styled = CreateButton("Styled", null);
			// This button maps the running platform to mask 0 in place of the default Background
			// mask.
			BUIButton unstyledOnThisPlatform = CreateButton("Unstyled", new PlatformStyleMaskDictionary { { PlatformUtility.GetTargetPlatform(), 0 } });

			UnityHost.UIPointerDown(styled.gameObject, new Vector2(100f, 100f));
			UnityHost.Step();
			// The styled button shows the pressed red while held, and it is released before the
			// other button is pressed.
			Assert.Equal(Pressed, UnityHost.ShownColor(styled.targetGraphic));
			UnityHost.UIPointerUp(styled.gameObject, new Vector2(100f, 100f));
			UnityHost.Step();

			UnityHost.UIPointerDown(unstyledOnThisPlatform.gameObject, new Vector2(100f, 100f));
			UnityHost.Step();
			// With mask 0 the background keeps its normal white while held.
			Assert.Equal(Color.white, UnityHost.ShownColor(unstyledOnThisPlatform.targetGraphic));

			// The label keeps its inspector color through the press.
			Assert.Equal(Color.blue, UnityHost.ShownColor(unstyledOnThisPlatform.Text));
		}

		[Fact]
		public void AutoScrollerBringsASelectedButtonIntoViewAndLeavesOneAlreadyOnScreen()
		{
			GameObject menu = new GameObject("Menu");
			menu.SetActive(false);
			GameObject view = new GameObject("Scroll View", typeof(RectTransform));
			view.transform.parent = menu.transform;
			RectTransform viewRect = (RectTransform)view.transform;
			// With pivots and anchors at zero, positions are measured from bottom-left corners,
			// and the view spans 0 to 1080 in height.
			viewRect.pivot = Vector2.zero;
			viewRect.sizeDelta = new Vector2(1920f, 1080f);
			BUIScrollRect scroller = view.AddComponent<BUIScrollRect>();
			GameObject content = new GameObject("Content", typeof(RectTransform));
			content.transform.parent = view.transform;
			RectTransform contentRect = (RectTransform)content.transform;
			contentRect.anchorMin = Vector2.zero;
			contentRect.anchorMax = Vector2.zero;
			contentRect.pivot = Vector2.zero;
			contentRect.sizeDelta = new Vector2(1920f, 3000f);
			// The content is 3000 tall and placed at -1920, so its top meets the view's top at
			// 1080 and the scroll starts at the top, normalized position 1.
			contentRect.anchoredPosition = new Vector2(0f, 1080f - 3000f);
			scroller.content = contentRect;
			// Relative to the view, nearTop sits at 2500 - 1920 = 580, inside the 0 to 1080
			// window, and middle at 1500 - 1920 = -420, below it.
			BUIButton nearTop = CreateListButton("Near top", contentRect, 2500f);
			BUIButton middle = CreateListButton("Middle", contentRect, 1500f);
			menu.AddComponent<BUIAutoScroller>();
			// Activation comes last so the scroller and auto scroller start with the layout in
			// place.
			menu.SetActive(true);
			Assert.Equal(1f, scroller.verticalNormalizedPosition, 3);

			EventSystem.current.SetSelectedGameObject(nearTop.gameObject);
			// Selecting a button already on screen must leave the content where it is after 40
			// frames.
			UnityHost.Step(40);
			Assert.Equal(1f, scroller.verticalNormalizedPosition, 3);

			Assert.False(ScreenUtility.IsPointOnScreen(middle.transform.position, -100f));
			EventSystem.current.SetSelectedGameObject(middle.gameObject);
			UnityHost.Step(40);
			Assert.True(ScreenUtility.IsPointOnScreen(middle.transform.position, -100f));
		}

		[Fact]
		public void BackgroundTakesItsStylesColorAndFollowsItsEnabledState()
		{
			BUIStyleResource blue = Style(Color.blue);
			GameObject panel = new GameObject("Panel");
			panel.SetActive(false);
			BUIImage image = panel.AddComponent<BUIImage>();
			BUIBackground background = panel.AddComponent<BUIBackground>();
			background.Set("m_Style", blue);
			panel.SetActive(true);
			Assert.Equal(Color.blue, image.color);

			// A null style leaves the last style's colour on the image rather than resetting it.
			background.Style = Style(Color.green);
			background.Style = null;
			Assert.Equal(Color.green, image.color);

			background.enabled = false;
			// Disabling the background disables the image it colours.
			Assert.False(image.enabled);
		}

		private static BUIStyleResource Style(Color color)
		{
			// Set returns the instance, so the colour is set and the resource returned in one
			// expression.
			return ScriptableObject.CreateInstance<BUIStyleResource>().Set("m_BackgroundColor", color);
		}

		/// <summary>
		/// A button as a scene holds it: a background image that only the button's style recolors (no tint
		/// transition), a blue label, pressed red.
		/// </summary>
		private static BUIButton CreateButton(string name, PlatformStyleMaskDictionary platformMasks)
		{
			GameObject gameObject = new GameObject(name);
			gameObject.SetActive(false);
			gameObject.AddComponent<BUIImage>();
			gameObject.AddComponent<SoundButtonEffect>();
			BUIText label = new GameObject("Label").AddComponent<BUIText>();
			label.transform.parent = gameObject.transform;
			// Set returns the button, so its serialized fields chain; transition None leaves
			// colour changes to the style mask.
			BUIButton button = gameObject.AddComponent<BUIButton>()
				.Set("m_Transition", Selectable.Transition.None)
				.Set("m_DefaultStyleMask", BUIStyleResource.eStyleMask.Background)
				.Set("m_PlatformSpecificStyleMasks", platformMasks ?? new PlatformStyleMaskDictionary())
				.Set("m_Text", label)
				.Set("m_TextColor", Color.blue);
			// White everywhere but pressed, so the background colour changes only on a press.
			button.BackgroundColors = new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Pressed, disabledColor = Color.white };
			gameObject.SetActive(true);
			return button;
		}

		private static BUIButton CreateListButton(string name, RectTransform content, float y)
		{
			GameObject gameObject = new GameObject(name, typeof(RectTransform));
			gameObject.transform.parent = content;
			RectTransform rect = (RectTransform)gameObject.transform;
			rect.anchorMin = Vector2.zero;
			rect.anchorMax = Vector2.zero;
			// Anchored at the content's bottom-left, so y counts up from the content's bottom
			// edge, and x 960 is the middle of its 1920 width.
			rect.anchoredPosition = new Vector2(960f, y);
			gameObject.AddComponent<SoundButtonEffect>();
			return gameObject.AddComponent<BUIButton>();
		}

		private static List<string> Record(BUIButton button)
		{
			List<string> events = new List<string>();
			// Events append in the order they fire, so the asserts check order as well as count.
			button.Pressed += sender => events.Add("Pressed");
			button.Released += sender => events.Add("Released");
			return events;
		}

		private static void Tap(GameObject pressed, Vector2 down, Vector2 up, GameObject releasedOver)
		{
			// A step after each half lets the event system handle it before the next. releasedOver
			// may differ from pressed, or be null for a release over nothing.
			UnityHost.UIPointerDown(pressed, down);
			UnityHost.Step();
			UnityHost.UIPointerUp(releasedOver, up);
			UnityHost.Step();
		}
	}
}
