/*
 * Button contract reporting selection and press changes through four events, each passing the
 * raising button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TelraTia.BelnoTra
{
    public interface IBUIButton
    {
        event Action<IBUIButton> Deselected;
        event Action<IBUIButton> Pressed;
        event Action<IBUIButton> Released;
        event Action<IBUIButton> Selected;
    }
}
