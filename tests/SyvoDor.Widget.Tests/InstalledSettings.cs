using SyvoDor.Common;
using System;
using System.Collections;
using System.IO;
using Xunit;

// The tests share the settings files, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SyvoDor.Widget.Tests
{
    internal static class InstalledSettings
    {
        /// <summary>
        /// Runs the Installer, which writes WidgetSettings.xml anew with its defaults, and reloads
        /// the settings. Under Mono the Installer then stops at its Windows-only ACL step, after
        /// the files are written.
        /// </summary>
        public static WidgetUserSettings Install()
        {
            try
            {
                new Installer1().Install(new Hashtable());
            }
            catch (PlatformNotSupportedException)
            {
            }
            return (WidgetUserSettings)WidgetUserSettings.GetInstance.GetUserSettings("Default", "");
        }

        /// <summary>
        /// The Installer's settings with a change stored over them.
        /// </summary>
        public static WidgetUserSettings Store(Action<WidgetUserSettings> change)
        {
            var settings = Install();
            change(settings);
            settings.StoreUserSettings();
            return settings;
        }

        /// <summary>
        /// A new file of that name, in a folder of its own.
        /// </summary>
        public static string NewFile(string name, string content = "document text")
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, content);
            return path;
        }
    }
}
