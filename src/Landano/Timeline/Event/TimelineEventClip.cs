/*
 * Timeline clip asset that builds a TimelineEventBehaviour playable from template. It then hands
 * that playable the GameObject stored in TrackTargetObject, which TimelineEventTrack fills in
 * before the clips' playables are created.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace Landano.Timeline.Event
{
    [System.Serializable]
    public class TimelineEventClip : PlayableAsset, ITimelineClipAsset
    {
        public TimelineEventBehaviour template = new TimelineEventBehaviour();

        public GameObject TrackTargetObject
        {
            get; set;
        }

        public ClipCaps clipCaps
        {
            // No clip capabilities are declared, so the editor offers no blending, looping, speed
            // or extrapolation for these clips.
            get { return ClipCaps.None; }
        }

        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var playable = ScriptPlayable<TimelineEventBehaviour>.Create(graph, template);
            var behaviour = playable.GetBehaviour();
            behaviour.TargetObject = TrackTargetObject;
            return playable;
        }
    }
}
