/*
 * Describes one ad placement as a plain value struct and converts it to and from loosely typed
 * collections. FromHashtable starts from the Empty defaults and overwrites only the keys present
 * in the table. ToHashtable and ToList write every field back under the same Keys names, so a
 * table produced by ToHashtable reads back into an entry with the same field values.
 * CheckRequiredKeys gates an entry on values stored through SaveManager. The nested AdType enum
 * lists the kinds of ad an entry can name in its Type text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


namespace Landano.Advertisements
{

    /// <summary>
    /// A class that holds all ad configuration info
    /// </summary>
    public class AdConfig
    {

        /// <summary>
        /// A struct that corresponds with the struct in the AdSettings.json file
        /// </summary>
        public struct AdEntry
        {
            #region staticData
            /// <summary>
            /// Baseline for FromHashtable: any key missing from the parsed table keeps these
            /// values, so an entry with no settings is disabled, age-gated, an interstitial at
            /// location "Default", with UnpaidFrequency 1. The struct is copied by value but
            /// RequiredKeys is a reference, so every copy taken from Empty that gets no
            /// RequiredKeys of its own shares this one Hashtable instance and must not change it.
            /// </summary>
            public static readonly AdEntry Empty = new AdEntry()
            {
                LocationPrefix = string.Empty,
                Location = "Default",
                Id = string.Empty,
                Type = AdType.Interstitial.ToString(),
                Orientation = 0,
                Priority = 0,
                Enabled = false,
                UseAgeGate = true,
                ShowCloseButton = true,
                CloseAutomatically = true,
                IsWhiteListed = false,
                PaidFrequency = 0,
                UnpaidFrequency = 1,
                SecondsBetweenInterstitials = 0,
                RequiredKeys = new Hashtable()
            };
            #endregion

            public string LocationPrefix;
            public string Location;
            public string Id;
            /// <summary>
            /// Holds the AdType name as text rather than the enum value; the default is
            /// "Interstitial", from AdType.Interstitial.ToString().
            /// </summary>
            public string Type;
            public int Orientation;
            public int Priority;
            public bool UseAgeGate;
            public bool ShowCloseButton;
            public bool CloseAutomatically;
            public bool IsWhiteListed;
            public int PaidFrequency;
            public int UnpaidFrequency;
            public int SecondsBetweenInterstitials;
            public bool Enabled;
            /// <summary>
            /// Maps SaveManager keys to the values they must hold; CheckRequiredKeys reads it, and
            /// null or empty means there is no requirement.
            /// </summary>
            public Hashtable RequiredKeys;

            /// <summary>
            /// Returns a one-element ArrayList holding a dictionary of six settings read from
            /// Empty, not from this instance, so every entry yields the same values: Enabled false,
            /// Id "", Location "Default", PaidFrequency 0, UnpaidFrequency 1 and UseAgeGate true.
            /// </summary>
            public object JsonData()
            {
                ArrayList settingsList = new ArrayList();

                Dictionary<string, object> settingsEntry = new Dictionary<string, object>();
                settingsEntry.Add(Keys.ENABLED, (bool)Empty.Enabled);
                settingsEntry.Add(Keys.ID, (string)Empty.Id);                
                settingsEntry.Add(Keys.LOCATION, (string)Empty.Location);
                settingsEntry.Add(Keys.PAID_FREQUENCY, (int)Empty.PaidFrequency);
                settingsEntry.Add(Keys.UNPAID_FREQUENCY, (int)Empty.UnpaidFrequency);
                settingsEntry.Add(Keys.USE_AGE_GATE, (bool)Empty.UseAgeGate);

                settingsList.Add(settingsEntry);

                return settingsList;
            }

            /// <summary>
            /// Writes all fifteen fields, boxed, under the Keys names. FromHashtable reads exactly
            /// these keys, so FromHashtable(entry.ToHashtable()) rebuilds the same field values,
            /// with RequiredKeys passed as the same reference rather than copied.
            /// </summary>
            public Hashtable ToHashtable()
            {
                return new Hashtable()
                {
                    {Keys.ENABLED, Enabled },
                    {Keys.ID, Id },
                    {Keys.ORIENTATION, Orientation  },
                    {Keys.TYPE, Type },
                    {Keys.LOCATION_PREFIX, LocationPrefix },
                    {Keys.LOCATION, Location },
                    {Keys.PRIORITY, Priority},
                    {Keys.USE_AGE_GATE, UseAgeGate },                   
                    {Keys.IS_WHITE_LISTED, IsWhiteListed },
                    {Keys.PAID_FREQUENCY, PaidFrequency },
                    {Keys.UNPAID_FREQUENCY, UnpaidFrequency },
                    {Keys.SECONDS_BETWEEN_INTERSTITIALS, SecondsBetweenInterstitials },
                    {Keys.SHOW_CLOSE_BUTTON, ShowCloseButton },
                    {Keys.CLOSE_AUTOMATICALLY, CloseAutomatically },
                    {Keys.REQUIRED_KEYS, RequiredKeys }
                };
            }

            /// <summary>
            /// Holds the same fifteen pairs as ToHashtable, but in a fixed order for callers that
            /// enumerate settings and need a stable sequence.
            /// </summary>
            public List<KeyValuePair<string, object>> ToList()
            {
                return new List<KeyValuePair<string, object>>()
                {
                    new KeyValuePair<string, object>(Keys.ENABLED, Enabled ),
                    new KeyValuePair<string, object>(Keys.LOCATION_PREFIX, LocationPrefix ),
                    new KeyValuePair<string, object>(Keys.LOCATION, Location ),
                    new KeyValuePair<string, object>(Keys.ID, Id ),
                    new KeyValuePair<string, object>(Keys.ORIENTATION, Orientation ),
                    new KeyValuePair<string, object>(Keys.TYPE, Type ),
                    new KeyValuePair<string, object>(Keys.USE_AGE_GATE, UseAgeGate ),
                    new KeyValuePair<string, object>(Keys.IS_WHITE_LISTED, IsWhiteListed ),                    
                    new KeyValuePair<string, object>(Keys.UNPAID_FREQUENCY, UnpaidFrequency ),
                    new KeyValuePair<string, object>(Keys.PAID_FREQUENCY, PaidFrequency ),
                    new KeyValuePair<string, object>(Keys.SECONDS_BETWEEN_INTERSTITIALS, SecondsBetweenInterstitials ),
                    new KeyValuePair<string, object>(Keys.SHOW_CLOSE_BUTTON, ShowCloseButton ),                    
                    new KeyValuePair<string, object>(Keys.CLOSE_AUTOMATICALLY, CloseAutomatically ),
                    new KeyValuePair<string, object>(Keys.PRIORITY, Priority ),
                    new KeyValuePair<string, object>(Keys.REQUIRED_KEYS, RequiredKeys )
                };
            }

            /// <summary>
            /// A null table returns an unchanged copy of Empty; otherwise each key present
            /// overrides one default.
            /// </summary>
            public static AdEntry FromHashtable(Hashtable table)
            {            

                AdEntry result = AdEntry.Empty;

                if (table != null)
                {
                    // Booleans are unboxed with a direct cast, so a stored value that is not a
                    // bool, such as the string "true", throws InvalidCastException.
                    if (table.Contains(Keys.ENABLED))
                        result.Enabled = (bool)table[Keys.ENABLED];

                    // Strings are read with as, so a value of another type sets the field to null
                    // instead of throwing.
                    if(table.Contains(Keys.ID))
                        result.Id = table[Keys.ID] as string;

                    // Integers go through Convert.ToInt32, so numbers parsed as long or double
                    // also work. Fractions round to the nearest even number: 2.5 becomes 2 and 3.5
                    // becomes 4.
                    if (table.Contains(Keys.ORIENTATION))
                        result.Orientation = Convert.ToInt32(table[Keys.ORIENTATION]);

                    if (table.Contains(Keys.TYPE))
                        result.Type = table[Keys.TYPE] as string;

                    if (table.Contains(Keys.LOCATION_PREFIX))
                        result.LocationPrefix = table[Keys.LOCATION_PREFIX] as string;

                    if (table.Contains(Keys.LOCATION))
                        result.Location = table[Keys.LOCATION] as string;

                    if (table.Contains(Keys.PRIORITY))
                        result.Priority = Convert.ToInt32(table[Keys.PRIORITY]);

                    if (table.Contains(Keys.USE_AGE_GATE))
                        result.UseAgeGate = (bool)table[Keys.USE_AGE_GATE];
                    
                    if(table.Contains(Keys.SECONDS_BETWEEN_INTERSTITIALS))
                        result.SecondsBetweenInterstitials = Convert.ToInt32(table[Keys.SECONDS_BETWEEN_INTERSTITIALS]);

                    if (table.Contains(Keys.IS_WHITE_LISTED))
                        result.IsWhiteListed = (bool)table[Keys.IS_WHITE_LISTED];

                    if (table.Contains(Keys.PAID_FREQUENCY))
                        result.PaidFrequency = Convert.ToInt32(table[Keys.PAID_FREQUENCY]);

                    if (table.Contains(Keys.UNPAID_FREQUENCY))
                        result.UnpaidFrequency = Convert.ToInt32(table[Keys.UNPAID_FREQUENCY]);

                    if (table.Contains(Keys.SHOW_CLOSE_BUTTON))
                        result.ShowCloseButton = (bool)table[Keys.SHOW_CLOSE_BUTTON];

                    if (table.Contains(Keys.CLOSE_AUTOMATICALLY))
                        result.CloseAutomatically = (bool)table[Keys.CLOSE_AUTOMATICALLY];

                    // A value that is not a Hashtable leaves RequiredKeys null, which
                    // CheckRequiredKeys treats as no requirement.
                    if (table.Contains(Keys.REQUIRED_KEYS))
                        result.RequiredKeys = table[Keys.REQUIRED_KEYS] as Hashtable;
                }

                return result;
            }

            /// <summary>
            /// Returns true only when every RequiredKeys entry matches a saved value; a null or
            /// empty table passes. Each value is tried as a non-empty string, then a bool, an int
            /// and a float, and the first kind that matches the saved data moves on to the next
            /// key. A non-string key, a key absent from SaveManager or a value that matches no kind
            /// sets false and stops the loop.
            /// </summary>
            public bool CheckRequiredKeys()
            {
                bool result = true, keyCheck = true;

                if (RequiredKeys != null && RequiredKeys.Values.Count > 0)
                {
                    foreach (DictionaryEntry dictEntry in RequiredKeys)
                    {
                        string keyCheckLocation = dictEntry.Key as string;

                        //make sure the key exists
                        if (keyCheckLocation == null || !SaveManager.Instance.ContainsKey(keyCheckLocation))
                        {
                            keyCheck = false;
                            break;
                        }                           

                        //check if it was a string or bool to compare it
                        string stringValue = dictEntry.Value as string;                           
                        // Only a boxed bool yields a value here. A string such as "true" fails
                        // this path, fails both number parses and so fails the check unless a
                        // saved string equals it.
                        bool? boolValue = dictEntry.Value as bool?;

                        //if it was a string type, check the value
                        if (!string.IsNullOrEmpty(stringValue) && SaveManager.Instance.Load(keyCheckLocation, string.Empty) == stringValue)
                        {
                            //one false makes all false
                            keyCheck &= result;
                            continue;
                        }
                                            
                        // The default passed to Load is the opposite of the expected bool, so a
                        // fallback to that default can never count as a match.
                        if (boolValue.HasValue  && SaveManager.Instance.Load(keyCheckLocation, !boolValue.Value) == boolValue.Value)
                        {
                            //one false makes all false
                            keyCheck &= result;
                            continue;
                        }

                        // An int requirement such as 5 reaches this point because it is neither a
                        // string nor a bool; its text "5" parses and is compared with the saved
                        // int, with Int32.MinValue as the fallback. A string "5" that matched no
                        // saved string gets this second try against a saved int.
                        int intValue;
                        //check for integer value
                        bool intTryParseResult = Int32.TryParse(dictEntry.Value.ToString(), out intValue);

                        //if we were able to parse it into an integer type, check its value in our storage
                        if (intTryParseResult && SaveManager.Instance.Load(keyCheckLocation, Int32.MinValue) == intValue)
                        {
                            //one false makes all false
                            keyCheck &= result;
                            continue;
                        }

                        float floatValue;

                        // Values with a fraction, such as 0.5, fail the int parse and are compared
                        // as floats, with float.MinValue as the fallback. The parse uses the
                        // current culture's number format.
                        bool floatTryParseResult = float.TryParse(dictEntry.Value.ToString(), out floatValue);

                        if(floatTryParseResult && SaveManager.Instance.Load(keyCheckLocation, float.MinValue) == floatValue)
                        {
                            //one false makes all false
                            keyCheck &= result;
                            continue;
                        }

                        //if none of the above was true, one false makes all false.  This kills the loop because truly one false makes all false
                        keyCheck = false;
                        break;
                    }
                }

                //set the overall result
                result = keyCheck;

                return result;
            }
        }

        /// <summary>
        /// None comes first, so default(AdType) is None.
        /// </summary>
        public enum AdType
        {
            None,
            Interstitial,
            Video,
            Banner,
            Reward
        }

        /// <summary>
        /// Key names shared by ToHashtable, ToList, FromHashtable and JsonData. Renaming one
        /// changes the key in every conversion, so tables written under the old name are no longer
        /// read.
        /// </summary>
        protected class Keys
        {
            public const string ENABLED = "Enabled";
            public const string ID = "Id";
            public const string ORIENTATION = "Orientation";
            public const string TYPE = "Type";
            public const string LOCATION_PREFIX = "LocationPrefix";
            public const string LOCATION = "Location";
            public const string PRIORITY = "Priority";
            public const string USE_AGE_GATE = "UseAgeGate";
            public const string IS_WHITE_LISTED = "IsWhiteListed";
            public const string PAID_FREQUENCY = "PaidFrequency";
            public const string UNPAID_FREQUENCY = "UnpaidFrequency";
            public const string SECONDS_BETWEEN_INTERSTITIALS = "SecondsBetweenInterstitials";
            public const string SHOW_CLOSE_BUTTON = "ShowCloseButton";
            public const string CLOSE_AUTOMATICALLY = "CloseAutomatically";
            public const string REQUIRED_KEYS = "RequiredKeys";
        }
    }
}
