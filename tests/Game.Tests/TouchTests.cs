/*
 * Tests the touch layer by building touchables from scratch and feeding them synthetic input. Each
 * touch phase goes through Feed, which sets the host's touches and steps one frame, and Tap is a
 * Began followed by an Ended. Each test steps a frame after building its objects and before the
 * first touch. Positions are given in screen space around the centre constants, so a test can
 * state its world points directly. Buttons from CreateButton sit at the world origin, which is
 * where a touch at the screen centre lands.
 */
using System.Collections.Generic;
using Landano.CYLAVEL.Common.TouchInputs;
using Landano.CYLAVEL.MainMenu;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The touch layer: touches fed through the host hook reach the touchables the scene holds. The scene's cameras
	/// are orthographic with half a screen height of 540, so the world point of a touch is its screen position less
	/// the screen's centre (960, 540).
	/// </summary>
	public class TouchTests : GameTest
	{
		/// <summary>
		/// Screen centre, which maps to world (0, 0). For example, a touch at (CENTRE_X + 40,
		/// CENTRE_Y - 40) lands at world (40, -40).
		/// </summary>
		private const float CENTRE_X = 960f;
		private const float CENTRE_Y = 540f;

		/// <summary>
		/// xUnit makes a new instance for each test, so every test gets fresh cameras to turn touch
		/// positions into world points.
		/// </summary>
		public TouchTests()
		{
			CreateCameras();
		}

		[Fact]
		public void TouchReachesTheTopHandlerWhichSwallowsIt()
		{
			List<string> fired = new List<string>();
			UIButton bottom = CreateButton("Bottom", TouchHandler.Priority.Interface1);
			UIButton top = CreateButton("Top", TouchHandler.Priority.Interface2);
			bottom.ButtonFiredResponse += () => fired.Add("Bottom");
			top.ButtonFiredResponse += () => fired.Add("Top");
			UnityHost.Step();

			Tap(CENTRE_X, CENTRE_Y);
			Assert.Equal(new[] { "Top" }, fired);

			// With swallowing off, the same tap goes on from the Interface2 button to the
			// Interface1 one below it, which adds "Top" and then "Bottom".
			top.TouchHandler.m_swallowsTouches = false;
			Tap(CENTRE_X, CENTRE_Y);
			Assert.Equal(new[] { "Top", "Top", "Bottom" }, fired);

			// The mouse's left button is handed on as a touch.
			UnityHost.MouseDown(0, new Vector3(CENTRE_X, CENTRE_Y));
			UnityHost.MouseUp(0, new Vector3(CENTRE_X, CENTRE_Y));
			UnityHost.Step();
			// The mouse press and release count as one more tap reaching both buttons, which takes
			// the count from 3 to 5.
			Assert.Equal(5, fired.Count);
		}

		[Fact]
		public void TouchesAreIgnoredWhileNotHandledAndOnlyAllowableHandlersGetThem()
		{
			int fired = 0;
			UIButton bottom = CreateButton("Bottom", TouchHandler.Priority.Interface1);
			UIButton top = CreateButton("Top", TouchHandler.Priority.Interface2);
			bottom.ButtonFiredResponse += () => fired += 10;
			top.ButtonFiredResponse += () => fired += 1;
			UnityHost.Step();

			SingletonComponent<TouchManager>.Instance.IsHandlingTouches = false;
			Tap(CENTRE_X, CENTRE_Y);
			Assert.Equal(0, fired);

			SingletonComponent<TouchManager>.Instance.IsHandlingTouches = true;
			// While the allowable list holds only the bottom handler, the top one is passed over
			// and only the bottom's 10 is added.
			SingletonComponent<TouchManager>.Instance.AddToAllowableTouches(bottom.TouchHandler);
			Tap(CENTRE_X, CENTRE_Y);
			Assert.Equal(10, fired);

			// Once the bottom handler is removed, the top button gets the tap again and swallows
			// it, so only 1 is added (10 becomes 11).
			SingletonComponent<TouchManager>.Instance.RemoveFromAllowableTouches(bottom.TouchHandler);
			Tap(CENTRE_X, CENTRE_Y);
			Assert.Equal(11, fired);

			// A cancelled press is not fired when the finger is lifted.
			Feed(TouchPhase.Began, CENTRE_X, CENTRE_Y);
			SingletonComponent<TouchManager>.Instance.CancelAllTouches();
			Feed(TouchPhase.Ended, CENTRE_X, CENTRE_Y);
			Assert.Equal(11, fired);
		}

		[Fact]
		public void ButtonFiresOnReleaseInsideAndNotWhenDraggedOff()
		{
			List<string> responses = new List<string>();
			UIButton button = CreateButton("Button", TouchHandler.Priority.Interface1);
			button.ButtonDownResponse += () => responses.Add("Down");
			button.ButtonUpResponse += () => responses.Add("Up");
			button.ButtonFiredResponse += () => responses.Add("Fired");
			ButtonObserver observer = new ButtonObserver();
			button.RegisterObserver(observer);
			UnityHost.Step();

			// World (40, -40) lies within the 100-by-100 box, which reaches 50 either side of the
			// origin.
			Tap(CENTRE_X + 40f, CENTRE_Y - 40f);
			Assert.Equal(new[] { "Down", "Fired" }, responses);
			Assert.Equal(1, observer.FiredCount);

			responses.Clear();
			Feed(TouchPhase.Began, CENTRE_X, CENTRE_Y);
			// Moving to world x 200 takes the finger outside the box. Coming back and lifting
			// gives Up but no Fired, and the observer count stays at 1.
			Feed(TouchPhase.Moved, CENTRE_X + 200f, CENTRE_Y);
			Feed(TouchPhase.Moved, CENTRE_X, CENTRE_Y);
			Feed(TouchPhase.Ended, CENTRE_X, CENTRE_Y);
			Assert.Equal(new[] { "Down", "Up" }, responses);
			Assert.Equal(1, observer.FiredCount);

			// A touch outside the button, or on a disabled one, is no press.
			responses.Clear();
			// World x 200 is outside the box, so this tap gives no response.
			Tap(CENTRE_X + 200f, CENTRE_Y);
			button.SetEnabled(false);
			Tap(CENTRE_X, CENTRE_Y);
			Assert.Empty(responses);
		}

		[Fact]
		public void TapControllerReportsTheWorldPointAndCountsTaps()
		{
			TapTouchController tap = new GameObject("Tap").AddComponent<TapTouchController>();
			// The box reaches 100 either side, so world (50, 20) is a hit and world x 300 is a
			// miss.
			tap.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(200f, 200f);
			List<Vector2> taps = new List<Vector2>();
			tap.OnTapped += (evt, worldPosition) => taps.Add(worldPosition);
			UnityHost.Step();
			tap.ResetTapsTracking();
			tap.RequiredTapsToComplete = 4;

			Tap(CENTRE_X + 50f, CENTRE_Y + 20f);
			Tap(CENTRE_X + 300f, CENTRE_Y);
			Assert.Single(taps);
			Assert.Equal(50f, taps[0].x, 3);
			Assert.Equal(20f, taps[0].y, 3);

			// Two fingers at once make two taps only for a handler that takes several touches.
			Feed(TouchPhase.Began, CENTRE_X, CENTRE_Y, 0, CENTRE_X + 10f, CENTRE_Y);
			Feed(TouchPhase.Ended, CENTRE_X, CENTRE_Y, 0, CENTRE_X + 10f, CENTRE_Y);
			// The single-finger tap plus one tap from the two-finger press make 2 of the 4 needed
			// taps; the second finger is not counted.
			Assert.Equal(0.5f, tap.CompletionRatio);
			tap.TouchComponent.getTouchHandler().m_HandleMultipleTouch = true;
			Feed(TouchPhase.Began, CENTRE_X, CENTRE_Y, 0, CENTRE_X + 10f, CENTRE_Y);
			// With multiple touch on, the two fingers' Began alone adds two taps, giving 4 of 4.
			Assert.Equal(1f, tap.CompletionRatio);
		}

		[Fact]
		public void DragControllerFollowsTheFinger()
		{
			DragTouchController drag = new GameObject("Drag").AddComponent<DragTouchController>();
			// Only x and y follow the finger; z stays at 5. Screen (1060, 590) becomes world (100,
			// 50).
			drag.transform.position = new Vector3(0f, 0f, 5f);
			List<string> phases = new List<string>();
			drag.m_OnTouchBeganAction += evt => phases.Add("Began " + drag.transform.position);
			drag.m_OnTouchMovedAction += evt => phases.Add("Moved " + drag.transform.position);
			drag.m_OnTouchEndedAction += evt => phases.Add("Ended " + drag.transform.position);
			UnityHost.Step();

			Feed(TouchPhase.Began, CENTRE_X + 100f, CENTRE_Y + 50f);
			Feed(TouchPhase.Moved, CENTRE_X - 30f, CENTRE_Y + 10f);
			Feed(TouchPhase.Ended, CENTRE_X - 30f, CENTRE_Y + 10f);

			Assert.Equal(new[] { "Began " + new Vector3(100f, 50f, 5f), "Moved " + new Vector3(-30f, 10f, 5f), "Ended " + new Vector3(-30f, 10f, 5f) }, phases);
		}

		[Fact]
		public void SwipeControllerReportsOneSwipePastTheThresholdWithItsDirection()
		{
			SwipeTouchController swipe = new GameObject("Swipe").AddComponent<SwipeTouchController>();
			// The first move is (50, 50) from the start, about 70.7 long, which is under 100. The
			// second is (80, 80), about 113, which passes the threshold and points top right.
			swipe.SwipeThreshold = 100f;
			List<SwipeTouchController.SwipeData> swipes = new List<SwipeTouchController.SwipeData>();
			swipe.m_OnSwipeTrigerred += swipes.Add;
			UnityHost.Step();

			Feed(TouchPhase.Began, CENTRE_X, CENTRE_Y);
			Feed(TouchPhase.Moved, CENTRE_X + 50f, CENTRE_Y + 50f);
			Assert.Empty(swipes);
			Feed(TouchPhase.Moved, CENTRE_X + 80f, CENTRE_Y + 80f);
			Assert.Single(swipes);
			Assert.True(swipes[0].IsInDirection(SwipeTouchController.eSwipeDirection.TOP_RIGHT));
			// A direction set made of several flags matches when it contains the swipe's
			// direction.
			Assert.True(swipes[0].IsInDirection(SwipeTouchController.eSwipeDirection.RIGHT | SwipeTouchController.eSwipeDirection.TOP_RIGHT));
			Assert.False(swipes[0].IsInDirection(SwipeTouchController.eSwipeDirection.TOP));

			// The same touch reports again only once its start is reset.
			Feed(TouchPhase.Moved, CENTRE_X + 80f, CENTRE_Y - 100f);
			Assert.Single(swipes);
			swipe.ResetSwipeInitialPosition();
			Feed(TouchPhase.Moved, CENTRE_X - 40f, CENTRE_Y - 100f);
			// After the reset, the move to (-40, -100) is reported as a left swipe.
			Assert.Equal(2, swipes.Count);
			Assert.True(swipes[1].IsInDirection(SwipeTouchController.eSwipeDirection.LEFT));
		}

		[Fact]
		public void ScrollableViewScrollsWithMomentumAndStopsAtItsBounds()
		{
			GameObject view = new GameObject("ScrollView");
			view.AddComponent<BoxCollider>().size = new Vector3(400f, 300f, 1f);
			GameObject content = new GameObject("Content");
			content.transform.parent = view.transform;
			content.AddComponent<BoxCollider>().size = new Vector3(400f, 900f, 1f);
			ScrollableView scrollableView = view.AddComponent<ScrollableView>();
			scrollableView.m_ScrollingObject = content;
			UnityHost.Step();
			// The content is 900 tall and sits at -300, so its top (-300 + 450 = 150) lines up
			// with the top of the 300-tall view (150).
			Assert.Equal(-300f, content.transform.position.y);

			// The first move past 10 pixels starts the drag; the next one scrolls, and the release lets it glide on.
			Feed(TouchPhase.Began, CENTRE_X, CENTRE_Y);
			Feed(TouchPhase.Moved, CENTRE_X, CENTRE_Y + 20f);
			Feed(TouchPhase.Moved, CENTRE_X, CENTRE_Y + 60f);
			// The 40-pixel gap between the two moves scrolls the content from -300 to -260.
			Assert.Equal(-260f, content.transform.position.y, 3);
			Feed(TouchPhase.Ended, CENTRE_X, CENTRE_Y + 60f);
			UnityHost.Step(60);
			float glided = content.transform.position.y;
			// After the release the content keeps gliding for a while and settles between -160 and
			// -140. It then stays put, as the next 30 frames show.
			Assert.InRange(glided, -160f, -140f);
			UnityHost.Step(30);
			Assert.Equal(glided, content.transform.position.y);

			// Dragged past its end, the content stops with its bottom on the view's bottom.
			Feed(TouchPhase.Began, CENTRE_X, CENTRE_Y);
			Feed(TouchPhase.Moved, CENTRE_X, CENTRE_Y + 20f);
			Feed(TouchPhase.Moved, CENTRE_X, CENTRE_Y + 520f);
			Feed(TouchPhase.Ended, CENTRE_X, CENTRE_Y + 520f);
			UnityHost.Step(60);
			// At 300 the content's bottom edge (300 - 450 = -150) rests on the view's bottom edge
			// (-150).
			Assert.Equal(300f, content.transform.position.y, 3);
		}

		[Fact]
		public void SimpleScrollerScrollsWithADragAndEasesToRestWithinItsAnchors()
		{
			GameObject scrollerObject = new GameObject("Scroller");
			scrollerObject.SetActive(false);
			Transform container = new GameObject("Container").transform;
			container.parent = scrollerObject.transform;
			List<Transform> rooms = new List<Transform>();
			for(int i = 0; i < 3; i++)
			{
				Transform room = new GameObject("Room" + i).transform;
				room.parent = container;
				// The rooms are 600 apart, so a container x of -600 * i brings room i to the
				// centre; the last room needs -1200.
				room.localPosition = new Vector3(600f * i, 0f, 0f);
				rooms.Add(room);
			}
			SimpleScroller scroller = scrollerObject.AddComponent<SimpleScroller>();
			scroller.Set("m_ScrollingContainer", container).Set("m_ScrollingAnchors", rooms);
			int scrolled = 0;
			List<int> done = new List<int>();
			scroller.OnScrollerScrolled += () => scrolled++;
			scroller.OnScrollDone += done.Add;
			scrollerObject.SetActive(true);
			UnityHost.Step();

			// The container follows the finger, then carries on and eases to rest with the last room in the centre.
			Feed(TouchPhase.Began, CENTRE_X, CENTRE_Y);
			Feed(TouchPhase.Moved, CENTRE_X - 200f, CENTRE_Y);
			Feed(TouchPhase.Moved, CENTRE_X - 400f, CENTRE_Y);
			Assert.Equal(-400f, container.localPosition.x, 3);
			// Each of the two moves scrolls the container once.
			Assert.Equal(2, scrolled);
			Feed(TouchPhase.Ended, CENTRE_X - 400f, CENTRE_Y);
			UnityHost.Step(5);
			Assert.InRange(container.localPosition.x, -1199f, -401f);
			Assert.Empty(done);
			UnityHost.Step(30);
			Assert.Equal(-1200f, container.localPosition.x, 3);
			// OnScrollDone gives the index of the room the scroller came to rest on, here the last
			// room, 2.
			Assert.Equal(new[] { 2 }, done);

			// Dragged slowly past the first room, it eases back to it.
			Feed(TouchPhase.Began, CENTRE_X, CENTRE_Y);
			// Dragging right past room 0 and then moving just one pixel leaves little speed
			// behind, so the container eases back to 0 and reports index 0.
			Feed(TouchPhase.Moved, CENTRE_X + 1300f, CENTRE_Y);
			Feed(TouchPhase.Moved, CENTRE_X + 1301f, CENTRE_Y);
			Feed(TouchPhase.Ended, CENTRE_X + 1301f, CENTRE_Y);
			UnityHost.Step(35);
			Assert.Equal(0f, container.localPosition.x, 3);
			Assert.Equal(new[] { 2, 0 }, done);
		}

		[Fact]
		public void ActiveStateNotifierReportsChanges()
		{
			GameObject background = new GameObject("Background");
			ActiveStateNotifier notifier = background.AddComponent<ActiveStateNotifier>();
			List<bool> changes = new List<bool>();
			notifier.ActiveStateChanged += changes.Add;

			background.SetActive(false);
			background.SetActive(true);
			// Setting the object active when it already is adds nothing, so there are only two
			// changes.
			background.SetActive(true);

			Assert.Equal(new[] { false, true }, changes);
		}

		/// <summary>
		/// Lays a touch on the screen and lifts it.
		/// </summary>
		private static void Tap(float x, float y)
		{
			Feed(TouchPhase.Began, x, y);
			Feed(TouchPhase.Ended, x, y);
		}

		/// <summary>
		/// Feeds one phase of finger 0's touch (and of finger 1's, when its position is given) and steps a frame.
		/// </summary>
		private static void Feed(TouchPhase phase, float x, float y, int fingerId = 0, float? secondX = null, float? secondY = null)
		{
			// Each call replaces the whole touch set for the frame. The second finger gets the
			// next finger id, and secondY must be given whenever secondX is.
			List<Touch> touches = new List<Touch> { new Touch { fingerId = fingerId, phase = phase, position = new Vector2(x, y) } };
			if(secondX != null)
			{
				touches.Add(new Touch { fingerId = fingerId + 1, phase = phase, position = new Vector2(secondX.Value, secondY.Value) });
			}
			UnityHost.SetTouches(touches.ToArray());
			UnityHost.Step();
		}

		/// <summary>
		/// A button 100 by 100 at the world's centre, seen by the main camera.
		/// </summary>
		private UIButton CreateButton(string name, TouchHandler.Priority priority)
		{
			UIButton button = new GameObject(name).AddComponent<UIButton>();
			button.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(100f, 100f);
			// Of two overlapping buttons, the one with Interface2 priority gets the touch before
			// the one with Interface1.
			return button.Set("m_TouchPriority", priority);
		}

		/// <summary>
		/// Counts the times the buttons it observes fired.
		/// </summary>
		private class ButtonObserver : IObserver
		{
			public int FiredCount;

			public void OnNotify(ISubject aSubject, object aArgs)
			{
				// The subject is cast to UIButton, and only notifications that IsFired accepts are
				// counted.
				if(((UIButton)aSubject).IsFired(aSubject, aArgs))
				{
					FiredCount++;
				}
			}
		}
	}
}
