/*
 * Game event contract exposing only a settable string key.
 */
using UnityEngine;

namespace Landano.CYLAVEL.GameEvents
{
    public interface IGameEvent
    {
        string Key { get; set; }
    }
}
