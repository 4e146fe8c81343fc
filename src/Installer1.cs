/*
 * Sets up and removes the widget's data folders and settings files as a custom installer step. On
 * install it creates a machine-wide folder and a per-user folder, writes system settings into the
 * first only if they are missing, and always rewrites the widget settings in the second. It then
 * adds access rules to both folders. Rollback and uninstall share Cleanup, which deletes both
 * folders or only the widget settings file, depending on whether a Settings.xml exists in the user
 * folder. Uninstall first stops a running widget process. Both folder paths are instance fields
 * computed at construction and used by every step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO; 
using System.ComponentModel;
using System.Configuration.Install;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml;
using System.Xml.Linq;
using SyvoDor.Common;

namespace SyvoDor.Widget
{
    /// <summary>
    /// RunInstaller(true) lets installer tooling find and run this class during setup and removal.
    /// </summary>
    [RunInstaller(true)]
    public class Installer1 : Installer
    {
        #region Data Members
        private IContainer components;
        /// <summary>
        /// Machine-wide folder that holds SystemSettings.xml; every step joins file names onto this
        /// path with a backslash.
        /// </summary>
        string commonApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\SyvoDor";
        /// <summary>
        /// ApplicationData resolves for the account the installer runs under, so this is that
        /// account's folder only, not one for every user on the machine.
        /// </summary>
        string applicationData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\SyvoDor";
        /// <summary>
        /// Default account written into the generated widget settings; GenerateWidgetSettings
        /// stores the password below only after passing it through SymmetricEncryption.Encrypt.
        /// </summary>
        static string defaultUserName = "widget.user@mail.example";
        static string defaultPassword = "<DEFAULT_PASSWORD>";
        #endregion
        public Installer1()
        {
            InitializeComponent();
        }
        public override void Install(System.Collections.IDictionary savedState)
        {
            // Runs the base installer's own work before any folders or files are created here.
            base.Install(savedState);
            if (!Directory.Exists(commonApplicationData))
            {
                Directory.CreateDirectory(commonApplicationData);
            }
            if (!Directory.Exists(applicationData))
            {
                Directory.CreateDirectory(applicationData);
            }

            // System settings are written only when absent, so a reinstall keeps an existing
            // machine-wide file unchanged.
            if (!File.Exists(commonApplicationData + "\\SystemSettings.xml"))
            {
                GenerateSystemSettings();
            }

            // Widget settings are regenerated on every install; an existing file is deleted first,
            // so its values return to the defaults in GenerateWidgetSettings.
            if (File.Exists(applicationData + "\\WidgetSettings.xml"))
            {
                File.Delete(applicationData + "\\WidgetSettings.xml");
                GenerateWidgetSettings();
            }
            else
            {
                GenerateWidgetSettings();
            }

            DirectoryInfo commonDirectory = new DirectoryInfo(commonApplicationData);
            DirectorySecurity commonSecurity = commonDirectory.GetAccessControl();
            // Gives the world SID read-and-execute access; with NoPropagateInherit the rule is
            // inherited by the folder's direct child folders and files but not by deeper levels.
            commonSecurity.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.ReadAndExecute, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.NoPropagateInherit, AccessControlType.Allow));
            commonDirectory.SetAccessControl(commonSecurity);

            DirectoryInfo userDirectory = new DirectoryInfo(applicationData);
            DirectorySecurity userSecurity = userDirectory.GetAccessControl();
            // Grants full control to the account running the installer, with the same inheritance
            // scope as the rule on the common folder.
            userSecurity.AddAccessRule(new FileSystemAccessRule(WindowsIdentity.GetCurrent().User, FileSystemRights.FullControl, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.NoPropagateInherit, AccessControlType.Allow));
            userDirectory.SetAccessControl(userSecurity);
        }
        public override void Rollback(System.Collections.IDictionary savedState)
        {
            base.Rollback(savedState);
            // Rollback reuses the uninstall cleanup, so a failed install removes the same folders
            // and files an uninstall would.
            Cleanup();
        }
        public override void Commit(System.Collections.IDictionary savedState)
        {
            base.Commit(savedState);
        }
        public override void Uninstall(System.Collections.IDictionary savedState)
        {
            Process myProcess = null;
            // Scans all processes and keeps only the first whose lower-cased name contains
            // "syvodor.widget"; for example, "SyvoDor.Widget" matches. Any further matching
            // process is left running.
            System.Diagnostics.Process[] processlist = System.Diagnostics.Process.GetProcesses();
            foreach (Process theprocess in processlist)
            {
                if (theprocess.ProcessName.ToLower().Contains("syvodor.widget"))
                {
                    myProcess = theprocess;
                    break;
                }
            }

            if (myProcess != null)
            {
                // Ends the process before the base uninstall and Cleanup remove the files it uses.
                myProcess.Kill();
            }
            base.Uninstall(savedState);
            Cleanup();
        }
        void Cleanup()
        {
            // When the user folder has no Settings.xml, both folders are deleted with all their
            // contents. When it has one, only WidgetSettings.xml is removed and both folders stay.
            // Nothing is removed when the user folder itself is absent, even if the common folder
            // exists.
            if (Directory.Exists(applicationData))
            {
                if (File.Exists(applicationData + "\\Settings.xml") == false)
                {
                    Directory.Delete(applicationData, true);
                    if (Directory.Exists(commonApplicationData))
                    {
                        Directory.Delete(commonApplicationData, true);
                    }
                }
                else
                {
                    File.Delete(applicationData + "\\WidgetSettings.xml");
                }
            }
        }
        void GenerateSystemSettings()
        {
            // Builds a Configuration root with the service base URL and the desktop application
            // path. The path is picked by Environment.Is64BitOperatingSystem: the x86 Program
            // Files location on 64-bit systems, the plain one otherwise.
            XDocument xdoc = new XDocument(
                new XDeclaration("1.0", "UTF-8", null),
                    new XElement("Configuration",
                        new XElement("Service",
                            new XAttribute("BaseURL", "http://203.0.113.10")),
                        new XElement("DesktopApplication",
                            new XAttribute("Path", Environment.Is64BitOperatingSystem ? @"C:\Program Files (x86)\Sensus ApS\SyvoDor" : @"C:\Program Files\Alreno ApS\SyvoDor"))));

            XmlWriter xml = XmlWriter.Create(new StringWriter());
            xdoc.Save(xml);
            xml.Close();
            // Saving to a path creates or overwrites the file with the declaration and the whole
            // tree.
            xdoc.Save(commonApplicationData + "\\SystemSettings.xml");
        }

        void GenerateWidgetSettings()
        {
            // Builds a single User entry with the default account and a default for each
            // conversion type. The XML comments placed in the file list the allowed values for
            // each setting, for anyone editing it by hand.
            XDocument xdoc = new XDocument(
                new XDeclaration("1.0", "UTF-8", null),
                new XElement("Users",
                    new XElement("User",
                        new XAttribute("UserName", defaultUserName),
                        new XAttribute("Password", SymmetricEncryption.Encrypt(defaultPassword)),
                        new XComment(" Options: File/URL/Text "),
                        new XElement("InputType", "File"),
                        new XComment(" Options: Accessibility/Braille/DAISY/E-book/MP3 "),
                        new XElement("ConversionType", "MP3"),
                        new XComment(" MP3 options "),
                        new XElement("MP3",
                            new XAttribute("language", "enUS"),
                            new XAttribute("speedoptions", 0)),
                        new XComment(" Braille options "),
                        new XElement("Braille",
                            new XAttribute("language", "enUEB"),
                            new XAttribute("contraction", "grade1"),
                            new XAttribute("enUSenGBenUEBContraction", "grade1"),
                            new XAttribute("daDKContraction", "full"),
                            new XAttribute("nbNOContraction", "level1"),
                            new XAttribute("brailledotsformat", 6),
                            new XAttribute("daDKBrailledotsformat", 6),
                            new XAttribute("outputformat", 0),
                            new XAttribute("charactersperline", 40),
                            new XAttribute("linesperpage", 25),
                            new XAttribute("duplex", false),
                            new XAttribute("pagenumbering", 0)),
                        new XComment(" E-book options "),
                        new XElement("E-book",
                            new XAttribute("format2", "epub"),
                            new XAttribute("format3", "epub"),
                            new XAttribute("format4", "epub"),
                            new XAttribute("defaultFormat", "epub"),
                            new XAttribute("basefontsize", 0)),
                        new XComment(" Accessibility options "),
                        new XElement("Accessibility",
                            new XAttribute("targetdocumentformat1", "OFF_RTF"),
                            new XAttribute("targetdocumentformat2", "OFF_Text"),
                            new XAttribute("targetdocumentformat4", "OFF_PDFA"),
                            new XAttribute("targetdocumentformat11", "OFF_MSWord"),
                            new XAttribute("defaulttargetdocumentformat", "OFF_MSWord")),
                        new XComment(" Daisy options "),
                        new XElement("Daisy", new XAttribute("daisyoutput", 1)),
                        new XComment(" type=desktop/downloads/source/other/email "),
                        new XElement("ConvertedResultLocation",
                            new XAttribute("typeFormat4", "desktop"),
                            new XAttribute("typeDefault", "desktop"),
                            new XAttribute("email", ""),
                            new XAttribute("destinationFolder", ""))
                        )));

            XmlWriter xml = XmlWriter.Create(new StringWriter());
            xdoc.Save(xml);
            xml.Close();
            // Overwrites any file of the same name; Install has already deleted the old one before
            // calling this.
            xdoc.Save(applicationData + "\\WidgetSettings.xml");
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        #endregion
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is created in InitializeComponent and is disposed only on an explicit
            // Dispose, not during finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
