/*
 * Holds ValidatedTime's settings: an error margin, six hours by default, and a refresh interval,
 * 300 by default. LoadFromJsonFile replaces both from the configuration data when that data is
 * present. Key returns the name "ValidatedTime" to the base class.
 */
using System;

using TelraTia.Configurations;
using TelraTia.JsonUtilities;

namespace TelraTia.Utilities
{
    public class ValidatedTimeConfiguration : SwrveDynamicConfiguration
    {
        private static class Defaults
        {
            public static readonly TimeSpan ERROR_MARGIN = new TimeSpan(6, 0, 0);
            public static readonly int REFRESH_INTERVAL = 300;
        }
        private static class Keys
        {
            public const string ERROR_MARGIN = "ErrorMargin";
            public const string REFRESH_INTERVAL = "RefreshInterval";
        }

        const string CONFIG_FILENAME = "ValidatedTime";

        TimeSpan m_ErrorMargin = Defaults.ERROR_MARGIN;

        public int m_RefreshInterval = Defaults.REFRESH_INTERVAL;

        public TimeSpan ErrorMargin
        {
            get { return m_ErrorMargin; }
        }

        public int RefreshInterval
        {
            get { return m_RefreshInterval; }
        }

        protected override string Key
        {
            get { return CONFIG_FILENAME; }
        }

        protected override void LoadFromJsonFile(JSONFile jsonFile)
        {
            // With no file, or with no Values table, both fields keep their current values.
            if (jsonFile != null)
            {
                var jsonDataDictionary = jsonFile.Values;
                if (jsonDataDictionary != null)
                {
                    // ErrorMargin is read as a table of Days, Hours, Minutes and Seconds. When the
                    // lookup yields null, ToTimeSpan returns the six-hour default.
                    var errorMarginData = jsonDataDictionary.GetValue<System.Collections.Hashtable>(Keys.ERROR_MARGIN, null);
                    m_ErrorMargin = ToTimeSpan(errorMarginData, Defaults.ERROR_MARGIN);
                    m_RefreshInterval = jsonDataDictionary.GetValue<int>(Keys.REFRESH_INTERVAL, Defaults.REFRESH_INTERVAL);
                }
            }
        }

        static TimeSpan ToTimeSpan(System.Collections.Hashtable hashtable, TimeSpan defaultValue = default(TimeSpan))
        {
            var result = defaultValue;
            if (hashtable != null)
            {
                int days = hashtable.GetValue<int>("Days", 0);
                int hours = hashtable.GetValue<int>("Hours", 0);
                int minutes = hashtable.GetValue<int>("Minutes", 0);
                int seconds = hashtable.GetValue<int>("Seconds", 0);
                // Parts that are absent count as zero, so a table holding Hours 2 and Minutes 30
                // becomes 02:30:00.
                result = new TimeSpan(days, hours, minutes, seconds);
            }

            return result;
        }
    }
}
