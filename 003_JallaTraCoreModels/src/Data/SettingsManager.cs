using Newtonsoft.Json;

namespace JallaTra.Core.Data
{
    public interface ISettingsManager
    {
        T Read<T>(string key);
        bool Write<T>(string key, T value);
    }

    /// <summary>
    /// Keeps settings as JSON strings under namespaced keys; each app decides where the strings are stored.
    /// </summary>
    public abstract class SettingsManager : ISettingsManager
    {
        private const string __KeyNamespace = "JallaTra.Core.Settings";

        public abstract T Read<T>(string key);

        public abstract bool Write<T>(string key, T value);

        protected string NamespacedKey(string key)
        {
            return __KeyNamespace + "." + key;
        }

        protected string Serialize<T>(T value)
        {
            return JsonConvert.SerializeObject(value);
        }

        /// <summary>
        /// A missing value (null) reads as the type's default.
        /// </summary>
        protected T Deserialize<T>(string data)
        {
            return data == null ? default(T) : JsonConvert.DeserializeObject<T>(data);
        }
    }
}
