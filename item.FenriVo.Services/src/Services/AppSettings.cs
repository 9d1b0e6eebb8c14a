using System;
using System.Configuration;

namespace item.FenriVo.Services
{
    /// <summary>
    /// On the fly AppSetting store and retrieve
    /// </summary>
    public static class AppSettings
    {
        /// <summary>
        /// Get a value from AppSettings.
        /// Doesn't catch any errors
        /// </summary>
        /// <param name="key">Key to find</param>
        /// <returns>Return value</returns>
        public static string Get(string key)
        {
            // Returns null when the key is absent; callers must handle that rather than expect an
            // empty string.
            return ConfigurationManager.AppSettings[key];
        }
        /// <summary>
        /// Set a key in the AppSettings.
        /// Doesn't catch any errors
        /// </summary>
        /// <typeparam name="T">Value type</typeparam>
        /// <param name="key">Key to set</param>
        /// <param name="value">Value to set</param>
        public static void Set<T>(string key, T value)
        {
            // Opens the executable's own config file, so the write goes to the shared app config
            // and not to a per-user file.
            Configuration config =
              ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Remove first because Add on an existing key would append to the old value instead of
            // replacing it.
            config.AppSettings.Settings.Remove(key);
            config.AppSettings.Settings.Add(key, Convert.ToString(value));
            // A failed save is passed on to the caller, so the value is not reported as stored.
            config.Save(ConfigurationSaveMode.Minimal);

            // Without this refresh, Get keeps returning the cached value read at startup.
            ConfigurationManager.RefreshSection("appSettings");
        }

    }
}
