/*
 * Drives the visuals of a tap-mash race. Tap progress moves Supergirl across a range bounded by
 * two anchors, while Superman is placed by a ratio given from outside. A cloud texture scrolls
 * with elapsed time, and pooled horizontal speed lines cross the screen from right to left.
 * Initialize resolves every visual asset and caches the ranges and screen bounds, so it must run
 * before any update or slow-down call; Release drops those references. The intro, success and fail
 * states call back into it to keep speed lines moving and to nudge both characters forward outside
 * the play state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using DG.Tweening;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.GameEvents;

namespace Landano.CYLAVEL.MicroGames
{
	public class RaceSupermanController : TapMashController
	{
		/// <summary>
		/// Texture offset units per second. Because the offset wraps with modulo 1, a value of 10
		/// loops the cloud texture ten times per second.
		/// </summary>
		private const float CLOUD_SCROLL_SPEED = 10.0f;
		/// <summary>
		/// Local-space distance that both characters glide forward, over SLOW_DOWN_TIME seconds,
		/// when ApplySlowDownMomentum runs.
		/// </summary>
		private const float SLOW_DOWN_MOVE_BY = 100.0f;
		private const float SLOW_DOWN_TIME = 0.2f;
		private const string WIND_SFX = "CYLAVEL_Sg_Rce_Wind";
		public static class VisualNames
		{
			public const string SUPERGIRL_PARENT_NAME = "SupergirlParent";
			public const string SUPERMAN_PARENT_NAME = "SupermanParent";
			public const string SUPERGIRL_ANIMATION_NAME = "Supergirl_Race";
			public const string SUPERMAN_ANIMATION_NAME = "Superman_Race";
			public const string SCROLLABLE_CLOUD_NAME = "ScrollingCloud";
			public const string SPEED_LINES_NAME_FORMAT = "Line_{0}";
		}
		[SerializeField]
		private RepositionToResizeCam[] m_Repositioners;
		[SerializeField]
		private Transform m_SupergirlLeftAnchor;
		[SerializeField]
		private Transform m_SupergirlRightAnchor;
		[SerializeField]
		private Transform m_SupermanLeftAnchor;
		[SerializeField]
		private Transform m_SupermanRightAnchor;
		/// <summary>
		/// Z depths for speed lines; each spawned line picks one by random index.
		/// </summary>
		[SerializeField]
		private float[] m_SpeedLineDepths;
		[Header("Speed Lines")]
		[SerializeField]
		private MinMaxFloat m_SpeedLineWidth = new MinMaxFloat(200.0f, 600.0f);
		[SerializeField]
		private MinMaxFloat m_SpeedLineHeight = new MinMaxFloat(4.0f, 20.0f);
		[SerializeField]
		private MinMaxFloat m_SpeedLineSpeed = new MinMaxFloat(600.0f, 2000.0f);
		[SerializeField]
		private MinMaxFloat m_SpeedLineInterval = new MinMaxFloat(0.05f, 0.2f);

		/// <summary>
		/// Only x is rewritten each frame, so y stays at 1 from this initial value.
		/// </summary>
		private Vector2 m_CloudOffset = Vector2.one;
		private AssetData m_Supergirl;
		private AssetData m_Superman;
		private MeshRenderer m_ScrollableCloud;
		private List<Transform> m_SpeedLines;
		/// <summary>
		/// Lines currently on screen, each with its speed and spawn time so its position can be
		/// recomputed from time.
		/// </summary>
		private List<sSpeedLine> m_ActiveSpeedLines = new List<sSpeedLine>();
		private MinMaxFloat m_SupergirlRange;
		private MinMaxFloat m_SupermanRange;
		/// <summary>
		/// Supergirl's world x at the last tap, used as the start point of the eased move toward
		/// the new progress position.
		/// </summary>
		private float m_LastTappedPositionX;
		private float m_NextSpeedLineTime;
		private Vector2 m_ScreenMin;
		private Vector2 m_ScreenMax;

		public override string ConfigKey
		{
			get { return "RaceSuperman"; }
		}

		public override void Initialize(MicroGameContext context, AssetVisual microGameVisual,
			TelraTia.SeededRandom.Random random, int difficultyIndex, Action onSuccess)
		{
			base.Initialize(context, microGameVisual, random, difficultyIndex, onSuccess);

			// Both character parents are fetched by the hash of their name plus the hash of the
			// AssetData type name, then cast with as, so an asset of another type yields null.
			int assetDescriptionHashCode = typeof(AssetData).ToString().GetHashCode();
			m_Supergirl = microGameVisual.GetAsset(VisualNames.SUPERGIRL_PARENT_NAME.GetHashCode(), assetDescriptionHashCode) as AssetData;
			m_Superman = microGameVisual.GetAsset(VisualNames.SUPERMAN_PARENT_NAME.GetHashCode(), assetDescriptionHashCode) as AssetData;

			m_ScrollableCloud = microGameVisual.GetAsset<MeshRenderer>(VisualNames.SCROLLABLE_CLOUD_NAME);

			m_SpeedLines = microGameVisual.GetAssetList<Transform>(VisualNames.SPEED_LINES_NAME_FORMAT);
			// Every pooled line starts hidden, because an inactive line is what the spawner treats
			// as free.
			for (int i = 0; i < m_SpeedLines.Count; ++i)
			{
				m_SpeedLines[i].gameObject.SetActive(false);
			}

			// The repositioners are refreshed before any anchor position is read, so the ranges
			// below use the refreshed positions.
			for (int i = 0; i < m_Repositioners.Length; ++i)
			{
				m_Repositioners[i].Refresh(false);
			}

			// Each range is inset by half the character's width so the centre stays inside the
			// anchors. For example, anchors at x=0 and x=1000 with a width of 200 give a range of
			// 100 to 900. A missing width reads as 0, so the range then equals the anchors.
			float supergirlHalfWidth = m_Supergirl.GetFloatValue(TapToJumpLevelLayer.WIDTH_KEY_HASHCODE, 0.0f) / 2.0f;
			m_SupergirlRange = new MinMaxFloat(
				m_SupergirlLeftAnchor.position.x + supergirlHalfWidth,
				m_SupergirlRightAnchor.position.x - supergirlHalfWidth);

			float supermanHalfWidth = m_Superman.GetFloatValue(TapToJumpLevelLayer.WIDTH_KEY_HASHCODE, 0.0f) / 2.0f;
			m_SupermanRange = new MinMaxFloat(
				m_SupermanLeftAnchor.position.x + supermanHalfWidth,
				m_SupermanRightAnchor.position.x - supermanHalfWidth);

			// Start both characters at their minimum positions
			UpdateSuperman(0.0f);

			Vector3 position = m_Supergirl.transform.position;
			position.x = m_SupergirlRange.Min;
			m_Supergirl.transform.position = position;

			// Cache the screen boundaries for spawning speed lines and updating their positions
			Camera mainCamera = CameraManager.Instance.MainCamera;
			m_ScreenMin = mainCamera.ViewportToWorldPoint(Vector3.zero);
			m_ScreenMax = mainCamera.ViewportToWorldPoint(Vector3.one);

			// Set far in the past so the first UpdateSpeedLines call spawns a line at once.
			m_NextSpeedLineTime = -9999.0f;
		}

		public override void Release()
		{
			base.Release();

			m_Supergirl = null;
			m_Superman = null;
			m_ScrollableCloud = null;
			m_SpeedLines.Clear();
			m_ActiveSpeedLines.Clear();
		}

		/// <summary>
		/// A ratio of 0 places Superman at his range minimum and 1 at his maximum; Mathf.Lerp
		/// clamps values outside 0 to 1.
		/// </summary>
		public void UpdateSuperman(float ratio)
		{
			Vector3 position = m_Superman.transform.position;
			position.x = Mathf.Lerp(m_SupermanRange.Min, m_SupermanRange.Max, ratio);
			m_Superman.transform.position = position;
		}

		/// <summary>
		/// Keeps speed lines moving outside the play state by adding the state's own time to the
		/// last play-state elapsed time, so lines spawned during play continue without a jump. In
		/// the outro (the default), no new lines spawn; with outro false, spawning continues.
		/// </summary>
		public void UpdateSpeedLinesNonPlayState(float elapsedTime, bool outro = true)
		{
			if (outro)
			{
				// Doubling makes the remaining lines leave twice as fast: 0.5 s into the outro,
				// they sit where 1 s would have put them.
				elapsedTime *= 2.0f;
			}
			UpdateSpeedLines(m_LastElapsedTime + elapsedTime, !outro);
		}

		public void ApplySlowDownMomentum()
		{
			// Each target is the current local x plus the fixed distance, so a nudge issued
			// mid-tween starts from wherever the character is.
			float localPositionX = m_Supergirl.transform.localPosition.x + SLOW_DOWN_MOVE_BY;
			m_Supergirl.transform.DOLocalMoveX(localPositionX, SLOW_DOWN_TIME).SetEase(Ease.OutQuad);
			localPositionX = m_Superman.transform.localPosition.x + SLOW_DOWN_MOVE_BY;
			m_Superman.transform.DOLocalMoveX(localPositionX, SLOW_DOWN_TIME).SetEase(Ease.OutQuad);
		}

		protected override void UpdateVisualProgress()
		{
			// Offset supergirl
			if (m_LastTapTime >= 0.0f)
			{
				// Eases from the position at the last tap toward the position for the current
				// completion ratio over m_TapLerpTime. Halfway through, OutQuad gives an alpha of
				// 0.75, so Supergirl has covered three quarters of the gap.
				float lerpAlpha = Mathf.Clamp01((m_LastElapsedTime - m_LastTapTime) / m_TapLerpTime);
				lerpAlpha = DG.Tweening.Core.Easing.EaseManager.Evaluate(Ease.OutQuad, null, lerpAlpha, 1.0f, 0.0f, 0.0f);
				float newPositionX = Mathf.Lerp(m_SupergirlRange.Min, m_SupergirlRange.Max, m_TapInput.CompletionRatio);
				Vector3 position = m_Supergirl.transform.position;
				position.x = Mathf.Lerp(m_LastTappedPositionX, newPositionX, lerpAlpha);
				m_Supergirl.transform.position = position;
			}

			// Scroll background clouds
			m_CloudOffset.x = (m_LastElapsedTime * CLOUD_SCROLL_SPEED) % 1.0f;
			// Writing to sharedMaterial changes the material asset that every renderer using it
			// shares, not a per-renderer copy.
			m_ScrollableCloud.sharedMaterial.mainTextureOffset = m_CloudOffset;

			// Update speed lines
			UpdateSpeedLines(m_LastElapsedTime);
		}

		protected override void OnTapped()
		{
			m_Context.StopHandHint();

			// The current position is captured, even mid-ease, so each tap starts a fresh ease
			// from where Supergirl actually is instead of jumping.
			m_LastTappedPositionX = m_Supergirl.transform.position.x;
		}

		protected override void OnSucceeded()
		{
			base.OnSucceeded();
			// Stops the looping wind sound that the intro state started; OnFailed does the same.
			GameEventDispatcher.DispatchEvent(new SFXAudioEvent()
			{
				Key = "STOP_LOOPING_SFX_EVENT",
				SFXToCancel = WIND_SFX
			});
		}

		public override void OnFailed()
		{
			base.OnFailed();
			GameEventDispatcher.DispatchEvent(new SFXAudioEvent()
			{
				Key = "STOP_LOOPING_SFX_EVENT",
				SFXToCancel = WIND_SFX
			});
		}

		/// <summary>
		/// Each line's position is recomputed from its spawn time instead of accumulated per frame,
		/// so any clock, including the doubled outro time, places lines directly. A line starts
		/// just off the right edge and moves left at its negative speed.
		/// </summary>
		private void UpdateSpeedLines(float elapsedTime, bool spawnNewLines = true)
		{
			// Move all active lines, flagging ones that have finished updating
			bool isRemovalRequired = false;
			for (int i = 0; i < m_ActiveSpeedLines.Count; ++i)
			{
				Transform speedLine = m_ActiveSpeedLines[i].LineObject;
				float halfWidth = speedLine.localScale.x / 2.0f;
				// This is the spawn x: the right screen edge plus half the line's width, which
				// keeps the whole line off screen.
				float leftConstraint = m_ScreenMax.x + halfWidth;
				Vector3 moveAmount = speedLine.localPosition;
				float totalTimeSpentActive = elapsedTime - m_ActiveSpeedLines[i].StartTime;
				// For example, with a speed of -1000 and 0.5 s active, x is the spawn x minus 500.
				moveAmount.x = leftConstraint + totalTimeSpentActive * m_ActiveSpeedLines[i].Speed;
				speedLine.localPosition = moveAmount;

				// Once the line's right end has passed the left screen edge, it is hidden and
				// becomes free in the pool again.
				if (moveAmount.x <= m_ScreenMin.x - halfWidth)
				{
					speedLine.gameObject.SetActive(false);
					isRemovalRequired = true;
				}
			}

			// Only remove those in a frame where a line has finished
			if (isRemovalRequired)
			{
				// Finished lines are found by their inactive flag, and the scan runs only in
				// frames where at least one line finished.
				m_ActiveSpeedLines.RemoveAll(x => !x.LineObject.gameObject.activeSelf);
			}

			// Only spawn lines if we are allowed to, and the time is right
			if (spawnNewLines && (elapsedTime >= m_NextSpeedLineTime))
			{
				// The first hidden pooled line is reused. If none is free, m_NextSpeedLineTime is
				// left unchanged, so the next call tries again.
				Transform inactiveLine = m_SpeedLines.Find(x => !x.gameObject.activeSelf);

				if (inactiveLine == null)
				{
					// This isn't a failure, just a "we'll try again next frame"
					return;
				}

				// Reinit the found line
				inactiveLine.gameObject.SetActive(true);
				// The speed is negated so lines travel leftward.
				float speed = -m_Random.Range(m_SpeedLineSpeed.Min, m_SpeedLineSpeed.Max);
				inactiveLine.localScale = new Vector3(
					m_Random.Range(m_SpeedLineWidth.Min, m_SpeedLineWidth.Max),
					m_Random.Range(m_SpeedLineHeight.Min, m_SpeedLineHeight.Max),
					1.0f);
				// The line is placed just off the right edge, at a random height between the
				// bottom and top of the screen.
				inactiveLine.localPosition = new Vector3(
					m_ScreenMax.x + (inactiveLine.localScale.x / 2.0f),
					m_Random.Range(m_ScreenMin.y, m_ScreenMax.y),
					m_SpeedLineDepths[m_Random.Range(0, m_SpeedLineDepths.Length)]);

				// Activate
				m_ActiveSpeedLines.Add(new sSpeedLine(inactiveLine, speed, elapsedTime));

				// Next time we can spawn one
				m_NextSpeedLineTime = elapsedTime + m_Random.Range(m_SpeedLineInterval.Min, m_SpeedLineInterval.Max);
			}
		}

		/// <summary>
		/// A snapshot of one active line. Its position is always spawn x plus (now minus StartTime)
		/// times Speed.
		/// </summary>
		private struct sSpeedLine
		{
			public Transform LineObject;
			public float Speed;
			public float StartTime;

			public sSpeedLine(Transform lineObject, float speed, float startTime)
			{
				LineObject = lineObject;
				Speed = speed;
				StartTime = startTime;
			}
		}
	}
}
