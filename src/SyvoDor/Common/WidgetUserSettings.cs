using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace SyvoDor.Common
{
    /// <summary>
    /// The widget's conversion and destination options, read from and stored to the User element
    /// of WidgetSettings.xml. A property named Element_attribute is that attribute of that element
    /// (Ebook_* are the attributes of "E-book"); DefaultConversionType and InputType are the texts
    /// of the ConversionType and InputType elements. An option whose element the file does not hold
    /// reads as null and is not stored.
    /// </summary>
    public class WidgetUserSettings : UserSettings
    {
        private static WidgetUserSettings instance;

        private static readonly List<PropertyInfo> Options = typeof(WidgetUserSettings).GetProperties().Where(p => p.Name.Contains("_")).ToList();

        /// <summary>
        /// Loaded from the settings file on first use.
        /// </summary>
        public static new WidgetUserSettings GetInstance
        {
            get { return instance ?? (instance = (WidgetUserSettings)new WidgetUserSettings().GetUserSettings("Default")); }
        }

        /// <summary>
        /// The folder of the files last dropped or picked, where "source" delivery saves.
        /// </summary>
        public static string Location { get; set; } = string.Empty;

        public string DefaultConversionType { get; set; }
        public string InputType { get; set; }

        public string MP3_language { get; set; }
        public string MP3_speedoptions { get; set; }

        public string Audio_language { get; set; }
        public string Audio_titlesheets { get; set; }
        public string Audio_targetaudiorate { get; set; }

        public string Braille_language { get; set; }
        public string Braille_contraction { get; set; }
        public string Braille_enUSenGBenUEBContraction { get; set; }
        public string Braille_daDKContraction { get; set; }
        public string Braille_nbNOContraction { get; set; }
        public string Braille_brailledotsformat { get; set; }
        public string Braille_daDKBrailledotsformat { get; set; }
        public string Braille_outputformat { get; set; }
        public string Braille_charactersperline { get; set; }
        public string Braille_linesperpage { get; set; }
        public string Braille_duplex { get; set; }
        public string Braille_pagenumbering { get; set; }

        public string Ebook_format2 { get; set; }
        public string Ebook_format3 { get; set; }
        public string Ebook_format4 { get; set; }
        public string Ebook_defaultFormat { get; set; }
        public string Ebook_basefontsize { get; set; }

        public string Accessibility_targetdocumentformat1 { get; set; }
        public string Accessibility_targetdocumentformat2 { get; set; }
        public string Accessibility_targetdocumentformat4 { get; set; }
        public string Accessibility_targetdocumentformat11 { get; set; }
        public string Accessibility_defaulttargetdocumentformat { get; set; }

        public string Daisy_daisyoutput { get; set; }

        public string ConvertedResultLocation_typeFormat4 { get; set; }
        public string ConvertedResultLocation_typeDefault { get; set; }
        public string ConvertedResultLocation_email { get; set; }
        public string ConvertedResultLocation_destinationFolder { get; set; }

        public override UserSettings GetUserSettings(string profile, string userName = "")
        {
            base.GetUserSettings(profile, userName);
            DefaultConversionType = (string)User.Element("ConversionType");
            InputType = (string)User.Element("InputType");
            foreach (var option in Options)
            {
                option.SetValue(this, (string)User.Element(ElementName(option))?.Attribute(AttributeName(option)));
            }
            return this;
        }

        public void StoreUserSettings()
        {
            User.SetElementValue("ConversionType", DefaultConversionType);
            User.SetElementValue("InputType", InputType);
            foreach (var option in Options)
            {
                User.Element(ElementName(option))?.SetAttributeValue(AttributeName(option), option.GetValue(this));
            }
            Save();
        }

        private static string ElementName(PropertyInfo option)
        {
            string name = option.Name.Substring(0, option.Name.IndexOf('_'));
            return name == "Ebook" ? "E-book" : name;
        }

        private static string AttributeName(PropertyInfo option)
        {
            return option.Name.Substring(option.Name.IndexOf('_') + 1);
        }
    }
}
