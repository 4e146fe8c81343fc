/*
 * Holds the E-book page's format and base font size choices, each map going from display label to
 * code, and starts both selections from the user settings. WidgetSettingsModel adds it as the
 * third page (index 2).
 */
using SyvoDor.Common;
using System.Collections.Generic;

namespace SyvoDor.Widget
{
    /// <summary>
    /// ViewModel for Ebook page to initialize the option settings with respective default values.
    /// </summary>
    public class EbookViewModel : ObservableObject, IPageViewModel
    {

        private WidgetUserSettings _userSettings;
        public Dictionary<string, string> SupportedEbookFormats { get; set; } = new Dictionary<string, string>
        {
            {"EPUB", "epub"},
            {"EPUB3 with media overlay", "epub3wmo"},
            {"MOBI (Kindle)", "mobi" },
            {"Text", "txt" },
            {"RTF", "rtf" }

        };

        /// <summary>
        /// Values are strings: Normal maps to 0, the others to their point size, e.g. Large (16pt)
        /// to 16.
        /// </summary>
        public Dictionary<string, string> SupportedEbookFontSizes { get; set; } = new Dictionary<string, string>
        {
            {"Normal", "0"},
            {"Large (16pt)", "16"},
            { "XLarge (24pt)", "24" },
            { "Huge (40pt)", "40" },
        };

        /// <summary>
        /// Initializes the ViewModel for E-book Page with the default SyvoDor settings.
        /// </summary>
        public EbookViewModel()
        {
            _userSettings = WidgetUserSettings.GetInstance;
            // Both are taken as-is; a stored code missing from these maps is kept unchecked.
            OutputEbookFormat = _userSettings.Ebook_defaultFormat;
            OutputEbookFontSize = _userSettings.Ebook_basefontsize;
        }

        public string Name
        {
            get
            {
                // Matched against DefaultConversionType to pick the start page.
                return "E-book";
            }
        }

        public string OutputEbookFormat { get; set; }

        public string OutputEbookFontSize { get; set; }

        public bool SelectedConversionType { get; set; }

    }
}
