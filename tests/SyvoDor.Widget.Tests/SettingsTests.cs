/*
 * Checks the settings round trip: the Installer writes WidgetSettings.xml and SystemSettings.xml,
 * and the widget reads back its defaults. It also checks that a stored change survives a reload
 * and is written in the Installer's XML layout. These tests work on the real files in the profile
 * and machine folders, which the other test classes share.
 */
using SyvoDor.Common;
using System;
using System.IO;
using System.Xml.Linq;
using Xunit;

namespace SyvoDor.Widget.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// This is the per-user file the widget's options are stored in; SystemSettings.xml is the
        /// machine-wide file that also holds the service's BaseURL.
        /// </summary>
        private static readonly string WidgetSettingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SyvoDor", "WidgetSettings.xml");
        private static readonly string SystemSettingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "SyvoDor", "SystemSettings.xml");

        [Fact]
        public void InstallerWritesTheSettingsThatTheWidgetReads()
        {
            // Deleting the file first proves that the Installer creates it, since other tests
            // leave one behind.
            File.Delete(SystemSettingsFile);

            var settings = InstalledSettings.Install();

            Assert.True(File.Exists(SystemSettingsFile));
            Assert.Equal("MP3", settings.DefaultConversionType);
            Assert.Equal("File", settings.InputType);
            Assert.Equal("enUS", settings.MP3_language);
            Assert.Equal("full", settings.Braille_daDKContraction);
            Assert.Equal("false", settings.Braille_duplex);
            Assert.Equal("epub", settings.Ebook_format3);
            Assert.Equal("OFF_PDFA", settings.Accessibility_targetdocumentformat4);
            Assert.Equal("1", settings.Daisy_daisyoutput);
            Assert.Equal("desktop", settings.ConvertedResultLocation_typeDefault);
            Assert.Equal("", settings.ConvertedResultLocation_destinationFolder);
            // The Installer writes no Audio element, so options under it read as null. The stored
            // layout below is checked for the same absence.
            Assert.Null(settings.Audio_language);

            Assert.Equal("widget.user@mail.example", UserSettings.GetInstance.UserName);
            Assert.Equal("<DEFAULT_PASSWORD>", UserSettings.GetInstance.Password);
        }

        [Fact]
        public void StoredChangeComesBackThroughGetUserSettings()
        {
            var settings = InstalledSettings.Store(s =>
            {
                s.DefaultConversionType = "E-book";
                s.Ebook_format4 = "txt";
                s.ConvertedResultLocation_typeDefault = "email";
                s.ConvertedResultLocation_email = "reader@mail.example";
            });
            // The in-memory object is changed after storing, so the reloaded "txt" proves the
            // values come from the file.
            settings.Ebook_format4 = "not stored";

            var reloaded = (WidgetUserSettings)settings.GetUserSettings("Default");

            Assert.Equal("E-book", reloaded.DefaultConversionType);
            Assert.Equal("txt", reloaded.Ebook_format4);
            Assert.Equal("reader@mail.example", reloaded.ConvertedResultLocation_email);
            Assert.Equal("<DEFAULT_PASSWORD>", reloaded.Password);

            // Stored in the Installer's layout: one User, options as attributes of their elements.
            var user = XDocument.Load(WidgetSettingsFile).Root.Element("User");
            // The conversion type is the element's text, and each type's options are attributes of
            // an element named after the type, such as "E-book".
            Assert.Equal("E-book", (string)user.Element("ConversionType"));
            Assert.Equal("txt", (string)user.Element("E-book").Attribute("format4"));
            Assert.Equal("email", (string)user.Element("ConvertedResultLocation").Attribute("typeDefault"));
            Assert.Null(user.Element("Audio"));
        }
    }
}
