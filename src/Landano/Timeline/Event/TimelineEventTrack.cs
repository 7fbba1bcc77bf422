/*
 * Timeline track bound to a GameObject. When its mixer is built, it reads the binding from the
 * owner's PlayableDirector and stores it on each TimelineEventClip, so the clip playables created
 * afterwards can reach it.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Landano.Timeline.Event
{
    [TrackColor(1f, 0f, 1f)]
    [TrackClipType(typeof(TimelineEventClip))]
    [TrackBindingType(typeof(GameObject))]
    public class TimelineEventTrack : TrackAsset
    {
        public override Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            var director = go.GetComponent<PlayableDirector>();
            var trackTarget = director.GetGenericBinding(this) as GameObject;

            foreach (var clip in GetClips())
            {
                var tween = clip.asset as TimelineEventClip;
                // Clips whose asset is not a TimelineEventClip are skipped.
                if (tween)
                {
                    tween.TrackTargetObject = trackTarget;
                }
            }

            // The mixer gets one input for each clip on the track, as the graph requires.
            var playable = ScriptPlayable<TimelineEventMixerBehaviour>.Create(graph, inputCount);
            return playable;
        }
    }
}
