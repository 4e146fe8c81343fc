/*
 * Holds the Accessibility page's choices: a map from display label to format code, and the
 * selected output format, which the constructor reads from the user settings. WidgetSettingsModel
 * adds it as the fourth page (index 3) and sets SelectedConversionType on it.
 */
using SyvoDor.Common;
using System.Collections.Generic;

namespace SyvoDor.Widget
{
    public class AccessibilityViewModel : ObservableObject, IPageViewModel
    {

        private WidgetUserSettings _userSettings;
        public Dictionary<string, string> SupportedAccessibilityFormats { get; set; } = new Dictionary<string, string>
        {
            {"doc - Microsoft Word", "OFF_MSWord"},
            {"docx - Microsoft Word", "OFF_DOCX"},
            {"rtf - Rich Text Format", "OFF_RTF" },
            {"pdf – Tagged PDF", "OFF_PDFA" },
            {"pdf - Tagged PDF (text over image)", "OFF_PDF" },
            {"pdf - Tagged PDF (image over text)", "OFF_PDFv2" },
            {"xml - Markup document", "OFF_XML"},
            {"txt - Windows text", "OFF_Text" },
            {"htm - HTML", "OFF_HTML"},
            {"csv - Comma separated", "OFF_CSV"},
            { "xls - Markup document", "OFF_MSExcel" },
            {"xlsx - Microsoft Excel", "OFF_XLSX"}

        };

        public AccessibilityViewModel()
        {
            _userSettings = WidgetUserSettings.GetInstance;
            // Taken as-is; nothing checks that it matches a code in SupportedAccessibilityFormats.
            OutputAccessibilityFormat = _userSettings.Accessibility_defaulttargetdocumentformat;
         
        }

        public string Name
        {
            get
            {
                // Compared with DefaultConversionType to pick the start page, so changing this
                // text changes that match.
                return "Accessibility";
            }
        }

        public string OutputAccessibilityFormat { get; set; }
        public bool SelectedConversionType { get; set; }
    }
}
