/*
 * Runs a hold-to-fly micro game in which a sleeping character flies toward a goal window. It swaps
 * the camera background for a sky colour and keeps a background anchor following the camera.
 * Parallax layers are updated from a progress ratio, and wires are animated through one shared
 * material. On an instant-death collision it plays an electrocution sprite sequence and fails once
 * a timer runs out. On success a linear tween carries the character past the goal's right edge.
 * Initialize captures the camera colour, seeds the random source once and builds the level.
 * ResetState undoes each of these and restores the camera colour.
 */
using System;
using System.Collections.Generic;
using TelraTia;
using TelraTia.LandanoAnimations;
using TelraTia.SeededRandom;
using Landano.CYLAVEL.AudioSystem;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.GameEvents;
using DG.Tweening;
using UnityEngine;

using Random = TelraTia.SeededRandom.Random;

namespace Landano.CYLAVEL.MicroGames
{
	public class SleepFlyingController : HoldToFlyController, ISeed
	{
		#region constants and enums
		private const string SLEEP_PARTICLES_KEY = "SleepParticles";
		/// <summary>
		/// Extra distance beyond the goal's right edge at which the success tween ends.
		/// </summary>
		private const float  GOAL_EDGE_OFFSET = 300;

		private const string MOVING_BACKGROUND_KEY = "MovingBackground";

		/// <summary>
		/// The electrocution plays for one second at ten sprite frames per second before OnFail
		/// runs.
		/// </summary>
		private const float ELECTROCUTE_DURATION = 1;
		private const int ELECTROCUTE_FPS = 10;

		// Animations must be in a sequence of parent body sprite object
		private readonly List<string> ELECTROCUTE_ANIMATION_KEYS = new List<string> ()
		{
			"KaraShock01",
			"KaraShock02"
		};

		private const string KARA_KEY = "Kara";
		private const string KARA_SLEEPING = "KaraSleeping";
		private const string CLIP_RIGHT_REPLACEMENT_SHADER = "Landano Studios/ClipFadeRight";
		private const string CLIP_RIGHT_MAX_KEY = "_Max";
		private const string CLIP_RIGHT_FADERIGHT_KEY = "_FadeRight";
		/// <summary>
		/// Written to the character material's _FadeRight property next to the _Max clip edge.
		/// </summary>
		private const float FADE_RIGHT_VALUE = 50;
		
		private const string LAYOUT_KEY = "Layout";
		private const string ELECTRIC_WIRE_HOLDER_KEY = "ElectricalWires";
		#endregion
		
		[SerializeField]
		protected TapToJumpLevelLayer[]     m_BackgroundLayers;
		[SerializeField]
		protected Color                     m_SkyColour;
		[SerializeField]
		protected Transform                 m_ForegroundScalingAnchor;
		[SerializeField]
		protected Transform                 m_ScreenLeftEdge;
		[SerializeField]
		protected LandanoSpriteSequencer		m_ElectrocuteSequencer;

		/// <summary>
		/// Wire frame rate, which with the frame count also gives the loop length in
		/// UpdateElectricWires.
		/// </summary>
		[SerializeField]
		private float 						m_ElectricWireFPS = 7;
		/// <summary>
		/// Scaled by a random value from 0 to 1 each frame, so the texture's x offset jitters
		/// between this value and zero.
		/// </summary>
		[SerializeField]
		private float						m_ElectricWireSpeed = -12f;
		[SerializeField]
		protected List<Texture>				m_ElectricityAnimationFrames = new List<Texture>();

		#region private and protected
		#region fields
		private Random							m_Random;
		
		private Color							m_CameraClearColour;
		
		private Transform						m_MovingBackgroundAnchor;
		private LandanoSprite						m_KaraSprite;

		private ParticleSystem					m_SleepParticles;
		
		/// <summary>
		/// Ticked in Update on every frame; Electrocute sets its done callback to OnFail.
		/// </summary>
		private Timer 							m_ElectrocuteTimer = new Timer(ELECTROCUTE_DURATION, false);
		
		private Sequence						m_WinSequence;
		
		/// <summary>
		/// Right edge x of the goal bounds, set in LoadLevel. It is used both as the character's
		/// shader clip edge and as the start of the success tween's end point.
		/// </summary>
		private float							m_OpenWindowEdge;

		private int								m_CurrentElectricityFrame;
		private float							m_ElectricWireTime;
		private int								m_PreviousElectricityFrame;
		
		private bool							m_AnimateWires;
		
		private List<LineRenderer>				m_ElectricalLines = new List<LineRenderer>();

		private Material						m_ElectricSharedMaterial;

		/// <summary>
		/// Default loop length, replaced by frame count divided by FPS once wires are found.
		/// </summary>
		private float							m_ElectricAnimLoopDuration = 0.3f;

		private const string 					AMBIANCE_LOOP_SFX = "CYLAVEL_IG_Amb_CityExt";
		private const string 					SNORE_HUM_SFX = "CYLAVEL_SgSf_SnoreHum";
		private const string 					ELECTROCUTED_SFX = "CYLAVEL_SgSf_Electrocuted";
		#endregion
		
		#region properties
		protected override string MicroGameConfigKey 
		{
			get
			{
				return "SleepFlying";
			}
		}
		#endregion
		
		#region methods
		protected override void FixedUpdate ()
		{
			base.FixedUpdate ();
			
			if (m_HasStarted)
			{
				// Progress ratio is one minus the clamped remaining distance over level length.
				// For example, with the goal at x 5000, the camera at 1000 and a length of 8000,
				// the ratio is 1 - 0.5 = 0.5. Once the camera passes the goal, the distance goes
				// negative, clamps to 0 and the ratio is 1.
				UpdateLevel (1 - Mathf.Clamp01 ((m_Goal.transform.position.x - m_MainCameraTransform.position.x)/ m_LevelLength));
			}
		}

		protected void Update ()
		{
			// Runs whether or not play has started, so the electrocution countdown keeps going
			// after m_HasStarted is cleared.
			m_ElectrocuteTimer.Update ();
			
			if (m_AnimateWires)
			{
				UpdateElectricWires ();
			}
		}
		#endregion
		#endregion
		
		#region overrides
		public override void Initialize(AssetVisual visuals, int difficultyIndex, Random random) 
		{
			InitializeCamera ();
			
			base.Initialize(visuals, difficultyIndex, random);
			
			m_HasStarted = false;
		
			// InitializeLevel passes m_Random to every background layer and reads the moving
			// background anchor, so seeding has to happen first.
			SeedRandom (random);

			InitializeLevel (visuals);
			
			m_OnlyFollowVertical = true;
		}
		
		public void SeedRandom(Random random)
		{
			// Only the first call creates the instance. ResetState does not clear it, so later
			// rounds keep the same sequence source.
			if(m_Random == null)
			{
				m_Random = random.GetRandomInstance (this);
			}
		}
		
		public int GetSeedOffset()
		{
			return 0;
		}
		
		public override void ResetState()
		{
			base.ResetState();
			
			// Stops an unfinished success tween so it cannot keep moving the character into the
			// next round.
			if (m_WinSequence != null)
			{
				m_WinSequence.Kill ();
				
				m_WinSequence = null;
			}

			if (m_MovingBackgroundAnchor != null)
			{
				// Puts the anchor back at the origin before dropping the reference, since
				// InitializeLevel and MoveCamera shift it.
				m_MovingBackgroundAnchor.position = Vector3.zero;
			
				m_MovingBackgroundAnchor = null;
			}
			
			m_KaraSprite = null;
			
			m_ElectrocuteSequencer.Stop ();
			
			// A fresh timer replaces the one Electrocute started, so the next round begins with a
			// new countdown.
			m_ElectrocuteTimer = new Timer(ELECTROCUTE_DURATION, false);
			
			m_ElectrocuteSequencer.ClearReferences ();
			
			m_CurrentElectricityFrame = 0;

			// The texture is cleared on the shared material, so every wire that uses it loses the
			// last animation frame.
			if (m_ElectricSharedMaterial != null)
			{
				m_ElectricSharedMaterial.mainTexture = null;
			}
			
			m_AnimateWires = false;

			// AssignVisualReferences appends wires with AddRange. Without this clear, the list
			// would grow across rounds.
			m_ElectricalLines.Clear ();

			m_ElectricSharedMaterial = null;

			ReleaseCamera ();
			
			m_OnlyFollowVertical = true;
		}
		
		public override void OnSuccess()
		{
			// The tween starts before base.OnSuccess, and the sleep particles are paused rather
			// than stopped, so they stay where they were.
			PlaySuccessAnimation ();
			StopLoopingSFX ();
			if (m_SleepParticles != null) m_SleepParticles.Pause ();
			base.OnSuccess();
		}
		
		public override void OnFail()
		{
			StopLoopingSFX ();
			base.OnFail();
		}
		
		protected void StopLoopingSFX()
		{
			GameEventDispatcher.DispatchEvent (new SFXAudioEvent() {Key = "STOP_LOOPING_SFX_EVENT", SFXToCancel = AMBIANCE_LOOP_SFX});
			GameEventDispatcher.DispatchEvent (new SFXAudioEvent() {Key = "STOP_LOOPING_SFX_EVENT", SFXToCancel = SNORE_HUM_SFX});
		}
		#endregion

		#region private and protected

		protected override void SetState (AssetVisual visuals, int difficultyIndex)
		{
			base.SetState (visuals, difficultyIndex);
			InitializeCamera ();
		}

		protected override void AssignVisualReferences(AssetVisual visuals)
		{
			base.AssignVisualReferences(visuals);
			
			m_MovingBackgroundAnchor = visuals.GetAsset<Transform>(MOVING_BACKGROUND_KEY);
			
			m_SleepParticles = visuals.GetAsset<ParticleSystem>(SLEEP_PARTICLES_KEY);
			
			if (m_SleepParticles != null)
			{
				m_SleepParticles.Play ();
			}
			
			m_KaraSprite = visuals.GetAsset<LandanoSprite>(KARA_KEY);
			
			m_KaraSprite.SwitchSprite (KARA_SLEEPING);
		
			m_ElectrocuteSequencer.AssignLandanoSprite (m_KaraSprite);
			
			m_ElectrocuteSequencer.SetSequence (ELECTROCUTE_ANIMATION_KEYS);
			
			m_ElectrocuteSequencer.FramesPerSeconds = ELECTROCUTE_FPS;
			
			// Reading .material gives this renderer its own material instance. The shader swap and
			// clip values therefore touch only the character. The shader is replaced only when the
			// shared material uses a different one.
			Material karaMaterial = m_KaraSprite.MeshRenderer.material;
			
			if (m_KaraSprite.MeshRenderer.sharedMaterial.shader.name != CLIP_RIGHT_REPLACEMENT_SHADER)
			{
				karaMaterial.shader = Shader.Find (CLIP_RIGHT_REPLACEMENT_SHADER);
			}

			karaMaterial.SetFloat(CLIP_RIGHT_MAX_KEY, m_OpenWindowEdge);
			karaMaterial.SetFloat (CLIP_RIGHT_FADERIGHT_KEY, FADE_RIGHT_VALUE);
			
			// Wires are collected only when the level has a Layout child; LineRenderers on
			// inactive objects are included.
			Transform layout = m_Level.transform.Find (LAYOUT_KEY);
			if (layout != null)
			{
				Transform allElectricalWires = layout.Find (ELECTRIC_WIRE_HOLDER_KEY);
				foreach (Transform electricalWire in allElectricalWires)
				{
					LineRenderer[] wires = electricalWire.GetComponentsInChildren<LineRenderer>(true);
					m_ElectricalLines.AddRange (wires);
				}
				
				if (m_ElectricalLines.Count > 0)
				{
					// The first wire's shared material is the one that UpdateElectricWires
					// animates for every wire sharing it.
					m_ElectricSharedMaterial = m_ElectricalLines[0].sharedMaterial;
				}
				
				// Frame count over FPS gives seconds per loop; for example, 6 frames at 7 FPS is
				// about 0.857 s.
				m_ElectricAnimLoopDuration = m_ElectricityAnimationFrames.Count / m_ElectricWireFPS;
				
				m_AnimateWires = true;
			}
		}
		
		protected override void LoadLevel(int difficultyIndex, AssetVisual visuals)
		{
			base.LoadLevel (difficultyIndex, visuals);

			// For example, bounds centred at x 4000 with an x extent of 200 give an edge of 4200.
			m_OpenWindowEdge = m_Goal.bounds.center.x + m_Goal.bounds.extents.x;
		}
		
		protected virtual void InitializeLevel(AssetVisual visuals)
		{
			var camera = CameraManager.Instance.MainCamera;
			
			// Viewport corners (0,0) and (1,1) give the world rectangle the camera sees, which
			// each layer uses to lay itself out.
			Vector3 bottomLeft = camera.ViewportToWorldPoint(Vector3.zero);
			Vector3 topRight = camera.ViewportToWorldPoint(Vector3.one);

			for(var i = 0; i < m_BackgroundLayers.Length; i++)
			{
				m_BackgroundLayers[i].Initialize (visuals, m_LevelLength, bottomLeft, topRight, Vector2.one, m_Random);
			}
			
			Vector3 backgroundPosition = m_MainCameraTransform.position;
			// The anchor takes the camera's x and y but keeps its own depth; MoveCamera repeats
			// this each time the camera moves.
			backgroundPosition.z = m_MovingBackgroundAnchor.position.z;
			m_MovingBackgroundAnchor.position = backgroundPosition;

			// Applies the starting progress ratio at once, before the first FixedUpdate.
			UpdateLevel (1 - Mathf.Clamp01 ((m_Goal.transform.position.x - m_MainCameraTransform.position.x)/ m_LevelLength));
		}
		
		protected virtual void UpdateLevel(float timeRatio)
		{
			for(var i = 0; i < m_BackgroundLayers.Length; i++)
			{
				m_BackgroundLayers[i].UpdateLayer (timeRatio);
			}
		}

		protected override void MoveCamera ()
		{
			base.MoveCamera ();
			
			if (m_HasStarted)
			{
				if (m_MainCameraTransform != null && m_MovingBackgroundAnchor != null)
				{
					Vector3 backgroundPosition = m_MainCameraTransform.position;
					backgroundPosition.z = m_MovingBackgroundAnchor.position.z;
					m_MovingBackgroundAnchor.position = backgroundPosition;
				}
			}
		}
		
		protected void InitializeCamera()
		{
			Camera camera = CameraManager.Instance.MainCamera;
			
			// The old colour is saved before overwriting so ReleaseCamera can put it back.
			m_CameraClearColour = camera.backgroundColor;
			camera.backgroundColor = m_SkyColour;
		}
		
		protected virtual void ReleaseCamera()
		{
			CameraManager.Instance.MainCamera.backgroundColor = m_CameraClearColour;
		}
		
		protected override void OnPlayBegins (State state)
		{
			base.OnPlayBegins (state);
			
			GameEventDispatcher.DispatchEvent (new SFXAudioEvent() {Key = AMBIANCE_LOOP_SFX});
			GameEventDispatcher.DispatchEvent (new SFXAudioEvent() {Key = SNORE_HUM_SFX});
		}
		
		protected override void OnInstantDeathCollision ()
		{
			// Clearing m_HasStarted stops level progress and background following while the
			// electrocution plays out.
			m_HasStarted = false;
			
			Electrocute ();
		}
		
		private void Electrocute()
		{
			GameEventDispatcher.DispatchEvent (new SFXAudioEvent() {Key = ELECTROCUTED_SFX});

			if (m_SleepParticles != null)
			{
				m_SleepParticles.Stop ();
			}

			// Fail is deferred until the timer ends, so the shock animation is seen first.
			m_ElectrocuteTimer.m_OnDone = new Timer.OnDone (OnFail);
			m_ElectrocuteTimer.Start ();
			
			m_ElectrocuteSequencer.Play (0, true);
		}

		private void PlaySuccessAnimation()
		{
			m_WinSequence = DOTween.Sequence ();
			
			// End point lies GOAL_EDGE_OFFSET past the window edge, at the goal's vertical centre
			// and the character's own depth.
			var endPosition = new Vector3(m_OpenWindowEdge + GOAL_EDGE_OFFSET, m_Goal.bounds.center.y, m_MovingObject.transform.position.z);
			// Vector2.Distance ignores depth. Dividing by forward speed keeps the flight speed
			// unchanged; for example, 600 units at 300 per second takes 2 s.
			float distance = Vector2.Distance (m_MovingObject.transform.position, endPosition);
			
			m_WinSequence.Append (m_MovingObject.transform.DOMove (endPosition, (distance / m_ForwardSpeed))).SetEase (Ease.Linear);
			
			m_WinSequence.Play ();
		}


		private void UpdateElectricWires()
		{
			m_ElectricWireTime += Time.deltaTime;

			// The frame index is floor(time × FPS); for example, 0.5 s at 7 FPS is frame 3. When
			// the index reaches the frame count, it wraps to 0, and one loop length is subtracted
			// so the leftover time carries over.
			m_CurrentElectricityFrame = Mathf.FloorToInt (m_ElectricWireTime * m_ElectricWireFPS);
			if(m_CurrentElectricityFrame >= m_ElectricityAnimationFrames.Count)
			{
				m_CurrentElectricityFrame = 0;
				m_ElectricWireTime -= m_ElectricAnimLoopDuration;
			}

			// The offset uses Unity's global random rather than the seeded m_Random, so wire
			// flicker does not affect the seeded sequence.
			m_ElectricSharedMaterial.mainTextureOffset = Vector2.right * m_ElectricWireSpeed * UnityEngine.Random.value;
			// The texture is reassigned only when the frame index changes.
			if (m_PreviousElectricityFrame != m_CurrentElectricityFrame)
			{
				m_ElectricSharedMaterial.mainTexture = m_ElectricityAnimationFrames [m_CurrentElectricityFrame];
			}

			m_PreviousElectricityFrame = m_CurrentElectricityFrame;
		}
		#endregion
	}
}
