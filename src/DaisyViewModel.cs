/*
 * Holds the DAISY page's single output choice and its one-entry format list, with the selection
 * read from the user settings; WidgetSettingsModel adds it as the fifth page (index 4).
 */
using SyvoDor.Common;
using System.Collections.Generic;

namespace SyvoDor.Widget
{
    /// <summary>
    /// ViewModel for DAISY Talking Book DTB format.
    /// </summary>
    public class DaisyViewModel : ObservableObject, IPageViewModel
    {
        private WidgetUserSettings _userSettings;

        public Dictionary<string, string> SupportedDaisyFormats { get; set; } = new Dictionary<string, string>
        {
            {"DAISY Talking book", "1"},
        };

        public DaisyViewModel()
        {
            _userSettings = WidgetUserSettings.GetInstance;
            // Taken as-is, not checked against SupportedDaisyFormats.
            OutputDaisyFormat = _userSettings.Daisy_daisyoutput;
        }

        public string Name
        {
            get
            {
                return "DAISY";
            }
        }

        public string OutputDaisyFormat { get; set; }
        public bool SelectedConversionType { get; set; }
    }
}
