/*
 * Stores key-value game data as a Unity singleton and sends each key to one of three places:
 * PlayerPrefs, a signed save file on disk, or cloud storage. Cloud storage keeps a copy of each
 * key registered through AddCloudKey. A key's place is chosen by whether it is in the cloud-key
 * set or the secure-key set. Because the typed Save and Load overloads check those sets on every
 * call, keys should be registered before their values are written. Load reads the signed file,
 * restoring it from its backup if needed, then raises OnLoad; Save writes the file and refreshes
 * the backup, and both pause and quit call it. Values from other threads are queued and applied on
 * the main thread at one entry per frame.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TelraTia.Extensions;
using TelraTia.CloudStorage;
using TelraTia.SaveManagerModule;
using TelraTia.SaveManagerModule.Telemetry;
using TelraTia.SaveManagerModule.FileStorage;
using TelraTia.SaveManagerModule.FileStorage.Android;
using TelraTia.Settings.Configurations;

public class SaveManager : MonoBehaviour
{
    #region Constants

    private const string OBSOLETE_MESSAGE = "This functionality is deprecated. Use the appropriate analogue in TelraTia.Settings.Configurations.UserPreferences.";
    private const string SAVE_FILE_DIRECTORY_NAME = "SaveManager";
    private const string ENCRYPTED_SAVE_FILE_NAME = "appSaveFile";
    private const string ENCRYPTED_SAVE_FILE_EXTENSION = ".bsesf";
    private const string SIGNED_SAVE_FILE_EXTENSION = ".ssf";
    private const string SIGNED_SAVE_FILE_BACKUP_EXTENSION = ".ssfbackup";
    /// <summary>
    /// These are the values the typed LoadLocal calls return when nothing is stored.
    /// PushCloudValues and AddEncryptedKey compare against them to guess a value's type, so a
    /// stored value exactly equal to int.MaxValue or float.MaxValue is read as absent for that
    /// type.
    /// </summary>
    private const int DEFAULT_COMPARE_INT_VALUE = int.MaxValue;
    private const float DEFAULT_COMPARE_FLOAT_VALUE = float.MaxValue;

    #endregion

    #region Public Static Variables

    /// <summary>
    /// This flag is static, so it outlives any single instance: the cloud Init and Sync in Load run
    /// only on the first Load in the process. A new instance still reloads in Awake because its
    /// save-file field starts null.
    /// </summary>
    public static bool m_Loaded = false;
    public static bool m_UseUniqueIdentifierInEncryption = true;

    #endregion

    #region Private Static Variables

    /// <summary>
    /// This is the tag sent with every telemetry event and exception from the file load and save
    /// helpers.
    /// </summary>
    private static string SIGNED_SAVE_FILE_DEBUG_TAG = typeof(SignedSaveFile).Name;
    private static SaveManager m_Instance = null;

    #endregion

    #region Private Variables

    /// <summary>
    /// Holds the values of secure keys. It is null when neither the signed file nor its backup
    /// could be loaded, and while it is null the secure-key paths read and write
    /// EncryptedPlayerPrefs instead.
    /// </summary>
    private ISaveFile m_SecureSaveFile;
    /// <summary>
    /// The typed Save overloads copy these keys to m_CloudStorage, and the typed Load overloads
    /// read them back from it.
    /// </summary>
    private HashSet<string> m_CloudKeys = new HashSet<string>();
    /// <summary>
    /// Keys in this set go to the secure store instead of PlayerPrefs. They are added by
    /// AddEncryptedKey, which AddCloudKey also calls when encryption is requested.
    /// </summary>
    private HashSet<string> m_SecureKeys = new HashSet<string>();
    private CloudSyncListener m_CloudSyncListener;
    private CloudStorage m_CloudStorage = new CloudStorage();
    /// <summary>
    /// SaveThreadSafe fills this queue from any thread and WaitForSaves drains it on the main
    /// thread; both lock on the queue object itself.
    /// </summary>
    private Queue<KeyValuePair<string, object>> m_SaveQueue = new Queue<KeyValuePair<string, object>>();
    // This is faster than the CloudStorage's Sync() call since it only occurs when values are modified w/ Save().
    private bool m_CloudValuesPending;

    #endregion

    private event System.Action m_OnLoad;

    #region Properties

    #region Settings

    /// <summary>
    /// These four properties forward straight to UserPreferences, so Save, Load and Reset never
    /// touch these settings.
    /// </summary>
    public bool IsCellDataEnabled
    {
        get { return UserPreferences.MobileDataEnabled; }
        set { UserPreferences.MobileDataEnabled = value; }
    }
    public bool IsMusicOn
    {
        get { return UserPreferences.MusicEnabled; }
        set { UserPreferences.MusicEnabled = value; }
    }
    public bool IsSFXOn
    {
        get { return UserPreferences.SoundEffectsEnabled; }
        set { UserPreferences.SoundEffectsEnabled = value; }
    }
    public bool IsVOSFXOn
    {
        get { return UserPreferences.VoiceoversEnabled; }
        set { UserPreferences.VoiceoversEnabled = value; }
    }

    #endregion

    public static bool IsInstanceNull
    {
        get { return m_Instance == null; }
    }

    public static SaveManager Instance
    {
        get
        {
            // On first access, a GameObject named "SaveManager" is reused if one exists in the
            // scene or created if not, and its component is reused or added. The object is then
            // kept across scene loads.
            if (m_Instance == null)
            {
                //Find the gameobject the script is attached to
                GameObject SaveManagerDirectory = GameObject.Find(SAVE_FILE_DIRECTORY_NAME);

                //If this object doesn't exist, we need to create it
                if (SaveManagerDirectory == null)
                {
                    SaveManagerDirectory = new GameObject(SAVE_FILE_DIRECTORY_NAME);
                }

                //See if there is already an instance of the save manager on the object
                m_Instance = SaveManagerDirectory.GetComponent<SaveManager>();

                //If it's still null, we need to add the module's component
                if (m_Instance == null)
                {
                    // When the object is active, AddComponent runs Awake at once, and Awake
                    // already assigns m_Instance and calls Load. The assignment here stores that
                    // same component.
                    m_Instance = SaveManagerDirectory.AddComponent<SaveManager>();
                }

                DontDestroyOnLoad(m_Instance.gameObject);
            }

            return m_Instance;
        }
    }

    #endregion

    public event System.Action OnLoad
    {
        // Removing the handler before adding it means subscribing the same handler twice still
        // gives one call per Load.
        add
        {
            m_OnLoad -= value;
            m_OnLoad += value;
        }
        remove { m_OnLoad -= value; }
    }

    #region Private Methods

    private void Awake()
    {
        // Keeps exactly one live manager. A later copy logs where the existing one lives and
        // destroys its whole GameObject before it can load or register anything.
        if (m_Instance == null)
        {
            m_Instance = this;
        }
        else
        {
            Debug.LogWarning("Duplicate SaveManager Instance found! Removing this instance.");
            Debug.LogWarning("Now using SaveManager: " + m_Instance.gameObject.name, m_Instance.gameObject);

            Destroy(gameObject);

            return;
        }

        // Skips loading only when some earlier instance has loaded and this instance already holds
        // a save file.
        if(!m_Loaded || m_SecureSaveFile == null)
        {
            this.Load();
        }
    }

    private void OnDestroy()
    {
        // Clears the static reference only when this object is the singleton, so destroying a
        // rejected duplicate does not orphan the live instance.
        if (m_Instance == this)
        {
            m_Instance = null;
        }

        m_CloudKeys.Clear();
        m_CloudKeys = null;

        m_SecureKeys.Clear();
        m_SecureKeys = null;

        m_SecureSaveFile = null;
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // A true status means the app is going to the background, so values are written to disk
        // before that happens.
        if (pauseStatus)
        {
            this.Save();
        }
    }

    private void OnApplicationQuit()
    {
        this.Save();
    }

    private void Update()
    {
        // Applies at most one queued thread-safe save per frame.
        WaitForSaves();
    }

    #endregion

    #region Public Methods

    public void Load()
    {
        // Initialization whose result is not associated with the in-memory SaveManager
        if (m_CloudStorage != null && m_Loaded == false) // Do this only once
        {
            m_CloudStorage.Init();
            m_CloudStorage.Sync();
        }

        if (m_CloudKeys == null && m_Loaded == false) // Do this only once
        {
            m_CloudKeys = new HashSet<string>();
        }

        m_Loaded = true;

        // Load the current save state in the SaveManager
        m_SecureSaveFile = LoadFile();
        LoadImpl();
        
        // Handlers run after the file is read, so values of secure keys are readable inside
        // OnLoad.
        if (m_OnLoad != null)
        {
            m_OnLoad();
        }
    }

    public void Save()
    {
        SaveImpl();
        // If the earlier load failed, the file is read again before writing. Otherwise SaveFile
        // would receive null and the write would fall into its exception handler.
        if (m_SecureSaveFile == null)
        {
            m_SecureSaveFile = LoadFile();
        }
        SaveFile(m_SecureSaveFile);
    }

    public void SyncCloudService()
    {
        if (m_CloudStorage != null)
        {
            m_CloudStorage.Sync();
        }
    }

    public void ClearPlayerPrefs()
    {
        PlayerPrefs.DeleteAll();
    }

    [Obsolete("Do NOT clear the ESF! Purchase data is stored here. Please call SaveManager.Instance.Remove(encryptedKey) for the values you wish to remove.")]
    public void ClearEncryptedSaveFile()
    {
        return;
    }

    /// <summary>
    /// Deletes every PlayerPrefs value and reloads. Secure values in the signed file and values in
    /// cloud storage are left as they are.
    /// </summary>
    public void Reset()
    {
        ClearPlayerPrefs();
        Load();
    }

    public void AddCloudKey(string key, bool useEncryption)
    {
        // Registers the key for cloud copying and, if encryption is requested, moves any existing
        // plaintext value into the secure store. It also makes sure the sync listener component
        // exists.
        m_CloudKeys.Add(key);
        if (useEncryption == true)
        {
            AddEncryptedKey(key);
        }

        RegisterCloudSync();
    }

    public void PushCloudValues()
    {
        // Don't perform a cloud save if we know there aren't any changes to report.
        if (m_CloudValuesPending == true)
        {
            foreach (string key in m_CloudKeys)
            {
                // Only save the value if it has explicitly been set in the past.
                // This check avoids overwriting previously saved cloud data with essentially "empty" data.
                if (PlayerPrefs.HasKey(key) || m_SecureKeys.Contains(key))
                {
                    // Since we don't know what type the saved values were, need to check a couple of values to make sure what we're saving is valid.
                    // A stronger cloud save framework augmenting or replacing the SaveManager is recommended for common development use.
                    int intValue = LoadLocal(key, DEFAULT_COMPARE_INT_VALUE);
                    if (intValue != DEFAULT_COMPARE_INT_VALUE)
                    {
                        m_CloudStorage.Save(key, intValue);
                        continue;
                    }

                    float floatValue = LoadLocal(key, DEFAULT_COMPARE_FLOAT_VALUE);
                    if (Mathf.Approximately(floatValue, DEFAULT_COMPARE_FLOAT_VALUE) == false)
                    {
                        m_CloudStorage.Save(key, floatValue);
                        continue;
                    }

                    string stringValue = LoadLocal(key, string.Empty);
                    // An empty or missing string is not pushed, so a key whose value is an empty
                    // string never reaches cloud storage from here.
                    if (string.IsNullOrEmpty(stringValue) == false)
                    {
                        m_CloudStorage.Save(key, stringValue);
                        continue;
                    }
                }
            }

            // Syncs once after all pushes and clears the pending flag; the next typed Save of a
            // cloud key sets the flag again.
            m_CloudStorage.Sync();
            m_CloudValuesPending = false;
        }
    }

    public void AddEncryptedKey(string key)
    {
        // Adding a key that is already registered changes nothing in the set. The migration below
        // still runs if PlayerPrefs holds the key.
        m_SecureKeys.Add(key);

        // Check to see if we have data that should be re-encrypted and saved in ESF.
        if (PlayerPrefs.HasKey(key) && m_SecureSaveFile != null)
        {
            // PlayerPrefs stores no type, so the value is probed as int, then float, then string.
            // The first probe that does not return its sentinel wins, and the string probe is the
            // last resort.
            object unknownData = PlayerPrefs.GetInt(key, DEFAULT_COMPARE_INT_VALUE);
            if ((int)unknownData == DEFAULT_COMPARE_INT_VALUE)
            {
                unknownData = PlayerPrefs.GetFloat(key, DEFAULT_COMPARE_FLOAT_VALUE);
                if ((float)unknownData == DEFAULT_COMPARE_FLOAT_VALUE)
                {
                    unknownData = PlayerPrefs.GetString(key, string.Empty);
                }
            }

            m_SecureSaveFile.Save(key, unknownData);

            // The plaintext copy is deleted only after the value has been written into the secure
            // file, and only when that file is loaded. Otherwise the value stays in PlayerPrefs.
            PlayerPrefs.DeleteKey(key);
        }
    }

    public bool ContainsEncryptedKey(string key)
    {
        bool result = false;

        // Returns false whenever no save file is loaded, even if EncryptedPlayerPrefs holds a
        // value for the key.
        if (m_SecureSaveFile != null)
        {
            result = m_SecureSaveFile.ContainsKey(key);
        }

        return result;
    }

    public void Save(string key, bool val)
    {
        // Booleans are stored as int 1 or 0, so they share the int routing, cloud copying and
        // storage format.
        Save(key, val ? 1 : 0);
    }

    public void Save(string key, int val)
    {
        // A cloud key is written both to cloud storage and to its local store, and the pending
        // flag tells PushCloudValues there is something to sync.
        if (m_CloudKeys != null && m_CloudKeys.Contains(key) == true && m_CloudStorage != null)
		{
			m_CloudStorage.Save(key, val);
            m_CloudValuesPending = true;
		}

		if (m_SecureKeys.Contains(key) == true)
        {
            if (m_SecureSaveFile != null)
            {
                m_SecureSaveFile.Save(key, val);
            }
            else
            {
                // With no save file loaded, the value is stored as text. LoadLocal parses it back
                // with int.TryParse and falls back to the default if that fails.
                EncryptedPlayerPrefs.SetValue(key, val.ToString());
            }
        }
        else
        {
            PlayerPrefs.SetInt(key, val);
        }
    }

    public void Save(string key, float val)
    {
        if (m_CloudKeys != null && m_CloudKeys.Contains(key) == true && m_CloudStorage != null)
        {
            m_CloudStorage.Save(key, val);
            m_CloudValuesPending = true;
        }

        if (m_SecureKeys.Contains(key) == true)
        {
            if (m_SecureSaveFile != null)
            {
                m_SecureSaveFile.Save(key, val);
            }
            else
			{
				// Uses the current culture's float.ToString, which matches the float.TryParse in
				// the float LoadLocal when both run under the same culture.
				EncryptedPlayerPrefs.SetValue(key, val.ToString());
			}
        }
        else
        {
            PlayerPrefs.SetFloat(key, val);
        }
    }

    public void Save(string key, string val)
    {
        if (m_CloudKeys != null && m_CloudKeys.Contains(key) == true && m_CloudStorage != null)
        {
            m_CloudStorage.Save(key, val);
            m_CloudValuesPending = true;
        }

        if (m_SecureKeys.Contains(key) == true)
        {
            if (m_SecureSaveFile != null)
            {
                m_SecureSaveFile.Save(key, val);
            }
            else
            {
                EncryptedPlayerPrefs.SetValue(key, val);
            }
        }
        else
        {
            PlayerPrefs.SetString(key, val);
        }
    }

    public void SaveThreadSafe(string key, object val)
    {
        // The value keeps its runtime type inside the object. WaitForSaves later sends only int,
        // float, bool and string values to a typed Save overload and ignores any other type.
        lock (m_SaveQueue)
        {
            m_SaveQueue.Enqueue(new KeyValuePair<string, object>(key, val));
        }
    }

    public bool Load(string key, bool defaultValue)
    {
        // Any stored int greater than zero reads as true; 0 and negative values read as false.
        return Load(key, defaultValue ? 1 : 0) > 0;
    }

    public int Load(string key, int defaultValue)
    {
        // The local value acts as the fallback for the cloud read. For a cloud key, whatever cloud
        // storage returns is written back through Save, which updates the local store and marks
        // cloud values as pending again.
        int result = LoadLocal(key, defaultValue);
        if (m_CloudKeys != null && m_CloudKeys.Contains(key) == true && m_CloudStorage != null)
        {
            result = m_CloudStorage.Load(key, result);
			Save(key, result);
		}
        return result;
    }

    public int LoadLocal(string key, int defaultValue)
    {
        int result = defaultValue;
        // Takes the same branch as the matching Save overload, so a key must be in the secure set
        // both when it is written and when it is read. Otherwise the read looks in a different
        // store.
        if (m_SecureKeys.Contains(key) == true)
        {
            if (m_SecureSaveFile != null)
            {
                result = m_SecureSaveFile.Load(key, defaultValue);
            }
			else if (int.TryParse(EncryptedPlayerPrefs.GetValue(key), out result) == false)
			{
				// Covers a text value that is missing or cannot be parsed; TryParse sets result to
				// 0 on failure, so it is reset to the caller's default here.
				result = defaultValue;
			}
		}
		else
		{
			result = PlayerPrefs.GetInt(key, defaultValue);
		}

        return result;
    }

    public void DebugClearCloudStorage()
    {
        m_CloudStorage.ClearCloudAccount();
    }

    public bool ContainsKey(string KeyCode)
    {
        // True if the key is registered as a cloud or secure key, even if no value was ever
        // stored, or if PlayerPrefs holds it. The signed file itself is not checked.
        bool result = m_CloudKeys.Contains(KeyCode);
        result |= m_SecureKeys.Contains(KeyCode);
        result |= PlayerPrefs.HasKey(KeyCode);

        return result;
    }

    public float Load(string key, float defaultValue)
    {
        float result = LoadLocal(key, defaultValue);
        if (m_CloudKeys != null && m_CloudKeys.Contains(key) == true && m_CloudStorage != null)
        {
            result = m_CloudStorage.Load(key, result);
			Save(key, result);
		}
        return result;
    }

    public float LoadLocal(string key, float defaultValue)
    {
        float result = defaultValue;
        if (m_SecureKeys.Contains(key) == true)
        {
            if (m_SecureSaveFile != null)
            {
                result = m_SecureSaveFile.Load(key, defaultValue);
            }
			else if (float.TryParse(EncryptedPlayerPrefs.GetValue(key), out result) == false)
			{
				result = defaultValue;
			}
		}
		else
		{
			result = PlayerPrefs.GetFloat(key, defaultValue);
		}

        return result;
    }

    public string Load(string key, string defaultValue)
    {
        string result = LoadLocal(key, defaultValue);
        if (m_CloudKeys != null && m_CloudKeys.Contains(key) == true && m_CloudStorage != null)
        {
            result = m_CloudStorage.Load(key, result);
            Save(key, result);
        }

        return result;
    }

    public string LoadLocal(string key, string defaultValue)
    {
        string result = defaultValue;
        if (m_SecureKeys.Contains(key) == true)
        {
            if (m_SecureSaveFile != null)
            {
                result = m_SecureSaveFile.Load(key, defaultValue);
            }
            else
            {
                result = EncryptedPlayerPrefs.GetValue(key);
                // EncryptedPlayerPrefs returning null is treated as a missing value.
                if (result == null)
                {
                    result = defaultValue;
                }
            }
        }
        else
        {
            result = PlayerPrefs.GetString(key, defaultValue);
        }

        return result;
    }

    public void Remove(string key)
    {
        // Unregisters the key from both sets and deletes its local value from the store it was
        // routed to. A value already sent to cloud storage is left there.
        if (m_CloudKeys.Contains(key) == true)
        {
            m_CloudKeys.Remove(key);
        }

        if (m_SecureKeys.Contains(key) == true)
        {
            m_SecureKeys.Remove(key);
            if (m_SecureSaveFile != null)
            {
                m_SecureSaveFile.Remove(key);
            }
            else
            {
                EncryptedPlayerPrefs.RemoveKey(key);
            }
        }
        else
        {
            PlayerPrefs.DeleteKey(key);
        }
    }

    #endregion

    #region Non-Interface Methods
    private void WaitForSaves()
    {
        // The count is read without the lock. Other threads only enqueue, so a nonzero count seen
        // by this main-thread method always means Dequeue has an entry to return.
        if (m_SaveQueue.Count > 0)
        {
            KeyValuePair<string, object> kvp;
            lock (m_SaveQueue)
            {
                kvp = m_SaveQueue.Dequeue();
            }
            // An entry whose key and value are both null equals the default pair and is skipped.
            if (kvp.Equals(new KeyValuePair<string, object>()) == false)
            {
                // Matches the exact runtime type, so values of other numeric types such as long or
                // double fall through every branch and are dropped.
                Type type = kvp.Value.GetType();

                if (type == typeof(int))
                {
                    Save(kvp.Key, (int)kvp.Value);
                }
                else if (type == typeof(float))
                {
                    Save(kvp.Key, (float)kvp.Value);
                }
                else if (type == typeof(bool))
                {
                    Save(kvp.Key, (bool)kvp.Value);
                }
                else if (type == typeof(string))
                {
                    Save(kvp.Key, (string)kvp.Value);
                }
            }
        }
    }

    private void RegisterCloudSync()
    {
        // Adds the listener component at most once; later AddCloudKey calls reuse it.
        if (m_CloudSyncListener == null)
        {
            m_CloudSyncListener = gameObject.AddComponent<CloudSyncListener>();
        }
    }
    #endregion

    #region Static Methods
    private static void AttemptFileFormatUpgrade(EncryptedSaveFile source, SignedSaveFile destination)
    {
        if (source != null)
        {
            bool success = false;

            if (destination != null)
            {
                // Grab the encrypted data.
                Hashtable sourceData = source.CopyData();
                if (sourceData != null)
                {
                    try
                    {
                        // Save the data to the new format.
                        destination.SetSignedData(sourceData);

                        destination.Save();
                        destination.Load();

                        // Determine if migration succeeded.
                        success = true;
                        foreach (object key in sourceData.Keys)
                        {
                            string stringKey = key as string;
                            success &= destination.ContainsKey(stringKey);
                        }
                    }
                    catch (Exception e)
                    {
                        success = false;
                        SaveManagerTelemetry.SendException(SIGNED_SAVE_FILE_DEBUG_TAG, SaveManagerTelemetry.eEventType.MODULE_UPDATE_FAILURE, e);
                    }
                }
            }

            if (success)
            {
                SaveManagerTelemetry.SendEvent(SIGNED_SAVE_FILE_DEBUG_TAG, SaveManagerTelemetry.eEventType.MODULE_UPDATE_SUCCESS, null);
                source.Delete();
            }
            else
            {
                SaveManagerTelemetry.SendEvent(SIGNED_SAVE_FILE_DEBUG_TAG, SaveManagerTelemetry.eEventType.MODULE_UPDATE_FAILURE, null);
            }
        }
    }

    private static EncryptedSaveFile LoadEncryptedSaveFile()
    {
        EncryptedSaveFile result = null;

        string fileName = Path.ChangeExtension(ENCRYPTED_SAVE_FILE_NAME, ENCRYPTED_SAVE_FILE_EXTENSION);
        string filePath = null;

        IList<string> filePaths = new string[]
        {
            AndroidFileStorage.InternalFilesPath,
            AndroidFileStorage.ExternalFilesPath,
        };
        for (int i = 0, length = filePaths.Count; i < length; ++i)
        {
            string directoryPath = filePaths[i];
            if (string.IsNullOrEmpty(directoryPath) == false)
            {
                string fullFilePath = PathHelper.Combine(directoryPath, SAVE_FILE_DIRECTORY_NAME, fileName);
                if (AndroidFileStorage.FileExists(fullFilePath))
                {
                    // Found the first valid file path, so stop looking for more.
                    filePath = fullFilePath;
                    break;
                }
            }
        }

        if (string.IsNullOrEmpty(filePath) == false)
        {
            // Verify the file exists before trying to load it.
            bool canAccessFile = File.Exists(filePath);
            if (!canAccessFile)
            {
                canAccessFile = AndroidFileStorage.FileExists(filePath);
            }

            if (canAccessFile)
            {
                result = new EncryptedSaveFile(SAVE_FILE_DIRECTORY_NAME, ENCRYPTED_SAVE_FILE_NAME);
            }
        }

        return result;
    }

    private static string GetSignedSaveFilePath()
    {
        // Builds "appSaveFile.ssf" inside a "SaveManager" folder under the Android internal files
        // path.
        string fileName = Path.ChangeExtension(ENCRYPTED_SAVE_FILE_NAME, SIGNED_SAVE_FILE_EXTENSION);
        return PathHelper.Combine(AndroidFileStorage.InternalFilesPath, SAVE_FILE_DIRECTORY_NAME, fileName);
    }

    private static SignedSaveFile LoadSignedSaveFile(string filePath)
    {
        SignedSaveFile result = null;

        if (string.IsNullOrEmpty(filePath) == false)
        {
            // The device's unique identifier is passed to the signed file along with its path.
            result = new SignedSaveFile(filePath, SystemInfo.deviceUniqueIdentifier);
        }

        // Any load failure is reported to telemetry and gives null. A signature failure is
        // reported with its own telemetry call, without an event type, so it can be told apart
        // from other read errors.
        try
        {
            // Grab the signed save file contents.
            result.Load();
        }
        catch (InvalidSignatureException e)
        {
            SaveManagerTelemetry.SendException(SIGNED_SAVE_FILE_DEBUG_TAG, e);
            result = null;
        }
        catch (Exception e)
        {
            SaveManagerTelemetry.SendException(SIGNED_SAVE_FILE_DEBUG_TAG, SaveManagerTelemetry.eEventType.SAVE_FILE_READ_EXCEPTION, e);
            result = null;
        }

        return result;
    }

    private static ISaveFile LoadFile()
    {
        string filePath = GetSignedSaveFilePath();
        SignedSaveFile result = LoadSignedSaveFile(filePath);
        // A missing, unreadable or IsTrusted-false file is replaced by a copy of its backup and
        // read once more. The result of that second attempt is returned as is, so it may still be
        // null.
        if (result == null || !result.IsTrusted)
        {
            RestoreBackup(filePath);
            result = LoadSignedSaveFile(filePath);
        }

        return result;
    }

    private static void RestoreBackup(string filePath)
    {
        if (!string.IsNullOrEmpty(filePath))
        {
            // Path.ChangeExtension swaps the extension, so ".../SaveManager/appSaveFile.ssf"
            // becomes ".../SaveManager/appSaveFile.ssfbackup". The backup copy overwrites the main
            // file.
            string backupFilePath = Path.ChangeExtension(filePath, SIGNED_SAVE_FILE_BACKUP_EXTENSION);
            if (File.Exists(backupFilePath))
            {
                File.Copy(backupFilePath, filePath, true);
            }
        }
    }

    private static void SaveBackup(ISaveFile file)
    {
        if (file != null)
        {
            string filePath = file.FilePath;
            string backupFilePath = Path.ChangeExtension(filePath, SIGNED_SAVE_FILE_BACKUP_EXTENSION);
            // The backup is refreshed only after Save reports success, so it always holds the last
            // file written successfully.
            if (File.Exists(filePath))
            {
                File.Copy(filePath, backupFilePath, true);
            }
        }
    }

    private static void SaveFile(ISaveFile file)
    {
        try
        {
            // Exceptions from writing the file or copying the backup are caught and sent to
            // telemetry instead of being thrown to the caller.
            if (file.Save())
            {
                SaveBackup(file);
            }
        }
        catch (Exception e)
        {
            SaveManagerTelemetry.SendException(SIGNED_SAVE_FILE_DEBUG_TAG, SaveManagerTelemetry.eEventType.SAVE_FILE_WRITE_EXCEPTION, e);
        }
    }

    #endregion

    #region Implementation Methods

    private void LoadImpl() { } 
    private void SaveImpl() { }

    #endregion
}
