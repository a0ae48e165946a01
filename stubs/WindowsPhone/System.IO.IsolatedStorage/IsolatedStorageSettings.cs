// Stand-in for the phone's IsolatedStorageSettings: one dictionary of the application's settings,
// kept in the file __ApplicationSettings of its isolated store and written on every change, so it
// survives a restart. Values are strings and numbers.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings
    {
        const string FileName = "__ApplicationSettings";
        static IsolatedStorageSettings applicationSettings;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static IsolatedStorageSettings ApplicationSettings
        {
            get { return applicationSettings ?? (applicationSettings = new IsolatedStorageSettings()); }
        }

        /// <summary>For the host and the tests: forget the loaded copy, as a new start of the app would.</summary>
        public static void Reload() { applicationSettings = null; }

        IsolatedStorageSettings()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(FileName)) return;
                using (var s = store.OpenFile(FileName, FileMode.Open, FileAccess.Read))
                    foreach (var e in XElement.Load(s).Elements("Setting"))
                        values[(string)e.Attribute("Key")] = Convert.ChangeType(e.Value, Type.GetType((string)e.Attribute("Type")));
            }
        }

        public object this[string key]
        {
            get
            {
                object v;
                if (!values.TryGetValue(key, out v)) throw new KeyNotFoundException(key);
                return v;
            }
            set { values[key] = value; Save(); }
        }

        /// <summary>Throws on a key that is already there.</summary>
        public void Add(string key, object value) { values.Add(key, value); Save(); }
        public bool Contains(string key) { return values.ContainsKey(key); }
        public bool Remove(string key) { bool r = values.Remove(key); Save(); return r; }
        public void Clear() { values.Clear(); Save(); }
        public int Count { get { return values.Count; } }
        public ICollection<string> Keys { get { return values.Keys; } }
        public bool TryGetValue<T>(string key, out T value)
        {
            object v;
            bool found = values.TryGetValue(key, out v);
            value = found ? (T)v : default(T);
            return found;
        }

        public void Save()
        {
            var doc = new XElement("Settings", values.Select(p => new XElement("Setting",
                new XAttribute("Key", p.Key), new XAttribute("Type", p.Value.GetType().FullName), p.Value)));
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var s = store.OpenFile(FileName, FileMode.Create))
                doc.Save(s);
        }
    }
}
