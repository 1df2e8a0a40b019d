/*
 * Stores the path of the last configuration file as a per-user setting, reached through one
 * synchronized Default instance; it reads as the empty string until something is saved.
 */
using System.Configuration;

namespace EmuLaunch.Properties
{
    /// <summary>
    /// User settings kept between runs of the application.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string LastConfigFile
        {
            get { return (string)this["LastConfigFile"]; }
            set { this["LastConfigFile"] = value; }
        }
    }
}
