/*
 * Holds string settings in one static dictionary for the whole process and reads them back as
 * strings, ints or bools. LoadAppSettings copies the application's appSettings into it, and the
 * Set methods add or overwrite single keys. Each Get falls back to empty, 0, false or a given
 * default when a key is missing or its value cannot be parsed. The Encoded variants store and read
 * values as Base64 of the UTF-8 bytes, which is an encoding rather than encryption.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace brivatia.online.sync.common.settings {

    public static class CSSettings {

        /// <summary>
        /// A plain Dictionary with no locking, shared by every caller in the process.
        /// </summary>
        private static Dictionary<string, string> dicSettings = new Dictionary<string,string>();

        ////////////////////////////////
        //////  public methods

        // loads all app literal settings
        public static void LoadAppSettings() {

            // Existing keys are overwritten, and keys set earlier but absent from the config file
            // remain.
            foreach (string key in ConfigurationManager.AppSettings.AllKeys) {
                // save them to settings
                SetString(key, ConfigurationManager.AppSettings[key]);
            }

        }

        // string
        public static string GetString(string key) {
            if (dicSettings.ContainsKey(key))
                return dicSettings[key];
            else
                return String.Empty;
        }
        public static string GetString(string key, string def) {
            string strVal = GetString(key);
            // An empty stored value counts as missing, so a setting deliberately set to empty
            // still yields def.
            return (strVal != String.Empty) ? strVal : def;
        }
        public static string GetStringEncoded(string key) {
            string strVal = GetString(key);
            if (strVal == String.Empty) return strVal;
            try {
                // Values are stored as Base64 of the UTF-8 bytes, so "abc" is stored as "YWJj". A
                // value that is not valid Base64 throws FormatException, which is caught below so
                // the method returns empty.
                strVal = Encoding.UTF8.GetString(Convert.FromBase64String(strVal));
            }
            catch {
                strVal = String.Empty;
            }
            return strVal;
        }
        public static string GetStringEncoded(string key, string def) {
            string strVal = GetStringEncoded(key);
            return (strVal != String.Empty) ? strVal : def;
        }
        
        public static void SetString(string key, string val) {
            if (dicSettings.ContainsKey(key))
                dicSettings[key] = val;
            else
                dicSettings.Add(key, val);
        }
        public static void SetStringEncoded(string key, string val) {
            // An empty value is stored as empty rather than encoded, so GetStringEncoded returns
            // it at once. A null val throws ArgumentNullException from GetBytes.
            string strVal = (val == String.Empty) ? String.Empty : Convert.ToBase64String(Encoding.UTF8.GetBytes(val));
            SetString(key, strVal);
        }

        // integers
        public static int GetInt(string key) {
            string strVal = GetString(key);
            int intVal = 0;
            try {
                // int.Parse uses the current culture and accepts surrounding whitespace and a
                // sign. It throws on empty input, text, group separators such as "1,000", or
                // values beyond Int32, and each of these ends as 0.
                intVal = int.Parse(strVal);
            }
            catch {
                intVal = 0;
            }
            return intVal;
        }
        public static int GetInt(string key, int def) {
            string strVal = GetString(key);
            // Without this check an empty value would still end as def through the parse failure;
            // the check only avoids the exception.
            if (strVal == String.Empty) return def;
            int intVal = def;
            try {
                intVal = int.Parse(strVal);
            }
            catch {
                intVal = def;
            }
            return intVal;
        }
        public static int GetIntEncoded(string key) {
            string strVal = GetStringEncoded(key);
            int intVal = 0;
            try {
                intVal = int.Parse(strVal);
            }
            catch {
                intVal = 0;
            }
            return intVal;
        }
        public static int GetIntEncoded(string key, int def) {
            string strVal = GetStringEncoded(key);
            // Same pattern after decoding: a missing key, bad Base64 and a bad number all return
            // def.
            if (strVal == String.Empty) return def;
            int intVal = def;
            try {
                intVal = int.Parse(strVal);
            }
            catch {
                intVal = def;
            }
            return intVal;
        }
        
        public static void SetInt(string key, int val) {
            SetString(key, val.ToString());
        }
        public static void SetIntEncoded(string key, int val) {
            SetStringEncoded(key, val.ToString());
        }

        // booleans
        public static bool GetBool(string key) {
            string strVal = GetString(key);
            bool blnVal = false;
            try {
                // bool.Parse accepts "True" or "False" in any case, with surrounding whitespace.
                // Values such as "1", "yes" or empty throw and give false.
                blnVal = bool.Parse(strVal);
            }
            catch {
                blnVal = false;
            }
            return blnVal;
        }
        public static bool GetBool(string key, bool def) {
            string strVal = GetString(key);
            if (strVal == String.Empty) return def;
            bool blnVal = def;
            try {
                blnVal = bool.Parse(strVal);
            }
            catch {
                blnVal = def;
            }
            return blnVal;
        }
        public static bool GetBoolEncoded(string key) {
            string strVal = GetStringEncoded(key);
            bool blnVal = false;
            try {
                blnVal = bool.Parse(strVal);
            }
            catch {
                blnVal = false;
            }
            return blnVal;
        }
        public static bool GetBoolEncoded(string key, bool def) {
            string strVal = GetStringEncoded(key);
            if (strVal == String.Empty) return def;
            bool blnVal = def;
            try {
                blnVal = bool.Parse(strVal);
            }
            catch {
                blnVal = def;
            }
            return blnVal;
        }
        
        public static void SetBool(string key, bool val) {
            // bool.ToString writes "True" or "False", which bool.Parse reads back.
            SetString(key, val.ToString());
        }
        public static void SetBoolEncoded(string key, bool val) {
            SetStringEncoded(key, val.ToString());
        }

    } //end CSSettings

}
