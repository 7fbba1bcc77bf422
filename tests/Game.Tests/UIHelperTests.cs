/*
 * Checks the UI helper components by building each on a fresh object with its fields set,
 * activating it and stepping a frame. The test then reads back the text mesh, the transform or the
 * collected callbacks. Bounded text is measured with the placeholder font's glyph and line sizes.
 * Multiline text must wrap at spaces and shrink until both width and height fit a 2 by 0.3 box.
 * Single-line text shrinks to its width but stops at its minimum. The anchor and panel tests check
 * where a transform ends up and when the panel reports.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The UI helpers: text bounded to its box, anchors picked by aspect ratio, sliding panels.
	/// </summary>
	public class UIHelperTests : GameTest
	{
		/// <summary>
		/// A glyph of the placeholder font advances 8 pixels, a line is 16, at ten pixels to the unit.
		/// </summary>
		private const float GLYPH_WIDTH = 0.8f;
		private const float LINE_HEIGHT = 1.6f;
		/// <summary>
		/// 59 characters: at the default size 0.1 one line would be 59 × 0.8 × 0.1 = 4.72 wide,
		/// more than twice the box's 2, so each test that sets it must shrink it.
		/// </summary>
		private const string TEXT = "the quick brown fox jumps over the lazy dog again and again";

		[Fact]
		public void MultilineTextWrapsAndShrinksToItsBox()
		{
			BoundedText bounded = CreateBoundedText(true, 0.02f);
			TextMesh mesh = bounded.GetComponent<TextMesh>();

			bounded.UpdateText(TEXT);

			string[] lines = mesh.text.Split('\n');
			Assert.True(lines.Length > 1);
			// Joining the lines with spaces gives the text back, so wrapping only turns spaces
			// into line breaks and drops no words.
			Assert.Equal(TEXT, string.Join(" ", lines));
			Assert.True(mesh.characterSize < 0.1f);
			// Each line must fit the 2-unit width, and all lines together the 0.3-unit height, at
			// the chosen size.
			Assert.All(lines, line => Assert.True(line.Length * GLYPH_WIDTH * mesh.characterSize <= 2f));
			Assert.True(lines.Length * LINE_HEIGHT * mesh.characterSize <= 0.3f);
			// CurrentText reports the wrapped text as shown, not the string passed in.
			Assert.Equal(mesh.text, bounded.CurrentText);
		}

		[Fact]
		public void SingleLineTextShrinksByItsWidthButNotBelowItsMinimum()
		{
			BoundedText bounded = CreateBoundedText(false, 0.02f);
			TextMesh mesh = bounded.GetComponent<TextMesh>();
			bounded.UpdateText(TEXT);
			Assert.Equal(TEXT, mesh.text);
			// Fitted to the width: 2 / (59 × 0.8) ≈ 0.0424, above the 0.02 minimum, so the line
			// fills exactly 2 units.
			Assert.Equal(2f, TEXT.Length * GLYPH_WIDTH * mesh.characterSize, 3);

			// Text set straight on the mesh is fitted again from the default size, at the end of the frame.
			mesh.text = "short";
			UnityHost.Step();
			// "short" at the default size is 5 × 0.8 × 0.1 = 0.4 wide, which fits, so the size
			// returns to 0.1.
			Assert.Equal(0.1f, mesh.characterSize, 5);

			BoundedText limited = CreateBoundedText(false, 0.05f);
			limited.UpdateText(TEXT);
			// Here the width fit of about 0.0424 lies below the 0.05 minimum, so the size stays at
			// 0.05 and the line is 59 × 0.8 × 0.05 = 2.36 wide.
			Assert.Equal(0.05f, limited.GetComponent<TextMesh>().characterSize, 5);
		}

		[Fact]
		public void AnchorGoesToTheAnchorOfTheClosestAspectRatio()
		{
			Camera camera = new GameObject("Main Camera").AddComponent<Camera>();
			// A 4:3 camera matches the 4:3 entry exactly, so both anchors below pick square.
			camera.aspect = 4f / 3f;
			new GameObject("CameraManager").AddComponent<CameraManager>().Set("m_MainCamera", camera);
			Transform wide = new GameObject("16:9").transform;
			Transform square = new GameObject("4:3").transform;
			square.position = new Vector3(5f, 2f, 0f);
			Transform tall = new GameObject("2:1").transform;
			Transform sibling = new GameObject("Parent").transform;

			// Without keeping its parent, the anchor becomes a child of the chosen transform at
			// zero local offset.
			AnchorOnAspectRatio reparented = CreateAnchor("Reparented", null, wide, square, tall, false);
			Assert.Same(square, reparented.transform.parent);
			Assert.Equal(Vector3.zero, reparented.transform.localPosition);
			Assert.Same(square, reparented.SelectedAnchor);

			// Keeping its parent, it stays under sibling and takes only the chosen transform's
			// world position, (5, 2, 0).
			AnchorOnAspectRatio moved = CreateAnchor("Moved", sibling, wide, square, tall, true);
			Assert.Same(sibling, moved.transform.parent);
			Assert.Equal(square.position, moved.transform.position);
			Assert.Same(square, moved.SelectedAnchor);
		}

		[Fact]
		public void PanelSlidesToItsHiddenPlaceAndReportsWhenThere()
		{
			UIPanel panel = new GameObject("Panel").AddComponent<UIPanel>();
			panel.transform.localPosition = new Vector3(1f, 2f, 0f);
			// The hidden place is the start plus this difference: (1, 2, 0) + (0, -10, 0) = (1,
			// -8, 0).
			panel.m_HiddenPositionDiff = new Vector3(0f, -10f, 0f);
			panel.m_AnimationDuration = 0.5f;
			List<bool> completions = new List<bool>();
			panel.PanelAnimationComplete = completions.Add;

			panel.Hide(true, true, false);
			UnityHost.Step(15);
			// After 15 frames, a quarter second, the slide is halfway: 2 + 0.5 × -10 = -3.
			Assert.Equal(-3f, panel.transform.localPosition.y, 1);
			Assert.Empty(completions);
			UnityHost.Step(16);
			Assert.Equal(new Vector3(1f, -8f, 0f), panel.transform.localPosition);
			// The finished hide reports true, once.
			Assert.Equal(new[] { true }, completions);

			panel.Show(true, true, false);
			UnityHost.Step(31);
			Assert.Equal(new Vector3(1f, 2f, 0f), panel.transform.localPosition);
			panel.HideImmediate(false);
			Assert.Equal(new Vector3(1f, -8f, 0f), panel.transform.localPosition);
			// The slide back added no entry; HideImmediate(false) jumps straight to the hidden
			// place and reports false.
			Assert.Equal(new[] { true, false }, completions);
		}

		/// <summary>
		/// A text of character size 0.1 in a box 2 wide and 0.3 high, as a scene holds it.
		/// </summary>
		private static BoundedText CreateBoundedText(bool multiline, float minimumSize)
		{
			GameObject gameObject = new GameObject("Label");
			// Components are added while inactive so BoundedText's activation sees its fields
			// already set; the step lets its first frame run before the test writes text.
			gameObject.SetActive(false);
			gameObject.AddComponent<TextMesh>().characterSize = 0.1f;
			gameObject.AddComponent<BoxCollider>().size = new Vector3(2f, 0.3f, 1f);
			BoundedText bounded = gameObject.AddComponent<BoundedText>();
			bounded.m_IsMultiline = multiline;
			bounded.m_CharacterSizeMin = minimumSize;
			bounded.m_MultilineCharacterSizeStep = 0.005f;
			gameObject.SetActive(true);
			UnityHost.Step();
			return bounded;
		}

		private static AnchorOnAspectRatio CreateAnchor(string name, Transform parent, Transform wide, Transform square, Transform tall, bool keepParent)
		{
			GameObject gameObject = new GameObject(name);
			gameObject.transform.parent = parent;
			// Inactive for the same reason: the anchor info must be in place before the
			// component's activation and first frame run.
			gameObject.SetActive(false);
			AnchorOnAspectRatio anchor = gameObject.AddComponent<AnchorOnAspectRatio>();
			anchor.Set("m_AnchorInfo", new[]
			{
				new AnchorOnAspectRatio.AnchorInfo { AspectRatio = new Vector2(16f, 9f), AnchorForAspect = wide, IsKeepParent = keepParent },
				new AnchorOnAspectRatio.AnchorInfo { AspectRatio = new Vector2(4f, 3f), AnchorForAspect = square, IsKeepParent = keepParent },
				new AnchorOnAspectRatio.AnchorInfo { AspectRatio = new Vector2(2f, 1f), AnchorForAspect = tall, IsKeepParent = keepParent }
			});
			gameObject.SetActive(true);
			UnityHost.Step();
			return anchor;
		}
	}
}
