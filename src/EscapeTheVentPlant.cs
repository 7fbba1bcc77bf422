/*
 * Drives one vine obstacle. When it is built with a gate, Show later makes the gate fly up and
 * spin away while the plant springs up from below. Without a gate, the plant is shown at once and
 * nothing moves. The constructor records the gate's pose and the plant's authored height, drops
 * the plant to its hidden height and sets the sprite frame rate. Show starts the particles, tweens
 * and sprite frames. Reset kills the tweens, stops the particles and puts the gate and plant
 * height back.
 */
using Landano.CYLAVEL.Common;
using DG.Tweening;
using UnityEngine;

public class EscapeTheVentPlant
{
    private const float GATE_FLY_ANIMATION_DURATION = .7f;
    private const float GATE_TRAVEL_DISTANCE = 1000f;
    private const float GATE_ROTATION = 360f;

    private const float PLANT_START_POSITION = -350f;
    private const float PLANT_SHOW_ANIMATION_DURATION = .25f;

    private const int ANIMATION_FRAMES_PER_SECONDS = 12;

    public LandanoSpriteSequencer m_SpriteSequencer;
    protected Transform m_Gate;
    protected Transform m_MovingPart;
    protected ParticleSystem m_Particles;

    private Sequence m_GateSequence;
    private Sequence m_PlantSequence;

    private bool m_UseAnimationIntro = true;
    private bool m_IsShowing;

    private Vector3 m_GateStartLocalPosition;
    private Vector3 m_GateStartLocalRotation;
    private float m_MovingPartEndLocalPosition;

    public EscapeTheVentPlant(Transform movingPart, Transform gate, LandanoSpriteSequencer spriteSequencer, ParticleSystem particles = null)
    {
        m_Gate = gate;
        // A null gate is what turns the intro off; HasAnimationIntro reports this to callers
        // deciding whether to call Show themselves.
        m_UseAnimationIntro = m_Gate != null;

        if (m_UseAnimationIntro)
        {
            m_GateStartLocalPosition = m_Gate.localPosition;
            m_GateStartLocalRotation = m_Gate.localEulerAngles;
        }

        m_MovingPart = movingPart;
        // The authored y is kept as the plant's shown height: Show tweens back to it and Reset
        // restores it.
        m_MovingPartEndLocalPosition = m_MovingPart.localPosition.y;
        // With a gate, the plant starts hidden at y -350. Without one, its y is rewritten
        // unchanged, so it stays where it was placed.
        float yStartPosition = m_Gate != null ? PLANT_START_POSITION : m_MovingPart.localPosition.y;
        m_MovingPart.localPosition = new Vector3(m_MovingPart.localPosition.x, yStartPosition, m_MovingPart.localPosition.z);

        m_SpriteSequencer = spriteSequencer;
        m_SpriteSequencer.FramesPerSeconds = ANIMATION_FRAMES_PER_SECONDS;

        m_IsShowing = false;

        m_Particles = particles;

        // Obstacles without a gate have no reveal of their own, so their particles and sprite
        // frames start here at construction.
        if (!m_UseAnimationIntro)
        {
            Show();
        }
    }

    public bool HasAnimationIntro
    {
        get
        {
            return m_UseAnimationIntro;
        }
    }
    public void Show(float speedModifier = 1f)
    {
        if (!m_IsShowing)
        {
            if (m_Particles != null)
            {
                m_Particles.Play();
            }

            if (m_UseAnimationIntro)
            {
                m_GateSequence = DOTween.Sequence();

                m_GateSequence.Append(
                    m_Gate.DOLocalMoveY(
                        m_Gate.localPosition.y + GATE_TRAVEL_DISTANCE,
                        GATE_FLY_ANIMATION_DURATION));

                // LocalAxisAdd adds 360 degrees about local z over the same 0.7 seconds as the
                // 1000-unit rise, giving one full spin while the gate flies off.
                m_GateSequence.Join(
                    m_Gate.DOLocalRotate(
                        Vector3.forward * GATE_ROTATION,
                        GATE_FLY_ANIMATION_DURATION,
                        RotateMode.LocalAxisAdd));

                m_GateSequence.Play();

                m_PlantSequence = DOTween.Sequence();

                // SetEase is called on what Append returns, which is the sequence itself. So
                // InOutQuint shapes the whole plant timeline, not only the 0.25-second rise from
                // -350 to the stored height.
                m_PlantSequence.Append(
                    m_MovingPart.DOLocalMoveY(
                        m_MovingPartEndLocalPosition,
                        PLANT_SHOW_ANIMATION_DURATION))
                        .SetEase(Ease.InOutQuint);

                // The squash to scale (0.7, 1.5, 1) over 0.125 seconds starts together with the
                // rise. The return to scale 1 with a bounce ease is appended after the rise ends,
                // at 0.25 seconds.
                m_PlantSequence.Join(
                    m_MovingPart.DOScale(
                        new Vector3(GATE_FLY_ANIMATION_DURATION, 1.5f, 1f),
                        .125f))
                        .Append(
                            m_MovingPart.DOScale(new Vector3(1f, 1f, 1f),
                                                 .125f)
                                        .SetEase(Ease.OutBounce));

                m_PlantSequence.Play();
            }

            m_SpriteSequencer.Play();
        }
    }

    public void Reset()
    {
        m_IsShowing = false;
        if (m_GateSequence != null)
        {
            m_GateSequence.Kill();
            m_GateSequence = null;
        }

        if (m_PlantSequence != null)
        {
            m_PlantSequence.Kill();
            m_PlantSequence = null;
        }

        if (m_Particles != null)
        {
            m_Particles.Stop();
        }

        // Only obstacles with an intro moved their transforms, so only they get their gate pose
        // and plant height restored.
        if (m_UseAnimationIntro)
        {
            m_Gate.localPosition = m_GateStartLocalPosition;
            m_Gate.localEulerAngles = m_GateStartLocalRotation;
            Vector3 localPosition = m_MovingPart.localPosition;
            localPosition.y = m_MovingPartEndLocalPosition;
            m_MovingPart.localPosition = localPosition;
        }
    }
}
