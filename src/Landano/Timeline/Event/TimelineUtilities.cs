/*
 * Shared constants for the timeline event code: a tag string, a sentinel method key, a key
 * separator, the value types listed as supported, and binding flags that limit reflection to
 * public instance members.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Landano.Timeline.Event
{
    public static class TimelineUtilities
    {
        public const string DEBUDGE_TAG = "Timeline";

        public const string INVALID_METHOD_KEY = "none";

        public const char KEY_SPLIT_CHAR = '.';

        public static readonly List<System.Type> SUPPORTED_TYPES = new System.Type[]
        {
            typeof(string),
            typeof(float),
            typeof(int),
            typeof(bool),
        }.ToList();

        public static readonly BindingFlags METHOD_BINDING_FLAGS = BindingFlags.Instance | BindingFlags.Public;
    }
}
