/*
 * Runs one tap-to-jump micro game. Initialize sets the camera colour, then builds the foreground
 * and background layers, then the character. The owner then drives the game each frame through
 * UpdateProgress with a time ratio, and taps from the tap input decide whether the character
 * clears a gap or fails. The foreground layer owns the gap geometry and the current piece index,
 * and the controller derives the character's jump distance from its gap width, so the level must
 * be built before the character. A failed tap and falling off the current piece both end in
 * OnFailed, which reports failure to the owner at most once per Initialize.
 */
using TelraTia.LandanoAnimations;
using TelraTia.SeededRandom;
using Landano.CYLAVEL.Common;
using Landano.CYLAVEL.Common.TouchInputs;
using Landano.CYLAVEL.GameScene;
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = TelraTia.SeededRandom.Random;

namespace Landano.CYLAVEL.MicroGames
{
	/// <summary>
	/// Subclasses supply ConfigKey, which selects their speed and jump count in the tap-to-jump
	/// config, and OnPostInitialize, which runs last in Initialize.
	/// </summary>
	public abstract class TapToJumpController : MonoBehaviour, ISeed
	{
		public static class VisualNames
		{
			public const string CHARACTER_ANIMATOR_NAME = "CharacterAnimator";
			public const string CHARACTER_ANCHOR_NAME = "CharacterAnchor";
			public const string SPOT_LIGHT_ANCHOR_NAME_FORMAT = "SpotLightAnchor_{0}";
		}

		/// <summary>
		/// Angular rate of the spotlight sine sweep; at 1 a full swing from MinZ to MaxZ and back
		/// takes about 6.28 seconds.
		/// </summary>
		private const float SPOTLIGHT_SPEED = 1f;
		private static readonly int SPOTLIGHT_MIN_Z_KEY_HASHCODE = SPOTLIGHT_MIN_Z_KEY.GetHashCode();
		private static readonly int SPOTLIGHT_MAX_Z_KEY_HASHCODE = SPOTLIGHT_MAX_Z_KEY.GetHashCode();
		private const string SPOTLIGHT_MIN_Z_KEY = "MinZ";
		private const string SPOTLIGHT_MAX_Z_KEY = "MaxZ";

		public abstract string ConfigKey { get; }

		[SerializeField]
		protected TapTouchController m_TapInput;

		[UnityEngine.Tooltip("This is the extra amount we add to JumpDistance and GapWidth to make sure the character clearly enters the gap on a super early jump")]
		[SerializeField]
		protected float m_FailBufferDistance;

		[SerializeField]
		protected TapToJumpCharacter m_Character;

		[SerializeField]
		protected TapToJumpForeground m_ForegroundLayer;

		[SerializeField]
		protected TapToJumpLevelLayer[] m_BackgroundLayers;

		[SerializeField]
		protected UnityEngine.Color m_SkyColour;

		[SerializeField]
		protected Transform m_ForegroundScalingAnchor;

		[SerializeField]
		protected Transform m_ScreenLeftEdge;

		/// <summary>
		/// Width of the zone before each piece's end where a tap counts; it is also added to the
		/// foreground gap width to get the jump distance.
		/// </summary>
		[SerializeField]
		protected float m_JumpZoneWidth = 200f;

		protected AssetVisual m_MicroGameVisual;
		protected Random m_Random;

		protected int m_DifficultyIndex;

		protected float m_JumpDistance;
		protected float m_LevelLength;

		protected bool m_HasStarted;
		/// <summary>
		/// Set by the last accepted tap; while true, UpdateProgress skips the fall-off check
		/// because the jump started by that tap reports the failure itself.
		/// </summary>
		protected bool m_HasFailedTap;
		protected Action m_OnFailed;
		protected Action<bool> m_OnJump;

		protected float m_CharacterLength;

		protected UnityEngine.Color m_CameraClearColour;

		protected GameRunMicroGameState m_GameRunMicroGameState;
		/// <summary>
		/// Looked up from the scene's game run context on first use and then cached.
		/// </summary>
		protected GameRunMicroGameState CurrentGameRunMicroGameState
		{
			get
			{
				if ( m_GameRunMicroGameState == null )
				{
					m_GameRunMicroGameState = (GameRunMicroGameState)SceneServiceLocator.Instance.GetService<GameRunContext>().GetState( eGameRunStateId.MICROGAME_STATE );
				}

				return m_GameRunMicroGameState;
			}
		}

		protected List<AssetData> m_RotatingSpotlights = new List<AssetData>();

		public float LevelLength { get { return m_LevelLength; } }
		public MinMaxFloat GapLocalMinMax { get { return m_ForegroundLayer.GapLocalMinMax; } }

		// public methods

		protected virtual void Awake()
		{
			// Subscribed for the component's lifetime; OnTapped ignores taps until StartRun has
			// been called.
			m_TapInput.OnTapped += OnTapped;
		}

		protected virtual void Update()
		{
			// Spotlights sweep every frame whether or not the run has started.
			UpdateSpotlights();
		}

		public virtual void Initialize( AssetVisual microGameVisual, Random random, int difficultyIndex, Action onFailed, Action<bool> onJump )
		{
			m_HasStarted = false;
			m_HasFailedTap = false;

			m_MicroGameVisual = microGameVisual;
			// SeedRandom only takes an instance when none is held, so later Initialize calls keep
			// the first one.
			SeedRandom( random );
			m_DifficultyIndex = difficultyIndex;
			m_OnFailed = onFailed;
			m_OnJump = onJump;

			// Order matters: InitializeLevel sets m_JumpDistance and the level length, which
			// InitializeCharacter and the background layers read.
			InitializeCamera();
			InitializeLevel();
			InitializeCharacter();

			OnPostInitialize();
		}

		protected abstract void OnPostInitialize();

		public virtual void Release()
		{
			m_MicroGameVisual = null;
			m_OnJump = null;
			m_OnFailed = null;

			ReleaseLevel();
			ReleaseCamera();
			ReleaseCharacter();
		}

		public virtual void StartRun()
		{
			m_HasStarted = true;
		}

		public virtual void UpdateProgress( float timeRatio )
		{
			UpdateLevel( timeRatio );
			UpdateCharacter( timeRatio );

			// Without a failed tap, the run fails as soon as the character's left edge passes the
			// end of the current piece.
			if ( !m_HasFailedTap && m_ForegroundLayer.HasFallenOffBuilding( m_CharacterLength ) )
			{
				OnFailed();
			}
		}

		public void SeedRandom( Random random )
		{
			if ( m_Random == null )
			{
				m_Random = random.GetRandomInstance( this );
			}
		}

		public int GetSeedOffset()
		{
			return 0;
		}

		public float GetFirstJumpZoneTime()
		{
			// Distance from the first piece's start to where the first jump zone begins. For
			// example, a gap starting at 1000 with a 200 zone and a start at 100 gives 700, and at
			// speed 350 the result is 2.
			float desiredDistanceToZone = ( GapLocalMinMax.Min - m_JumpZoneWidth ) - m_ForegroundLayer.StartingPosition;
			float speed = ConfigLoader.Instance.TapToJumpConfig.GetSpeed( m_DifficultyIndex, ConfigKey ); // This is the speed of the level
			// A zero speed yields an infinite or NaN float rather than an exception.
			return desiredDistanceToZone / speed;
		}

		// protected methods

		protected virtual void InitializeCamera()
		{
			Camera myCamera = CameraManager.Instance.MainCamera;
			// Saved so ReleaseCamera can put the original background colour back.
			m_CameraClearColour = myCamera.backgroundColor;
			myCamera.backgroundColor = m_SkyColour;
		}

		protected virtual void InitializeLevel()
		{
			Camera myCamera = CameraManager.Instance.MainCamera;

			// Viewport (0,0) and (1,1) give the bottom-left and top-right world corners that the
			// layers are built against.
			Vector3 worldMin = myCamera.ViewportToWorldPoint( Vector3.zero );
			Vector3 worldMax = myCamera.ViewportToWorldPoint( Vector3.one );

			int numJumps = ConfigLoader.Instance.TapToJumpConfig.GetNumberOfJumps( m_DifficultyIndex, this.ConfigKey );

			// The foreground is built first, with base length 0 and the scaling anchor's scale;
			// its resulting length is then passed to every background layer.
			m_ForegroundLayer.Initialize( m_MicroGameVisual, 0f, worldMin, worldMax, m_ForegroundScalingAnchor.localScale, m_Random, numJumps, m_JumpZoneWidth, m_FailBufferDistance );
			m_LevelLength = m_ForegroundLayer.LevelLength;

			// JumpDistance is the distance at which the character should jump in order to succesfully make it accross the gap onto the next layer
			m_JumpDistance = m_ForegroundLayer.GapWidth + m_JumpZoneWidth;

			for ( int iter = 0; iter < m_BackgroundLayers.Length; ++iter )
			{
				m_BackgroundLayers[iter].Initialize( m_MicroGameVisual, m_LevelLength, worldMin, worldMax, Vector2.one, m_Random );
			}

			// Same format string as VisualNames.SPOT_LIGHT_ANCHOR_NAME_FORMAT; an empty result
			// leaves UpdateSpotlights with nothing to rotate.
			m_RotatingSpotlights = m_MicroGameVisual.GetAssetList<AssetData>( "SpotLightAnchor_{0}" );
		}

		protected virtual void InitializeCharacter()
		{
			float characterSpeed = ConfigLoader.Instance.TapToJumpConfig.GetSpeed( m_DifficultyIndex, ConfigKey );

			LandanoAnimator characterAnimator = m_MicroGameVisual.GetAsset<LandanoAnimator>( VisualNames.CHARACTER_ANIMATOR_NAME );
			AssetData characterAnchor = m_MicroGameVisual.GetAsset<AssetData>( VisualNames.CHARACTER_ANCHOR_NAME );

			// The width value stored on the character's anchor, read with the level layer's width
			// key; the tap and fall-off checks subtract it from the right edge to find the left
			// edge.
			m_CharacterLength = characterAnchor.GetFloatValue( TapToJumpLevelLayer.WIDTH_KEY_HASHCODE );

			m_Character.Initialize( characterAnchor.transform, characterAnimator, characterSpeed, m_JumpDistance );
		}

		protected virtual void UpdateLevel( float timeRatio )
		{
			m_ForegroundLayer.UpdateLayer( timeRatio );

			for ( int iter = 0; iter < m_BackgroundLayers.Length; ++iter )
			{
				m_BackgroundLayers[iter].UpdateLayer( timeRatio );
			}
		}

		protected virtual void UpdateCharacter( float timeRatio )
		{
			float foregroundPosition = m_ForegroundLayer.CharacterRightPosition;
			m_Character.UpdateCharacter( foregroundPosition );
		}

		protected virtual void UpdateSpotlights()
		{
			// Maps sin into 0..1: at Time.time 0 the value is 0.5, so each spotlight starts
			// halfway between its MinZ and its MaxZ.
			float lerpVal = ( Mathf.Sin( Time.time * SPOTLIGHT_SPEED ) + 1f ) / 2f;
			// x and y stay zero, so each spotlight ends up with only a z rotation.
			Vector3 localEulers = Vector3.zero;
			for ( int iter = 0; iter < m_RotatingSpotlights.Count; iter++ )
			{
				localEulers.z = Mathf.Lerp( m_RotatingSpotlights[iter].GetFloatValue( SPOTLIGHT_MIN_Z_KEY_HASHCODE ),
					m_RotatingSpotlights[iter].GetFloatValue( SPOTLIGHT_MAX_Z_KEY_HASHCODE ), lerpVal );
				m_RotatingSpotlights[iter].transform.localEulerAngles = localEulers;
			}
		}

		protected virtual void ReleaseLevel()
		{
			m_ForegroundLayer.Release();

			for ( int iter = 0; iter < m_BackgroundLayers.Length; ++iter )
			{
				m_BackgroundLayers[iter].Release();
			}

			m_RotatingSpotlights.Clear();
		}

		protected virtual void ReleaseCamera()
		{
			CameraManager.Instance.MainCamera.backgroundColor = m_CameraClearColour;
		}

		protected virtual void ReleaseCharacter()
		{
			m_Character.Release();
		}

		protected virtual void OnTapped( TouchEvent touchEvent, Vector2 worldPosition )
		{
			// Don't jump if the game has either not started, or there are no more foreground pieces to jump to
			if ( m_HasStarted && m_ForegroundLayer.CanJump && m_Character.CanJump )
			{
				// Read before the foreground handles the tap, because a successful tap advances
				// its index and GapLocalMinMax would then describe the next gap.
				float gapStartPosition = m_ForegroundLayer.GapLocalMinMax.Min;
				// False means the tap was outside the jump zone; a failed tap still starts a jump,
				// with OnFailed as its completion callback.
				m_HasFailedTap = !m_ForegroundLayer.OnTapped( m_CharacterLength );

				float foregroundPosition = m_ForegroundLayer.CharacterRightPosition;
				m_Character.Jump( m_HasFailedTap ? new Action( OnFailed ) : null, foregroundPosition, gapStartPosition, m_JumpZoneWidth );

				OnJump();

				CurrentGameRunMicroGameState.HideInstructionText();

				if ( m_OnJump != null )
				{
					// Passes true for a successful jump.
					m_OnJump( !m_HasFailedTap );
				}
			}
		}

		protected virtual void OnFailed()
		{
			m_HasStarted = false;

			if ( m_OnFailed != null )
			{
				// The callback is cleared before it runs, so the fall-off check and a failed
				// jump's callback can't both report a failure.
				Action onFailed = m_OnFailed;
				m_OnFailed = null;

				onFailed();
			}
		}

		protected virtual void OnJump()
		{

		}
	}
}
