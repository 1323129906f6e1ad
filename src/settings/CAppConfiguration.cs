/*
 * Caches the appSettings of one configuration file in a sorted list and writes single settings
 * back to that file. OpenExeConfiguration opens the file named by the path with .config appended,
 * and the default constructor uses this assembly's own location. After each write the cache is
 * rebuilt from the file.
 */
using System.Reflection;
using System.Collections.Generic;
using System.Configuration;

namespace brivatia.online.sync.common.settings {
    public class CAppConfiguration {

        private SortedList<string, string> slSettings = new SortedList<string, string>();
        private string strPath = string.Empty;

        public CAppConfiguration() {

            strPath = Assembly.GetExecutingAssembly().Location;
            mLoad();

        }

        public CAppConfiguration(string path) {

            strPath = path;
            mLoad();
            
        }

        public SortedList<string,string> SettingsList { get { return slSettings; } }

        public string GetAppSetting(string key) {

            string strVal = string.Empty;
            if (slSettings.ContainsKey(key)) strVal = slSettings[key];

            return strVal;

        }

        public void SetAppSetting(string key, string val) {

            // The add-or-update choice is made from the cache, not from the file, so it assumes
            // the file still holds the keys it held at the last load.
            Configuration cfg = ConfigurationManager.OpenExeConfiguration(strPath);
            if (slSettings.ContainsKey(key))
                cfg.AppSettings.Settings[key].Value = val;
            else
                cfg.AppSettings.Settings.Add(key, val);
            cfg.Save();
            cfg = null;

            RefreshApp();

        }

        public void RefreshApp() {

            // Clear must come first because mLoad uses Add, which throws on a key already in the
            // list. RefreshSection makes ConfigurationManager.AppSettings reread the running
            // application's section.
            slSettings.Clear();
            mLoad();

            ConfigurationManager.RefreshSection("appSettings");

        }

        private void mLoad() {

            Configuration cfg = ConfigurationManager.OpenExeConfiguration(strPath);
            foreach (string key in cfg.AppSettings.Settings.AllKeys) {
                slSettings.Add(key, cfg.AppSettings.Settings[key].Value);
            }
            cfg = null;

        }

    } //end CAppConfiguration

}
