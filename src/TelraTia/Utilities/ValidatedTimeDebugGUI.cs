/*
 * Fills the screen with ValidatedTime's status text, coloured green while the time is trusted and
 * red otherwise.
 */
using UnityEngine;

namespace TelraTia.Utilities
{
    public class ValidatedTimeDebugGUI : MonoBehaviour
    {
        GUIStyle m_BoxStyle;

        GUIStyle BoxStyle
        {
            // The style is built lazily inside OnGUI, where GUI.skin may be read. The font size is
            // fixed at that point, so a height of 1080 gives 1080 / 50 = 21.6, rounded to 22.
            get { return (m_BoxStyle ?? (m_BoxStyle = CreateBoxStyle())); }
        }

        void OnGUI()
        {
            BoxStyle.normal.textColor = ValidatedTime.IsTrusted ? Color.green : Color.red;
            GUILayout.Box(ValidatedTime.Instance.ToString(), BoxStyle, GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true), GUILayout.Width(Screen.width), GUILayout.Height(Screen.height));
        }

        static GUIStyle CreateBoxStyle()
        {
            var boxStyle = new GUIStyle(GUI.skin.box) { alignment = TextAnchor.LowerCenter, fontSize = Mathf.RoundToInt(Screen.height / 50f), fontStyle = FontStyle.Bold, richText = true };

            return boxStyle;
        }
    }
}
