/*
 * Turns stored conversion parameter values back into the labels a user sees, by reverse lookup in
 * label-to-value dictionaries. The job type, Braille contraction and dots-format tables are held
 * here, and every other lookup reads a dictionary from a view model built anew on each call.
 * Describe does each lookup and falls back to the raw value, so an unmatched value is still shown.
 */
using SyvoDor.Widget;
using System.Collections.Generic;
using System.Linq;

namespace SyvoDor.Common
{
    /// <summary>
    /// The labels shown for the values of the conversion parameters: the ones the settings pages
    /// offer. A value no page offers is shown as it is.
    /// </summary>
    public static class ConversionParameterDisplayMapping
    {
        /// <summary>
        /// Maps each label to its job type code; the codes are the jobtype values
        /// Util.GetDisplayLine formats, so "Ebook" displays as "E-book".
        /// </summary>
        private static readonly Dictionary<string, string> JobTypes = new Dictionary<string, string>
        {
            { "MP3", "Mp3" }, { "Braille", "Braille" }, { "E-book", "Ebook" }, { "Accessibility", "Accessibility" }, { "DAISY", "Daisy" }
        };

        /// <summary>
        /// The contractions of every Braille language; the Braille page offers only those of the
        /// language chosen.
        /// </summary>
        private static readonly Dictionary<string, string> BrailleContractions = new Dictionary<string, string>
        {
            { "Grade 1", "grade1" }, { "Grade 2", "grade2" }, { "Full", "full" }, { "Small", "small" }, { "Large", "large" },
            { "Level 0", "level0" }, { "Level 1", "level1" }, { "Level 2", "level2" }
        };

        /// <summary>
        /// The values are the dot count as text, so "6" displays as "Six dot".
        /// </summary>
        private static readonly Dictionary<string, string> BrailleDotsFormats = new Dictionary<string, string>
        {
            { "Six dot", "6" }, { "Eight dot", "8" }
        };

        private static string Describe(Dictionary<string, string> labels, string value)
        {
            // Searches values, not keys, and returns the label of the first match. With no match,
            // FirstOrDefault yields a default pair whose Key is null, so the value itself comes
            // back. Matching is exact and case-sensitive: "8" gives "Eight dot", and "8-dot" gives
            // "8-dot".
            return labels.FirstOrDefault(x => x.Value == value).Key ?? value;
        }

        public static string GetJobTypeDescription(string value) => Describe(JobTypes, value);

        /// <summary>
        /// Each call constructs a new view model only to read its label dictionary, so repeated
        /// calls repeat that construction.
        /// </summary>
        public static string GetLanguageDescription(string value) => Describe(new Mp3ViewModel().SupportedMp3Languages, value);

        public static string GetSpeedOptionsDescription(string value) => Describe(new Mp3ViewModel().SupportedMp3Speeds, value);

        public static string GetBrailleLanguageDescription(string value) => Describe(new BrailleViewModel().SupportedBrailleLanguages, value);

        public static string GetBrailleContractionDescription(string value) => Describe(BrailleContractions, value);

        public static string GetBrailleDotsFormatDescription(string value) => Describe(BrailleDotsFormats, value);

        public static string GetBrailleOutputDescription(string value) => Describe(new BrailleViewModel().SupportedOutputFormats, value);

        public static string GetBraillePaginationDescription(string value) => Describe(new BrailleViewModel().SupportedOutputPaginations, value);

        public static string GetEbookFormatDescription(string value) => Describe(new EbookViewModel().SupportedEbookFormats, value);

        public static string GetEbookFontSizeDescription(string value) => Describe(new EbookViewModel().SupportedEbookFontSizes, value);

        public static string GetAccessibilityFormatDescription(string value) => Describe(new AccessibilityViewModel().SupportedAccessibilityFormats, value);

        public static string GetDaisyFormatDescription(string value) => Describe(new DaisyViewModel().SupportedDaisyFormats, value);
    }
}
