/*
 * Intro state that adds no behaviour to the base intro state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Landano.CYLAVEL.MicroGames
{
    public class ShrinkTheBunnyIntroState : MicroGameIntroState
    {}
}
