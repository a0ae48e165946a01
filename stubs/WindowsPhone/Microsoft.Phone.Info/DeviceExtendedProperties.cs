// Stand-in for the Windows Phone 7.1 SDK: the device's extended properties, as the stand-in phone
// names itself.
using System.Collections.Generic;

namespace Microsoft.Phone.Info
{
    public static class DeviceExtendedProperties
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>
        {
            { "DeviceManufacturer", "stubs" },
            { "DeviceName", "PhoneHost" }
        };

        /// <summary>The property's value, or null when the device does not have it.</summary>
        public static object GetValue(string propertyName)
        {
            object value;
            values.TryGetValue(propertyName, out value);
            return value;
        }
    }
}
