using Landano.CYLAVEL.Common;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// A panel shown and hidden by its timeline.
	/// </summary>
	public class TimelineUIPanelTests : GameTest
	{
		/// <summary>
		/// A panel as the game's panels are: it counts its shows' ends.
		/// </summary>
		private class CountingPanel : TimelineUIPanel
		{
			public int Shown;

			protected override void OnShown()
			{
				Shown++;
			}
		}

		[Fact]
		public void ThePanelShowsAndHidesOverItsDurationOrAtOnce()
		{
			// The panel's timeline fades its sprite in over one second.
			GameObject visual = new GameObject("Visual");
			Animator animator = visual.AddComponent<Animator>();
			LandanoSprite sprite = visual.AddComponent<LandanoSprite>();
			AnimationCurve fadeIn = new AnimationCurve();
			fadeIn.AddKey(0f, 0f);
			fadeIn.AddKey(1f, 1f);
			AnimationClip clip = new AnimationClip();
			clip.SetCurve("", typeof(LandanoSprite), "Alpha", fadeIn);
			TimelineAsset timeline = ScriptableObject.CreateInstance<TimelineAsset>();
			AnimationTrack track = timeline.CreateTrack<AnimationTrack>(null, "Animation");
			track.CreateClip(clip);
			GameObject panelObject = new GameObject("Panel");
			PlayableDirector director = panelObject.AddComponent<PlayableDirector>();
			director.playableAsset = timeline;
			director.SetGenericBinding(track, animator);
			CountingPanel panel = panelObject.AddComponent<CountingPanel>();
			panel.Set("m_Director", director);

			panel.HideImmediate();
			Assert.Equal(0f, sprite.Alpha);

			panel.Show(0.5f);
			UnityHost.Step(15);
			Assert.InRange(sprite.Alpha, 0.3f, 0.7f);
			Assert.Equal(0, panel.Shown);
			UnityHost.Step(16);
			Assert.Equal(1f, sprite.Alpha);
			Assert.Equal(1, panel.Shown);

			panel.Hide();
			UnityHost.Step(30);
			Assert.InRange(sprite.Alpha, 0.3f, 0.7f);
			UnityHost.Step(31);
			Assert.Equal(0f, sprite.Alpha);
			Assert.Equal(1, panel.Shown);

			// As the pause menu shows while time is stopped.
			Time.timeScale = 0f;
			panel.Show(-1f);
			Assert.Equal(1f, sprite.Alpha);
			Assert.Equal(2, panel.Shown);
		}
	}
}
