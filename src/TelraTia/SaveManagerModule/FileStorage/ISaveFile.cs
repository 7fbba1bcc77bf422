/*
 * Key-value save file contract whose typed Load overloads each take a default value, and which
 * exposes its FilePath.
 */
namespace TelraTia.SaveManagerModule.FileStorage
{
    public interface ISaveFile
    {
        string FilePath { get; }
        bool ContainsKey(string key);

        float Load(string key, float defaultValue);
        int Load(string key, int defaultValue);
        string Load(string key, string defaultValue);

        void Load();
        void Remove(string key);
        bool Save();
        /// <summary>
        /// Save takes any object, while Load has only float, int and string overloads.
        /// </summary>
        void Save(string key, object val);
    }
}
