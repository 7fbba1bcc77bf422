using UnityEngine;

namespace Landano.CYLAVEL.GameScene
{
    [CreateAssetMenu(
        fileName = "DifficultyCurve",
        menuName = "ScriptableObjects/CYLAVEL/DifficultyCurve")]
    public class DifficultyCurve : ScriptableObject
    {
        /// Controls the rate of difficulty increase as the games complete. Input is number of microgames completed and Output is a float "t" that is used to lerp between the min and max value of a target modifier.
        /// It is not recommended to go above 1.0 for any game's input.
        public AnimationCurve m_Curve;
        public AnimationCurve m_AnimationDurationModifierCurve;
    }
}
