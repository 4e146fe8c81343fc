/*
 * Part of the view model behind the MP3 settings page. Two dictionaries list the selectable
 * languages and speeds, keyed by display label, and two string properties hold the current
 * choices. Name gives the page a fixed label.
 */
using SyvoDor.Common;
using System.Collections.Generic;
namespace SyvoDor.Widget
{
    /// <summary>
    /// Supports Mp3 Settings Page . 
    /// </summary>
    public partial class Mp3ViewModel : ObservableObject, IPageViewModel
    {
        /// <summary>
        /// Each value is a locale-style code, optionally followed by colon-separated parts; for
        /// example, "ltLT:M:Older" adds a gender letter and a voice variant. Labels must stay
        /// unique, because the initializer calls Add and a duplicate key throws when the view model
        /// is constructed.
        /// </summary>
        public Dictionary<string, string> SupportedMp3Languages { get; set; } = new Dictionary<string, string>
        {
          { "American English", "enUS" },
          { "British English", "enGB" },
          { "Bulgarian","bgBG"},
          {"Czech (female, Iva)","czCH:F:Iva"},
          {"Czech (female, Zuzanna)","czCH:F:Zuzanna"},
          {"Danish (female, Sara)","daDK:F"},
          {"Danish (male, Carsten)","daDK:M"},
          {"Dutch (female)","nlNL:F"},
          {"Dutch (male)","nlNL:M"},
          {"Finnish","fiFI"},
          {"French","frFR"},
          { "German", "deDE" },
          {"Greek","elGR"},
          {"Greenlandic","klGL" },
          {"Hungarian (female)","huHU:F"},
          {"Hungarian (male)","huHU:M"},
          {"Icelandic (female)", "isIS:F"},
          {"Icelandic (male)","isIS:M" },
          {"Italian","itIT" },
          {"Lithuanian (female, younger)","ltLT:F:Younger"},
          {"Lithuanian (female, older)","ltLT:F:Older"},
          {"Lithuanian (male, younger)","ltLT:M:Younger"},
          {"Lithuanian (male, older)","ltLT:M:Older" },
          {"Norwegian","nbNO" },
          {"Polish","plPL" },
          {"Portugesse", "ptPT" },
          {"Romanian","roRO" },
          {"Russian","ruRU" },
          {"Slovak (female, Laura)","skSK:F:Laura" },
          {"Slovak (female, Melanie)","skSK:F:Melanie" },
          {"Slovenian","slSI" },
          {"Spanish (Castilian)","esES" },
          {"Spanish (Latin American)","esCO" },
          {"Swedish","svSE" },
          {"Welsh (female)","cyGB:F" },
          {"Welsh (male)","cyGB:M" },
        };

        /// <summary>
        /// Values are signed integer strings from "-10" to "10", with "Normal" at "0" and the other
        /// steps placed symmetrically around it.
        /// </summary>
        public Dictionary<string, string> SupportedMp3Speeds { get; set; } = new Dictionary<string, string>
        {
          { "Normal", "0" },
          { "Slowest", "-10" },
          { "Slower", "-7" },
          { "Slow", "-3" },
          { "Fast", "3" },
          { "Faster", "7" },
          { "Fastest", "10" },
        };

        public string Name
        {
            get
            {
                return "MP3";
            }
        }

        /// <summary>
        /// Starts null, and nothing here checks it against SupportedMp3Speeds.
        /// </summary>
        public string OutputMp3Speed { get; set; }

        /// <summary>
        /// Starts null and is not validated against SupportedMp3Languages here.
        /// </summary>
        public string OutputMp3Language { get; set; }
    }
}
