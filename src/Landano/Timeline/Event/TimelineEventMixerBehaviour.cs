/*
 * Empty mixer behaviour; TimelineEventTrack creates it with one input per clip.
 */
using UnityEngine;
using UnityEngine.Playables;

namespace Landano.Timeline.Event
{
    public class TimelineEventMixerBehaviour : PlayableBehaviour
    {
    }
}
