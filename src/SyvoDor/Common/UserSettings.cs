using System;
using System.Linq;
using System.Xml.Linq;

namespace SyvoDor.Common
{
    /// <summary>
    /// The user the widget signs in to the SyvoDor service with: the User element of
    /// ApplicationData\SyvoDor\WidgetSettings.xml, which the Installer writes.
    /// </summary>
    public class UserSettings
    {
        protected static readonly string SettingsFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\SyvoDor\WidgetSettings.xml";

        /// <summary>
        /// The loaded file, kept whole so that a store writes back the Installer's layout and
        /// comments.
        /// </summary>
        private XDocument document;

        protected XElement User { get; private set; }

        /// <summary>
        /// The same instance as WidgetUserSettings.GetInstance, so the user is the one the widget
        /// settings hold.
        /// </summary>
        public static UserSettings GetInstance
        {
            get { return WidgetUserSettings.GetInstance; }
        }

        public string UserName { get; private set; }

        /// <summary>
        /// Stored encrypted by SymmetricEncryption; this is the decrypted password.
        /// </summary>
        public string Password { get; private set; }

        /// <summary>
        /// Reloads this instance from the settings file and returns it. The file holds a single
        /// user in the "Default" profile, so the arguments select nothing else.
        /// </summary>
        public virtual UserSettings GetUserSettings(string profile, string userName = "")
        {
            document = XDocument.Load(SettingsFile);
            User = document.Root.Elements("User").First();
            UserName = (string)User.Attribute("UserName");
            Password = SymmetricEncryption.Decrypt((string)User.Attribute("Password"));
            return this;
        }

        protected void Save()
        {
            document.Save(SettingsFile);
        }
    }
}
