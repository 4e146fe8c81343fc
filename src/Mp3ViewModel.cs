using SyvoDor.Common;
using System.Collections.Generic;
using Resources = SyvoDor.Widget.Properties.Resources;
namespace SyvoDor.Widget
{

    /// <summary>
    /// ViewModel for MP3 page to initialize the option settings with respective default values.
    /// </summary>
    public partial class Mp3ViewModel : ObservableObject, IPageViewModel
    {
        private WidgetUserSettings _userSettings;

        public Dictionary<string, string> SupportedAudioLanguages { get; set; } = new Dictionary<string, string>
        {
            {Resources.Language_English, "eng"},
            { Resources.Language_Basque, "eus"},
            { Resources.Language_Catalan, "cat"},
            { Resources.Language_Danish, "dan" },
            { Resources.Language_Dutch, "nld"},
            { Resources.Language_Finnish, "fin"},
            { Resources.Language_French, "fra"},
            { Resources.Language_German, "deu"},
            { Resources.Language_Greek, "gre"},
            { Resources.Language_Hindi, "hin"},
            { Resources.Language_Icelandic, "isl"},
            { Resources.Language_Italian, "ita"},
            { Resources.Language_Norwegian, "nor" },
            {Resources.Language_Polish, "pol"},
            { Resources.Language_Portugal, "por"},
            { Resources.Language_Romanian, "ron"},
            { Resources.Language_Russian, "rus"},
            { Resources.Language_Slovene, "slv"},
            { Resources.Language_Spanish, "spa"},
            { Resources.Language_Swedish, "swe"},
            { Resources.Language_Valencian, "vlc"}
        };

        /// <summary>
        /// Normal maps to an empty string here, while SpeedList maps it to "0". The two lists are
        /// not interchangeable when matching saved values.
        /// </summary>
        public Dictionary<string, string> SupportedPlayLists { get; set; } = new Dictionary<string, string>
        {
            {Resources.Speed_Normal, "" },
            { Resources.Speed_Medium, "25"},
            {Resources.Speed_Fast, "50"},
            { Resources.Speed_VeryFast, "100"}
        };

         /// <summary>
         /// The values are rate offsets stored as strings. The saved Audio_targetaudiorate must
         /// equal one of them exactly, so Normal must be saved as "0" and not as "".
         /// </summary>
         public Dictionary<string, string> SpeedList { get; set; } = new Dictionary<string, string>
        {
            {Resources.Speed_Normal, "0" },
            { Resources.Speed_Medium, "25"},
            {Resources.Speed_Fast, "50"},
            { Resources.Speed_VeryFast, "100"}
        };

        /// <summary>
        /// Initializes the ViewModel for MP3 Page with the default SyvoDor settings only for the first time.
        /// </summary>
        public Mp3ViewModel()
        {
            _userSettings = WidgetUserSettings.GetInstance;
            // The saved language code must be one of the dictionary values, or the language combo
            // box shows no selection.
            OutputAudioLanguage = _userSettings.Audio_language;
            OutputAudioPlayList = _userSettings.Audio_titlesheets;
            OutputAudioSpeed = _userSettings.Audio_targetaudiorate;
            // The MP3 outputs start from the saved settings too, so the page opens on the user's
            // last choice; the saved values are taken as-is without checking them against the lists.
            OutputMp3Language = _userSettings.MP3_language;
            OutputMp3Speed = _userSettings.MP3_speedoptions;
        }

        public string OutputAudioLanguage { get; set; }
        public string OutputAudioSpeed { get; set; }

        public string OutputAudioPlayList { get; set; }
        public bool SelectedConversionType { get; set; }

    }
}
