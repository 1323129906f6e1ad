/*
 * Carries settings across WCF as three public sorted lists keyed by name, one each for strings,
 * ints and bools. IClientPanel returns it from GetSettings and accepts it in SetSettings. The
 * lists are independent, so one key can hold a string, an int and a bool at the same time.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace brivatia.online.sync.common.settings {

    [DataContract]
    public class CSettingHolder {

        [DataMember]
        public SortedList<string, string> slStrings = new SortedList<string, string>();
        [DataMember]
        public SortedList<string, int> slIntegers = new SortedList<string, int>();
        [DataMember]
        public SortedList<string, bool> slBools = new SortedList<string, bool>();

        public CSettingHolder() { }

        /// <summary>
        /// A missing key reads as false here, as 0 in GetInteger and as empty in GetString, so a
        /// reader cannot tell a missing key from a stored default.
        /// </summary>
        public bool GetBool(string key) {

            if (slBools.ContainsKey(key)) return slBools[key];
            return false;

        }

        public void SetBool(string key, bool val) {

            // The setters add or overwrite, so each key appears at most once per list. A null key
            // throws ArgumentNullException.
            if (slBools.ContainsKey(key)) 
                slBools[key] = val;
            else
                slBools.Add(key, val);

        }

        public int GetInteger(string key) {

            if (slIntegers.ContainsKey(key)) return slIntegers[key];
            return 0;

        }

        public void SetInteger(string key, int val) {

            if (slIntegers.ContainsKey(key))
                slIntegers[key] = val;
            else
                slIntegers.Add(key, val);

        }

        public string GetString(string key) {

            if (slStrings.ContainsKey(key)) return slStrings[key];
            return string.Empty;

        }

        public void SetString(string key, string val) {

            if (slStrings.ContainsKey(key))
                slStrings[key] = val;
            else
                slStrings.Add(key, val);

        }

    } //end CSettingHolder

}
