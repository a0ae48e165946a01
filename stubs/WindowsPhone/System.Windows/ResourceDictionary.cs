// Stand-in for the Windows Phone 7.1 SDK (Silverlight): an application's resources by key; a key
// that is not there reads as null.
using System.Collections.Generic;

namespace System.Windows
{
    public class ResourceDictionary
    {
        readonly Dictionary<object, object> items = new Dictionary<object, object>();

        public object this[object key]
        {
            get { object value; items.TryGetValue(key, out value); return value; }
            set { items[key] = value; }
        }
    }
}
