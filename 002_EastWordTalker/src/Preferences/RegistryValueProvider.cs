/*
 * Stores preference values under one subkey of HKEY_CURRENT_USER, opening or creating that key on
 * every call. SetValue picks a registry value kind from the runtime type, and GetValue converts
 * back. Ints, enums and bools are kept as DWORDs, DateTime as a yyyyMMddHHmmss string, string
 * arrays as multi-strings, byte arrays as binary, and anything else as its ToString text.
 * GetProvider makes a provider for a child key, which is how nested settings are grouped.
 */
using Microsoft.Win32;
using System;

namespace East.WordTalker.Preferences
{
    public class RegistryValueProvider : IPreferenceValueProvider
    {
        private string subKey;
        public RegistryValueProvider(string subKey)
        {
            this.subKey = subKey;
        }
        public T GetValue<T>(string name, T defaultValue)
        {
            return this.GetValue<T>(this.subKey, name, defaultValue);
        }
        public void SetValue<T>(string name, T value)
        {
            this.SetValue<T>(this.subKey, name, value);
        }
        /// <summary>
        /// The caller owns the returned key and has to dispose it.
        /// </summary>
        public RegistryKey CreateSubKey()
        {
            return Registry.CurrentUser.CreateSubKey(this.subKey);
        }
        public void DeleteValue(string name)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(this.subKey))
            {
                // RegistryKey.DeleteValue throws ArgumentException when no value of that name
                // exists.
                key.DeleteValue(name);
            }
        }
        public void Clear()
        {
            // Removes the key together with all its values and child keys.
            Registry.CurrentUser.DeleteSubKeyTree(this.subKey);
        }

        public IPreferenceValueProvider GetProvider(string name)
        {
            // For example "Software\East\WordTalker" with "English" gives
            // "Software\East\WordTalker\English".
            return new RegistryValueProvider(this.subKey + "\\" + name);
        }

        private T GetValue<T>(string subkey, string name, T defaultValue)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(subkey))
            {
                if (typeof(T) == typeof(bool))
                {
                    // The default goes in as 1 or 0; true comes back only when the stored value is
                    // the int 1.
                    return (T)(object)(key.GetValue(name, (defaultValue as bool?) == true ? 1 : 0) as int? == 1);
                }

                if (typeof(T).IsEnum)
                {
                    // Enums are stored as DWORD numbers, so the stored integer is turned back into
                    // the enum type.
                    var stored = key.GetValue(name, Convert.ToInt32(defaultValue));
                    return (T)Enum.ToObject(typeof(T), stored);
                }

                if (typeof(T) == typeof(DateTime))
                {
                    DateTime dateTime = defaultValue as DateTime? ?? DateTime.MinValue;
                    var value = key.GetValue(name);
                    if (value != null)
                    {
                        // The format must match the one SetValue writes.
                        DateTime.TryParseExact(value.ToString(), "yyyyMMddHHmmss", null, System.Globalization.DateTimeStyles.None, out dateTime);
                    }
                    return (T)(object)dateTime;
                }

                // Other types are cast as stored: a multi-string reads back as string[] and binary
                // as byte[].
                return (T)key.GetValue(name, defaultValue);
            }
        }

        private void SetValue<T>(string subkey, string name, T value)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(subkey))
            {
                // Only int itself passes the first test; enums are turned into their number with
                // Convert.ToInt32.
                if (typeof(int).IsAssignableFrom(value.GetType()) || typeof(T).IsEnum)
                {
                    key.SetValue(name, Convert.ToInt32(value), RegistryValueKind.DWord);
                }
                else if (value is bool)
                {
                    key.SetValue(name, (value as bool?) == true ? 1 : 0, RegistryValueKind.DWord);
                }
                else if (value is DateTime)
                {
                    var dateTime = value as DateTime?;
                    // Written to the second, in the same format that GetValue parses.
                    key.SetValue(name, dateTime.Value.ToString("yyyyMMddHHmmss"), RegistryValueKind.String);
                }
                else if (value is string[])
                {
                    key.SetValue(name, value, RegistryValueKind.MultiString);
                }
                else if (value is byte[])
                {
                    key.SetValue(name, value, RegistryValueKind.Binary);
                }
                else
                {
                    key.SetValue(name, value.ToString(), RegistryValueKind.String);
                }
            }
        }
    }
}
