using TelraTia.Core;
using TelraTia.JsonUtilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security;
using UnityEngine;

namespace TelraTia.Telemetry.TimedEvents
{
    /// <summary>
    /// Timed events manager.
    /// </summary>
    public class TimedEventsManager
    {
        public Action<TelemetryTimer> OnEventEnded { get { return m_OnEventEnded; } set { m_OnEventEnded = value; } }
        public Action OnLoadValidationFailed { get { return m_OnLoadValidationFailed; } set { m_OnLoadValidationFailed = value; } }

        /// <summary>
        /// Default auto-save interval in seconds.
        /// </summary>
        private const float DEFAULT_AUTO_SAVE_INTERVAL = 5f;

        /// <summary>
        /// Debug tag.
        /// </summary>
        private const string DEBUG_TAG = "TimedEventsManager";

        /// <summary>
        /// Default save manager key.
        /// </summary>
        private const string DEFAULT_SAVE_MANAGER_KEY = "TimedTelemetryEvents";

        /// <summary>
        /// ID for the timed event.
        /// </summary>
        private const string EVENT_ID_PARAMETER_KEY = "EVENT_ID";

        /// <summary>
        /// Static MD5 hash provider.
        /// </summary>
        private static readonly System.Security.Cryptography.MD5 m_MD5 = System.Security.Cryptography.MD5.Create();

        /// <summary>
        /// Initialization time.
        /// </summary>
        private DateTime m_InitializationTime;

        /// <summary>
        /// Timed event logger instance.
        /// </summary>
        private TimedEventsLogger m_Logger;

        /// <summary>
        /// True if debug logging is enabled.
        /// </summary>
        private bool m_IsDebugEnabled;

        /// <summary>
        /// True if the PauseManager is being monitored.
        /// </summary>
        private bool m_IsHandlingPauseManager;

        /// <summary>
        /// True if the timed events manager is initialized.
        /// </summary>
        private bool m_IsInitialized;

        /// <summary>
        /// True if event timers are paused.
        /// </summary>
        private bool m_IsPaused;

        /// <summary>
        ///  True if logging is enabled.
        /// </summary>
        private bool m_IsLoggingEnabled = true;

        /// <summary>
        /// Optional amount of time that is allowed to pass between session flushes.
        /// </summary>
        private float m_AutoFlushInterval;

        /// <summary>
        /// Timer for accumulating the amount of time that has passed since the auto flush interval.
        /// </summary>
        private float m_AutoFlushTimer;

        private float m_AutoSaveInterval = DEFAULT_AUTO_SAVE_INTERVAL;

        private float m_AutoSaveTimer;

        private float m_FlushThreshold;

        private int m_EventCount;

        private Dictionary<string, TelemetryTimer> m_EventTimers = new Dictionary<string, TelemetryTimer>();

        private bool m_ShouldFlushOnInitialization = true;

        private string m_SaveManagerKey = DEFAULT_SAVE_MANAGER_KEY;

        private string m_SessionId;

        private List<TelemetryTimer> m_ThresholdedTimers = new List<TelemetryTimer>(); // Scratch variable.

        #region Properties

        public TimedEventsLogger Logger { get { return m_Logger; } }
        public bool IsDebugEnabled { get { return m_IsDebugEnabled; } set { m_IsDebugEnabled = value; } }
        public bool IsLoggingEnabled { get { return m_IsLoggingEnabled; } set { SetLoggingEnabled( value ); } }
        public bool IsHandlingPauseManager { get { return m_IsHandlingPauseManager; } set { m_IsHandlingPauseManager = value; } }
        public bool IsPaused { get { return m_IsPaused; } set { m_IsPaused = value; } }
        public float AutoFlushInterval { get { return m_AutoFlushInterval; } set { m_AutoFlushInterval = value; } }
        public float AutoSaveInterval { get { return m_AutoSaveInterval; } set { m_AutoSaveInterval = value; } }
        public float FlushThreshold { get { return m_FlushThreshold; } set { m_FlushThreshold = value; } }
        private string TimerValidationHashKey { get { return m_SaveManagerKey + "Validation"; } }

        /// <summary>
        /// Salt used for validating the timed events on load.
        /// </summary>
        private string TimerValidationHashSalt { get { return Compatibility.Application.identifier; } }

        #endregion Properties

        /// <summary>
        /// Initializes a new instance of the <see cref="TimedEventsManager"/> class.
        /// </summary>
        /// <param name="saveManagerKey">Save manager key.</param>
        public TimedEventsManager(string saveManagerKey)
        {
            // Subscribed before the saved timers are flushed, so the auto-save tick runs for as
            // long as this instance is subscribed.
            UpdateRunner.UpdateCallback += Update;

            m_SaveManagerKey = saveManagerKey;

            // Initialize the timed events logger.
            m_Logger = new TimedEventsLogger(saveManagerKey);
            // The logger takes the current logging flag here; later changes reach it through
            // SetLoggingEnabled.
            m_Logger.IsEnabled = m_IsLoggingEnabled;

            // Subscribe to the event ended action.
            m_OnEventEnded += m_Logger.LogEvent;

            // Define when the application launched.
            m_InitializationTime = DateTime.Now;

            // Define the session ID.
            m_SessionId = GetSessionId();

            // Must be set before FlushSavedTimers, because FlushTimedEvent returns early while
            // uninitialized.
            m_IsInitialized = true;

            // Start timed events that were unexpectedly closed during the last session.
            if (m_ShouldFlushOnInitialization)
                FlushSavedTimers();
        }

        #region Events

        private event Action<TelemetryTimer> m_OnEventEnded;

        /// <summary>
        /// Raises on load validation failed event.
        /// </summary>
        private event Action m_OnLoadValidationFailed;

        #endregion Events

        /// <summary>
        /// Raises the destruct event.
        /// </summary>
        ~TimedEventsManager()
        {
            // Runs only when the garbage collector finalizes the instance; until then Update keeps
            // firing.
            UpdateRunner.UpdateCallback -= Update;
            m_OnEventEnded -= m_Logger.LogEvent;
        }

        /// <summary>
        /// Update this instance.
        /// </summary>
        private void Update()
        {
            // Auto-save runs ahead of the initialization and pause checks, so running timers are
            // still saved while paused.
            UpdateAutoSaveTimer();

            if (!m_IsInitialized)
                return;

            // Handle user interaction with the pause manager.
            if (m_IsPaused
                || (m_IsHandlingPauseManager && PauseManager.Instance.IsPaused))
                return;

            UpdateAutoFlushTimer();
            UpdateEventTimers();
        }

        /// <summary>
        /// Ends the timed event.
        /// </summary>
        /// <param name="eventName">Event name.</param>
        /// <param name="parameters">Event parameters.</param>
        public void EndTimedEvent(string eventName, Dictionary<string, string> parameters = null)
        {
            if (!m_IsInitialized)
            {
                Debudge.LogWarningFormat( DEBUG_TAG, "A TimedEventsManager is uninitialized for event {0}.", eventName );
                return;
            }

            // Unknown or empty names are ignored, so ending an event twice has no effect.
            if (string.IsNullOrEmpty(eventName) || !m_EventTimers.ContainsKey(eventName))
                return;

            var timer = m_EventTimers[eventName];
            if ( timer != null )
            {
                timer.Stop();

                // A stopped timer below the threshold stays in the dictionary, so a later
                // StartTimedEvent with the same name resumes it and keeps its accumulated time.
                if ( timer.AccumulatedTime < m_FlushThreshold )
                {
                    DebugLog("Ended timed event \"{0}\" without flush (below threshold: {1:N6} / {2:N6}).", timer.EventName, timer.AccumulatedTime, m_FlushThreshold );
                    return;
                }

                FlushTimedEvent(eventName);
                SaveTimers(m_SaveManagerKey, m_EventTimers);
                DebugLog( "Ended timed event \"{0}\" ({1:N6}).", timer.EventName, timer.AccumulatedTime );
            }
        }

        /// <summary>
        /// Starts the timed event.
        /// </summary>
        /// <param name="eventName">Timed event name.</param>
        /// <param name="parameters">Event parameters.</param>
        public void StartTimedEvent(string eventName, Dictionary<string, string> parameters = null)
        {
            if ( !m_IsInitialized )
            {
                Debudge.LogWarningFormat( DEBUG_TAG, "A TimedEventsManager is uninitialized for event {0}.", eventName );
                return;
            }

            // End the event if it's already started.
            // Restart the timer if it's paused.
            if (string.IsNullOrEmpty(eventName))
                return;

            // Ending first either flushes and removes the timer, or leaves a short stopped timer
            // that the branch below resumes.
            EndTimedEvent(eventName);

            if ( m_EventTimers.ContainsKey( eventName ) )
            {
                // The timer is paused; restart it.
                var timer = m_EventTimers[eventName];
                if ( timer != null )
                    timer.Start( false );
                
                // This line reads timer outside the null check above, so it expects a non-null
                // entry.
                DebugLog("Resumed timed event \"{0}\" ({1:N6})...", timer.EventName, timer.AccumulatedTime);
            }
            else
            {
                // The timer hasn't been started yet; create and start it.
                var eventId = GetEventId( m_SessionId );

                // Add event id to parameters.
                if ( parameters == null )
                    parameters = new Dictionary<string, string>();
                // Written after any caller value, so a caller-supplied EVENT_ID parameter is
                // always overwritten.
                parameters[ EVENT_ID_PARAMETER_KEY ] = eventId;

                var parametersJson = parameters.toJson();
                var timer = new TelemetryTimer( eventName, parametersJson );
                timer.EventId = eventId;
                timer.Start( true );

                m_EventTimers.Add(eventName, timer);

                var log = string.Format( "Started timed event \"{0}\"", eventName );
                if (parameters != null && parameters.Count > 0)
                    log += string.Format(" ({0})", GetParametersString(parameters));
                
                DebugLog(log);
            }
        }

        /// <summary>
        /// Gives the Md5 hash string.
        /// </summary>
        /// <returns>The Md5 hash string.</returns>
        /// <param name="input">Input to hash.</param>
        private static string GetMD5HashString( string input)
        {
            var stringBuilder = new System.Text.StringBuilder();

            // Get the input bytes.
            byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(input);

            // Convert the input string to a byte array and compute the checksum.
            var hash = m_MD5.ComputeHash(inputBytes);

            // Write the hashed data into a string.
            for ( int i = 0; i < hash.Length; i++)
            {
                // Two uppercase hex digits per byte: the 16-byte MD5 digest becomes a 32-character
                // string.
                stringBuilder.AppendFormat("{0:X2}", hash[i]);
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Clears the timer.
        /// </summary>
        private void ClearTimers()
        {
            m_EventTimers.Clear();
            SaveTimers(m_SaveManagerKey, m_EventTimers);
        }

        /// <summary>
        /// Debug logs the specified format with the timed events manager's debug tag.
        /// </summary>
        /// <param name="format">Log format.</param>
        /// <param name="parameters">Log format parameters.</param>
        private void DebugLog(string format, params object[] parameters)
        {
            if (m_IsDebugEnabled)
            {
                string managerPrefix = string.Format("[{0}] ", m_SaveManagerKey);
                Debudge.LogFormat(DEBUG_TAG, managerPrefix + format, parameters);
            }
        }

        /// <summary>
        /// Deserializes the event timers.
        /// </summary>
        /// <returns>The event timers.</returns>
        /// <param name="json">Json to deserialize.</param>
        private Dictionary<string, TelemetryTimer> DeserializeEventTimers( string json )
        {
            var timers = new Dictionary<string, TelemetryTimer>();

            if ( !string.IsNullOrEmpty(json))
            {
                // Entries that are not hashtables are skipped rather than failing the whole load.
                Hashtable timersTable = json.hashtableFromJson();

                foreach ( string timerName in timersTable.Keys)
                {
                    var timerObject = timersTable[timerName];
                    var timerHashtable = timerObject as Hashtable;
                    if (timerHashtable != null)
                    {
                        TelemetryTimer timer = new TelemetryTimer( timerName, null );
                        timer.FromHashtable(timerHashtable);
                        timers.Add(timerName, timer);
                    }
                }
            }

            return timers;
        }

        /// <summary>
        /// Flushs the saved timers.
        /// </summary>
        private void FlushSavedTimers()
        {
            // Fill in the event timers with timers that are saved to file
            // that weren't explicitely loaded for updating.
            var eventTimers = LoadTimers(m_SaveManagerKey );
            // Timers already in memory win over saved copies with the same name.
            foreach (var eventTimer in eventTimers)
            {
                if (!m_EventTimers.ContainsKey(eventTimer.Key))
                    m_EventTimers.Add( eventTimer.Key, eventTimer.Value );
            }

            if ( m_EventTimers.Count > 0 )
                DebugLog( "Flushing {0} timed events...", m_EventTimers.Count );

            // Keys are copied first because FlushTimedEvent may remove entries, which would break
            // enumeration over the dictionary itself.
            List<string> timersToFlush = new List<string>( m_EventTimers.Keys );
            foreach ( var timerKeyValue in timersToFlush)
            {
                FlushTimedEvent(timerKeyValue);
            }

            // Resave out events.
            SaveTimers(m_SaveManagerKey, m_EventTimers);
        }

        /// <summary>
        /// Flushes the timed event.
        /// </summary>
        /// <param name="eventName">Event name.</param>
        private void FlushTimedEvent(string eventName)
        {
            if ( !m_IsInitialized )
            {
                Debudge.LogWarningFormat( DEBUG_TAG, "A TimedEventsManager is uninitialized for event {0}.", eventName );
                return;
            }

            if (string.IsNullOrEmpty(eventName) || !m_EventTimers.ContainsKey(eventName))
                return;

            var timer = m_EventTimers[eventName];

            if ( timer != null )
            {
                if (m_OnEventEnded != null)
                    m_OnEventEnded(timer);

                DebugLog( "Flushed timed event \"{0}\" ({1:N6}).", timer.EventName, timer.AccumulatedTime );

                // Stopped timers are reported once and dropped; running ones are restarted so the
                // same time is not reported again.
                if (!timer.IsStarted)
                    m_EventTimers.Remove(timer.EventName);
                else
                    timer.Start( true );
            }
        }

        /// <summary>
        /// Gives unique timed event id for the session.
        /// </summary>
        /// <returns>The event identifier.</returns>
        private string GetEventId(string sessionId)
        {
            // For example, the third event in a session gets the id "<sessionId>_2"; the counter
            // is never reset per instance.
            var eventId = string.Format( "{0}_{1}", sessionId, m_EventCount );
            m_EventCount ++;
            return eventId;
        }

        /// <summary>
        /// Gives a unique session ID.
        /// </summary>
        /// <returns>A unique identifier for the current application session.</returns>
        private string GetSessionId()
        {
            // Device id plus launch ticks, hashed, so each launch on a device gets a different
            // 32-character id.
            var hashInput = string.Format("{0}{1}", SystemInfo.deviceUniqueIdentifier, m_InitializationTime.Ticks);
            var hashOutput = GetMD5HashString(hashInput);
            return hashOutput;
        }

        /// <summary>
        /// Gives the parameters string.
        /// </summary>
        /// <returns>A string containing comma-separated parameters.</returns>
        /// <param name="parameters">Event parameters.</param>
        private static string GetParametersString(Dictionary<string, string> parameters)
        {
            var output = string.Empty;

            if ( parameters == null || parameters.Count == 0)
                return output;

            foreach ( var parameter in parameters)
            {
                // For example {a:1, b:2} builds " a: 1, b: 2," and the trims below make it "a: 1,
                // b: 2".
                output += string.Format(" {0}: {1},", parameter.Key, parameter.Value);
            }

            // Remove leading whitespace.
            var charactersToTrim = new char[] { ' ' };
            output = output.TrimStart(charactersToTrim);

            // Remove end comma.
            var trimCharacters = new char[]{ ',' };
            output = output.TrimEnd(trimCharacters);

            return output;
        }

        /// <summary>
        /// Loads the event timers.
        /// </summary>
        /// <returns>The event timers.</returns>
        private Dictionary<string, TelemetryTimer> LoadTimers(string key)
        {
            // Load save manager.
            SaveManager.Instance.Load();

            // Load data
            var rawEventTimers = SaveManager.Instance.Load(key, string.Empty);

            // Load saved hash for the session.
            var loadedHash = GetMD5HashString(TimerValidationHashSalt + rawEventTimers);
            // When nothing is saved the raw data is empty; the check below only rejects non-empty
            // data whose hash differs.
            var savedHash = SaveManager.Instance.Load(TimerValidationHashKey, null );
            // Case-insensitive, so hashes differing only in hex letter case still match.
            bool hashMatches = StringComparer.OrdinalIgnoreCase.Compare( loadedHash, savedHash ) == 0;
            // On a mismatch every saved timer is discarded and none of them is reported.
            if (!string.IsNullOrEmpty(rawEventTimers) && !hashMatches)
            {
                DebugLog( "Failed to load timed events." );
                LandanoTelemetry.LogDebug( "Failed to load timed events. Invalid hash.", null );

                if (m_OnLoadValidationFailed != null)
                    m_OnLoadValidationFailed();

                return new Dictionary<string, TelemetryTimer>();
            }

            // Customize data
            var eventTimers = DeserializeEventTimers(rawEventTimers);

            foreach ( var eventTimer in eventTimers.Values)
            {
                if ( eventTimer != null )
                    DebugLog("Loaded timed event \"{0}\" ({1:N6}).", eventTimer.EventName, eventTimer.AccumulatedTime );
            }

            if ( eventTimers.Count > 0 )
                DebugLog("Loaded {0} timed events.", eventTimers.Count );

            return eventTimers;
        }

        /// <summary>
        /// Saves the event timers.
        /// </summary>
        /// <param name="eventTimers">Event timers.</param>
        private void SaveTimers( string key, Dictionary<string, TelemetryTimer> eventTimers )
        {
            // Customize data
            var rawEventTimers = SerializeEventTimers(eventTimers);

            // Save data
            if (!string.IsNullOrEmpty(rawEventTimers))
                SaveManager.Instance.Save(key, rawEventTimers);

            // Save hash for the session.
            var hash = GetMD5HashString(TimerValidationHashSalt + rawEventTimers);
            // The hash is saved even when the data is not; with no timers the serialized table is
            // non-empty JSON, so it is still written.
            SaveManager.Instance.Save(TimerValidationHashKey, hash);

            foreach ( var eventTimer in eventTimers.Values)
            {
                if ( eventTimer != null )
                    DebugLog("Saved timed event \"{0}\" ({1:N6}).", eventTimer.EventName, eventTimer.AccumulatedTime );
            }

            if ( eventTimers.Count > 0 )
                DebugLog("Saved {0} timed events.", eventTimers.Count );
        }

        /// <summary>
        /// Serializes the event timers.
        /// </summary>
        /// <returns>string containing json of event timers.</returns>
        /// <param name="eventTimers">Event timers.</param>
        private string SerializeEventTimers( Dictionary<string, TelemetryTimer> eventTimers)
        {
            var timers = new Hashtable();

            foreach ( var timer in eventTimers.Values)
            {
                if ( timer != null )
                {
                    Hashtable timersTable = timer.ToHashtable();
                    timers.Add(timer.EventName, timersTable);
                }
            }
            
            return timers.toJson(false);
        }

        /// <summary>
        /// Sets whether telemetry logging is enabled.
        /// </summary>
        /// <param name="isEnabled">Whether logging is enabled.</param>
        private void SetLoggingEnabled(bool isEnabled)
        {
            m_IsLoggingEnabled = isEnabled;

            if ( m_Logger != null )
                m_Logger.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Updates the auto flush timer.
        /// </summary>
        private void UpdateAutoFlushTimer()
        {
            // An interval of zero turns auto-flush off.
            if (Mathf.Approximately(m_AutoFlushInterval, 0))
                return;

            m_AutoFlushTimer += Time.deltaTime;
            if (m_AutoFlushTimer >= m_AutoFlushInterval)
            {
                m_AutoFlushTimer = 0;
                FlushSavedTimers();
            }
        }

        private void UpdateAutoSaveTimer()
        {
            m_AutoSaveTimer += Time.deltaTime;
            // The timer resets to zero instead of subtracting the interval, so a long frame delays
            // the next save rather than doubling up.
            if (m_AutoSaveTimer >= m_AutoSaveInterval)
            {
                m_AutoSaveTimer = 0;
                SaveTimers(m_SaveManagerKey, m_EventTimers);
            }
        }

        /// <summary>
        /// Updates the event timers.
        /// </summary>
        private void UpdateEventTimers()
        {
            // Clear data for next update.
            m_ThresholdedTimers.Clear();

            foreach (var eventTimer in m_EventTimers.Values)
            {
                if (eventTimer != null)
                {
                    eventTimer.Update();

                    // A threshold of zero or less turns per-frame flushing off; flushed timers
                    // restart from zero.
                    if (m_FlushThreshold > 0 && eventTimer.AccumulatedTime > m_FlushThreshold)
                        m_ThresholdedTimers.Add(eventTimer);
                }
            }

            // Flush timers that have accumulated enough.
            foreach (var eventTimer in m_ThresholdedTimers)
            {
                FlushTimedEvent(eventTimer.EventName);
            }

            // Clean up after update.
            m_ThresholdedTimers.Clear();
        }
    }
}
