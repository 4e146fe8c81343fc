/*
 * Holds the Braille page's option lists and selections, each starting from the user settings.
 * Language drives the rest: setting OutputBrailleLanguage rebuilds the contraction and dot-format
 * lists and reloads their selected values, and those two lists and selections raise
 * PropertyChanged so a bound view refreshes. The constructor must assign _userSettings before the
 * language, because the language setter reads it. WidgetSettingsModel adds this as the second page
 * (index 1).
 */
using SyvoDor.Common;
using System.Collections.Generic;

namespace SyvoDor.Widget
{
    /// <summary>
    /// ViewModel for Braille page to initialize the option settings with respective default values.
    /// </summary>
    public class BrailleViewModel : ObservableObject, IPageViewModel
    {
        private WidgetUserSettings _userSettings;

        private string _outputBrailleLangauge;
        private string _outputBrailleContraction;
        private string _outputBrailleDotsFormat;
        /// <summary>
        /// Keys are labels shown to the user; values are the language codes that the
        /// OutputBrailleLanguage setter switches on, such as enUS or daDK.
        /// </summary>
        private Dictionary<string, string> supportedBrailleLanguages = new Dictionary<string, string>
        {
            {"Unified English Braille", "enUEB"},
            {"American English", "enUS"},
            { "British English", "enGB" },
            {"Bulgarian", "bgBG"},
            {"Czech", "czCH"},
            {"Danish", "daDK"},
            {"French", "frFR"},
            {"German", "deDE"},
            {"Greek", "elGR"},
            {"Hungarian", "huHU"},
            {"Icelandic", "isIS"},
            {"Italian", "itIT"},
            {"Lithuanian", "ltLT"},
            { "Norwegian", "nbNO" },
            { "Polish", "plPL" },
            {"Portugesse", "ptPT"},
            {"Romanian", "roRO"},
            {"Slovak", "skSK"},
            {"Slovenian", "slSI"},
            {"Spanish", "esES"}
        };

        /// <summary>
        /// These starting lists hold only the defaults that the language setter restores for
        /// languages it has no case for.
        /// </summary>
        private Dictionary<string, string> supportedContractions = new Dictionary<string, string>
        {
            {"Grade 1", "grade1"}
        };

        private Dictionary<string, string> supportedBrailleFormats = new Dictionary<string, string>
        {
            {"Six dot", "6"}
        };

        /// <summary>
        /// Values are codes and don't follow the display order: OctoBraille is 1, Unicode is 2.
        /// </summary>
        private Dictionary<string, string> supportedOutputFormats = new Dictionary<string, string>
        {
            {"None", "0"},
            {"Unicode", "2"},
            {"OctoBraille", "1"},
            {"Portable Embosser Format", "3"},
            {"North American Computer Braille", "4"}
        };
        private Dictionary<string, string> supportedOutputPaginations = new Dictionary<string, string>
        {
            { "None", "0" },
            { "Right", "1" },
            { "Left", "2" },
        };

        /// <summary>
        /// Initializes the ViewModel for Braill Page with the default SyvoDor settings only for the first time.
        /// </summary>
        public BrailleViewModel()
        {
            // Must come first: the OutputBrailleLanguage setter below reads _userSettings and
            // would fail on null.
            _userSettings = WidgetUserSettings.GetInstance;
            // Through the setter, this already builds the lists and loads the contraction and dot
            // format for the language; the switch below assigns the same settings values again for
            // each case.
            OutputBrailleLanguage = _userSettings.Braille_language;
            switch (OutputBrailleLanguage)
            {
                case "enUS":
                case "enGB":
                case "enUEB":
                    OutputBrailleContraction = _userSettings.Braille_enUSenGBenUEBContraction;
                    break;
                // Danish is the only language with its own dot-format setting.
                case "daDK":
                    OutputBrailleContraction = _userSettings.Braille_daDKContraction;
                    OutputBrailleDotsFormat = _userSettings.Braille_daDKBrailledotsformat;
                    break;
                case "nbNO":
                    OutputBrailleContraction = _userSettings.Braille_nbNOContraction;
                    break;
                // Any other code, including one not listed in SupportedBrailleLanguages, uses the
                // general contraction and dot format.
                default:
                    OutputBrailleContraction = _userSettings.Braille_contraction;
                    OutputBrailleDotsFormat = _userSettings.Braille_brailledotsformat;
                    break;
            }
            OutputBrailleFormat = _userSettings.Braille_outputformat;
            OutputCharactersPerLine = _userSettings.Braille_charactersperline;
            OutputLinesPerPage = _userSettings.Braille_linesperpage;
            // A stored value that Convert.ToBoolean can't interpret makes the constructor throw.
            OutputDuplex = System.Convert.ToBoolean(_userSettings.Braille_duplex);
            OutputPagination = _userSettings.Braille_pagenumbering;
        }

        public string Name
        {
            get
            {
                // Matched against DefaultConversionType when WidgetSettingsModel picks its start
                // page.
                return "Braille";
            }
        }

        /// <summary>
        /// This setter and the output format and pagination ones raise no change notice, unlike the
        /// contraction and dot-format lists, which change with the language.
        /// </summary>
        public Dictionary<string, string> SupportedBrailleLanguages
        {
            get { return supportedBrailleLanguages; }
            set
            {
                supportedBrailleLanguages = value;
            }
        }

        public Dictionary<string, string> SupportedContractions
        {
            get { return supportedContractions; }
            set
            {
                supportedContractions = value;
                OnPropertyChanged("SupportedContractions");
            }
        }

        public Dictionary<string, string> SupportedBrailleFormats
        {
            get { return supportedBrailleFormats; }
            set
            {
                supportedBrailleFormats = value;
                OnPropertyChanged("SupportedBrailleFormats");
            }
        }

        public Dictionary<string, string> SupportedOutputFormats
        {
            get { return supportedOutputFormats; }
            set
            {
                supportedOutputFormats = value;
            }
        }

        public Dictionary<string, string> SupportedOutputPaginations
        {
            get { return supportedOutputPaginations; }
            set
            {
                supportedOutputPaginations = value;
            }
        }

        /// <summary>
        /// Setting a language raises no PropertyChanged for OutputBrailleLanguage itself; only the
        /// dependent lists and selections notify.
        /// </summary>
        public string OutputBrailleLanguage
        {
            get
            {
                return _outputBrailleLangauge;
            }
            set
            {
                _outputBrailleLangauge = value;
                // Resets to the single-option lists and general settings first, so a language the
                // switch doesn't name, such as frFR, ends with Grade 1, Six dot and
                // Braille_contraction.
                SupportedContractions = new Dictionary<string, string>
                {
                    {"Grade 1", "grade1"},
                };
                OutputBrailleContraction = _userSettings.Braille_contraction;
                SupportedBrailleFormats = new Dictionary<string, string>
                {
                    {"Six dot", "6"}
                };
                OutputBrailleDotsFormat = _userSettings.Braille_brailledotsformat;
                // Example: daDK gives three contractions (full, small, large) and both six and
                // eight dot, with both selections from the Danish settings; enUS, enGB and enUEB
                // add Grade 2 but keep the general dot format.
                switch (_outputBrailleLangauge)
                {
                    case "enUS":
                    case "enGB":
                    case "enUEB":
                        SupportedContractions = new Dictionary<string, string>
                        {
                            { "Grade 1", "grade1"},
                            { "Grade 2", "grade2"}
                        };
                        OutputBrailleContraction = _userSettings.Braille_enUSenGBenUEBContraction;
                        break;
                    case "daDK":
                        SupportedContractions = new Dictionary<string, string>
                        {
                            {"Full", "full"},
                            {"Small", "small"},
                            {"Large", "large"}
                        };
                        OutputBrailleContraction = _userSettings.Braille_daDKContraction;

                        SupportedBrailleFormats = new Dictionary<string, string>
                        {
                            {"Six dot", "6"},
                            {"Eight dot", "8"}
                        };
                        OutputBrailleDotsFormat = _userSettings.Braille_daDKBrailledotsformat;
                        break;
                    // Norwegian keeps the Six dot list and the general dot format from the reset.
                    case "nbNO":
                        SupportedContractions = new Dictionary<string, string>
                        {
                            {"Level 0", "level0"},
                            {"Level 1", "level1"},
                            {"Level 2", "level2"}
                        };
                        OutputBrailleContraction = _userSettings.Braille_nbNOContraction;
                        break;
                }
            }
        }
        public string OutputBrailleContraction
        {
            get
            {
                return _outputBrailleContraction;
            }
            set
            {
                // Stored without checking that it is in SupportedContractions.
                _outputBrailleContraction = value;
                OnPropertyChanged("OutputBrailleContraction");
            }
        }

        public string OutputBrailleDotsFormat
        {
            get
            {
                return _outputBrailleDotsFormat;
            }
            set
            {
                _outputBrailleDotsFormat = value;
                OnPropertyChanged("OutputBrailleDotsFormat");
            }
        }

        /// <summary>
        /// Plain auto-properties: assigning them from code raises no PropertyChanged, so a bound
        /// view won't refresh.
        /// </summary>
        public string OutputBrailleFormat { get; set; }
        public string OutputLinesPerPage { get; set; }
        public string OutputCharactersPerLine { get; set; }
        public string OutputPagination { get; set; }

        public bool OutputDuplex { get; set; }

        /// <summary>
        /// WidgetSettingsModel sets this true on its start page and false on the others.
        /// </summary>
        public bool SelectedConversionType { get; set; }

    }
}
