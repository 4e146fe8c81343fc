/*
 * Turns a DTO's conversion parameters into summary text. GetFormattedSetttingToDisplay walks each
 * parameter and appends the line that GetDisplayLine picks by job type and parameter name, using
 * ConversionParameterDisplayMapping for value labels. GetVoice first folds the separate voice
 * parameter into the MP3 language. Parameters with no line are dropped, and the input type comes
 * last.
 */
using SyvoDor.Service;
using System;
using System.Collections.Generic;
using System.Text;

namespace SyvoDor.Common
{
    public static class Util
    {
        private static readonly string BulletPoint = "• ";

        /// <summary>
        /// The bullet lines of the summary the Settings dialog shows on its Destination step: one
        /// line a conversion parameter the job type has a label for (every parameter, as
        /// key:value, when the job type is unknown), then the input type.
        /// </summary>
        public static StringBuilder GetFormattedSetttingToDisplay(SyvoDorDTO syvoDorDTO)
        {
            var text = new StringBuilder();
            // The DTO starts with an empty dictionary, but the property can be set to null; then
            // only the input type line can appear.
            if (syvoDorDTO.ConversionParameters != null)
            {
                foreach (var item in syvoDorDTO.ConversionParameters)
                {
                    // Passes the whole dictionary as well as the item, because every label depends
                    // on the jobtype entry and the MP3 language needs voicepropriety.
                    string line = GetDisplayLine(syvoDorDTO.ConversionParameters, item);
                    if (line != null)
                    {
                        text.Append(BulletPoint + " " + line + Environment.NewLine);
                    }
                }
            }

            // A null, empty or whitespace-only input type adds no line.
            if (!string.IsNullOrWhiteSpace(syvoDorDTO.InputType))
            {
                text.Append(BulletPoint + " Input type: " + syvoDorDTO.InputType + Environment.NewLine);
            }
            // With no parameter lines and no input type, the returned builder is empty.
            return text;
        }

        private static string GetDisplayLine(Dictionary<string, string> parameters, KeyValuePair<string, string> item)
        {
            // Every item needs a jobtype entry; without one, this indexer throws
            // KeyNotFoundException on the first parameter.
            string jobType = parameters["jobtype"];
            switch (jobType)
            {
                case "Mp3":
                case "Braille":
                case "Ebook":
                case "Accessibility":
                case "Daisy":
                    break;
                // For an unrecognised job type, each parameter, jobtype included, is shown raw,
                // e.g. jobtype "Pdf" gives "jobtype:Pdf".
                default:
                    return item.Key + ":" + item.Value;
            }

            if (item.Key == "jobtype")
                return "Target format: " + ConversionParameterDisplayMapping.GetJobTypeDescription(item.Value);

            // Keying on job type plus parameter name lets one name use different tables, as "Mp3
            // language" and "Braille language" do. Names match case-sensitively.
            switch (jobType + " " + item.Key)
            {
                case "Mp3 language":
                    // The lookup gets the language with the voice folded back in. The
                    // voicepropriety parameter has no case of its own and falls to the default, so
                    // it adds no line.
                    return "Language: " + ConversionParameterDisplayMapping.GetLanguageDescription(GetVoice(parameters, item.Value));
                case "Mp3 speedoptions":
                    return "Speed options: " + ConversionParameterDisplayMapping.GetSpeedOptionsDescription(item.Value);
                case "Braille language":
                    return "Language: " + ConversionParameterDisplayMapping.GetBrailleLanguageDescription(item.Value);
                case "Braille contraction":
                    return "Contraction level: " + ConversionParameterDisplayMapping.GetBrailleContractionDescription(item.Value);
                case "Braille brailledotsformat":
                    return "Format: " + ConversionParameterDisplayMapping.GetBrailleDotsFormatDescription(item.Value);
                case "Braille outputformat":
                    return "Export: " + ConversionParameterDisplayMapping.GetBrailleOutputDescription(item.Value);
                case "Braille linesperpage":
                    // Page geometry and duplex values are shown without a label.
                    return "Lines per page: " + item.Value;
                case "Braille charactersperline":
                    return "Characters per line: " + item.Value;
                case "Braille pagenumbering":
                    return "Pagination: " + ConversionParameterDisplayMapping.GetBraillePaginationDescription(item.Value);
                case "Braille duplex":
                    return "Duplex: " + item.Value;
                case "Ebook format":
                    return "Format: " + ConversionParameterDisplayMapping.GetEbookFormatDescription(item.Value);
                case "Ebook basefontsize":
                    return "Base font size: " + ConversionParameterDisplayMapping.GetEbookFontSizeDescription(item.Value);
                case "Accessibility targetdocumentformat":
                    return "Format: " + ConversionParameterDisplayMapping.GetAccessibilityFormatDescription(item.Value);
                case "Daisy daisyoutput":
                    return "Format: " + ConversionParameterDisplayMapping.GetDaisyFormatDescription(item.Value);
                default:
                    // Null makes the caller skip this parameter.
                    return null;
            }
        }

        /// <summary>
        /// The language with the voice packed back in, as the MP3 page lists it: "daDK" with
        /// voicepropriety ";Female" is "daDK:F".
        /// </summary>
        private static string GetVoice(Dictionary<string, string> parameters, string language)
        {
            if (!parameters.ContainsKey("voicepropriety"))
                return language;

            // The first segment is ignored, the second picks the gender, and any third is appended
            // trimmed: ";Male;V2 " on "daDK" gives "daDK:M:V2".
            var splitGender = parameters["voicepropriety"].Split(';');
            if (splitGender.Length > 1)
            {
                // Any second segment other than exactly "Female", an empty one included, yields
                // ":M".
                language = language + (splitGender[1] == "Female" ? ":F" : ":M");
                if (splitGender.Length > 2)
                    language = language + ":" + splitGender[2].Trim();
            }
            return language;
        }
    }
}
