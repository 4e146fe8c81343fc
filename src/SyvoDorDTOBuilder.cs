/*
 * Turns a file's MIME type and the stored widget settings into the conversion request carried by a
 * SyvoDorDTO. A static table lists which conversion types each MIME type accepts, and the static
 * constructor fills it once. ProcessSyvoDorDTOForStoredSettings loads the settings into a static
 * field and chooses a type: the stored default, or else the first type the table allows. It then
 * asks GetCurrentSettingsByConversionTypes for that type's parameters, which calls
 * GetTargetDocumentFormat or GetEbookFormat for formats that depend on the MIME type. All of these
 * helpers read the static settings field, so the loading step must run before any of them.
 */
using SyvoDor.Common;
using SyvoDor.Service;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyvoDor.Widget
{
    public class SyvoDorDTOBuilder
    {
        /// <summary>
        /// Shared by every call in the process. Each ProcessSyvoDorDTOForStoredSettings call
        /// overwrites it, and the format helpers read whatever it last held, so calling them before
        /// the first load reads a null field.
        /// </summary>
        private static WidgetUserSettings _userSettings;

        public string MimeType { get; set; }

        /// <summary>
        /// Keys are exact MIME strings, compared case-sensitively by the default comparer. Values
        /// list the conversion types in their display casing, and their order matters because the
        /// first entry is the fallback type.
        /// </summary>
        private static Dictionary<string, List<string>> MimeTypeWithSupportedConversionType;
        /// <summary>
        /// Runs once before the class is first used. Add throws on a repeated key, so a duplicate
        /// MIME entry in the table would make the type initializer fail and leave the class
        /// unusable.
        /// </summary>
        static SyvoDorDTOBuilder()
        {
            MimeTypeWithSupportedConversionType = new Dictionary<string, List<string>>();
            InitializeMimeTypeWithSupportedConversionType();
        }

        /// <summary>
        /// The order inside each list sets the fallback type. For text/plain, the list MP3,
        /// Braille, E-book makes MP3 the type used when the stored default is not allowed.
        /// </summary>
        private static void InitializeMimeTypeWithSupportedConversionType()
        {
            //Word 
            MimeTypeWithSupportedConversionType.Add("application/vnd.openxmlformats-officedocument.wordprocessingml.document", new List<string>() { "MP3", "Braille", "Daisy", "E-book", "Accessibility" }); //docx
            MimeTypeWithSupportedConversionType.Add("application/msword", new List<string>() { "MP3", "Braille", "Daisy", "E-book", "Accessibility" });//doc

            //Text
            MimeTypeWithSupportedConversionType.Add("text/plain", new List<string>() { "MP3", "Braille", "E-book" });

            // Html 
            MimeTypeWithSupportedConversionType.Add("text/html", new List<string>() { "MP3", "Braille", "E-book" });

            // Images, Pdf 
            MimeTypeWithSupportedConversionType.Add("image/png", new List<string>() { "MP3", "Braille", "E-book", "Accessibility" });
            MimeTypeWithSupportedConversionType.Add("image/bmp", new List<string>() { "MP3", "Braille", "E-book", "Accessibility" });
            MimeTypeWithSupportedConversionType.Add("image/vnd.xiff", new List<string>() { "MP3", "Braille", "E-book", "Accessibility" });
            MimeTypeWithSupportedConversionType.Add("image/gif", new List<string>() { "MP3", "Braille", "E-book", "Accessibility" });
            MimeTypeWithSupportedConversionType.Add("image/jpeg", new List<string>() { "MP3", "Braille", "E-book", "Accessibility" });
            MimeTypeWithSupportedConversionType.Add("image/x-portable-bitmap", new List<string>() { "MP3", "Braille", "E-book", "Accessibility" });
            MimeTypeWithSupportedConversionType.Add("image/tiff", new List<string>() { "MP3", "Braille", "E-book", "Accessibility" });
            MimeTypeWithSupportedConversionType.Add("image/x-pcx", new List<string>() { "MP3", "Braille", "E-book", "Accessibility" });
            MimeTypeWithSupportedConversionType.Add("image/vnd.djvu", new List<string>() { "MP3", "Braille", "E-book", "Accessibility" });
            MimeTypeWithSupportedConversionType.Add("application/pdf", new List<string>() { "MP3", "Braille", "E-book", "Accessibility" });

            // PowerPoint
            MimeTypeWithSupportedConversionType.Add("application/vnd.openxmlformats-officedocument.presentationml.presentation", new List<string>() { "Accessibility" });//pptx
            // Both PowerPoint types accept only Accessibility, so any other stored default falls
            // back to it.
            MimeTypeWithSupportedConversionType.Add("application/vnd.ms-powerpoint", new List<string>() { "Accessibility" });//ppt

            // Rtf
            MimeTypeWithSupportedConversionType.Add("application/rtf", new List<string>() { "MP3", "Braille", "Daisy", "E-book", "Accessibility" });
            MimeTypeWithSupportedConversionType.Add("text/rtf", new List<string>() { "MP3", "Braille", "Daisy", "E-book", "Accessibility" });

            // Epub, Kindle
            MimeTypeWithSupportedConversionType.Add("application/epub+zip", new List<string>() {"E-book", "Accessibility" });
            MimeTypeWithSupportedConversionType.Add("application/x-mobipocket-ebook", new List<string>() { "E-book", "Accessibility" });
            MimeTypeWithSupportedConversionType.Add("application/x-mobipocket", new List<string>() { "E-book", "Accessibility" });

            // Xml
            MimeTypeWithSupportedConversionType.Add("application/xml", new List<string>() { "MP3", "Braille", "Daisy", "E-book", "Accessibility" });
        }

        /// <summary>
        /// Returns the table's own list, not a copy, when the MIME type is known, and a new empty
        /// list otherwise, so a caller that changes the returned list changes the table.
        /// ContainsKey throws ArgumentNullException for a null MIME type.
        /// </summary>
        private static List<string> GetConversionTypesByMimeType(string mimeType)
        {
            List<string> conversionTypes = new List<string>();
            if (MimeTypeWithSupportedConversionType.ContainsKey(mimeType))
            {
                conversionTypes = MimeTypeWithSupportedConversionType[mimeType];
            }
            return conversionTypes;
        }

        private static bool IsSupportConversionTypeByMimeTypeAndDefaultConversionType(string mimeType, string defaultConversionType)
        {
            // ConvertAll builds a lowercased copy, so the table keeps its casing. The argument
            // must already be lowercase: a stored "E-book" becomes "e-book" at the call site and
            // matches the copied "e-book".
            return GetConversionTypesByMimeType(mimeType).ConvertAll<string>(x => x.ToLowerInvariant()).Contains(defaultConversionType);
        }

        /// <summary>
        /// Expects the lowercased type name and builds that job's key/value parameters. It reads
        /// the shared settings field, which must already be loaded.
        /// </summary>
        private static Dictionary<string, string> GetCurrentSettingsByConversionTypes(string conversionType, string mimeType)
        {
            Dictionary<string, string> conversionParameters;
            switch (conversionType)
            {
                // The target format depends on the source MIME type, and GetTargetDocumentFormat
                // throws for text/plain and text/html.
                case "accessibility":
                    conversionParameters = new Dictionary<string, string>() { { "jobtype", "Accessibility" }, { "targetdocumentformat", GetTargetDocumentFormat(mimeType) } };
                    break;
                case "mp3":
                    {
                        // The setting is split on colons. Part one is the language, part two
                        // selects Female or Male, and part three is trimmed and appended. Any
                        // further parts are ignored.
                        string[] MP3_language = _userSettings.MP3_language.Split(':');

                        string voicePropriety = null;
                        // For "xx:F: v1" the property is ";Female;v1". For "xx" alone there is no
                        // second part, so the property stays null and is left out of the
                        // parameters.
                        if (MP3_language.Length > 1)
                        {
                            // StartsWith is case-sensitive, so a lowercase "f" or any other marker
                            // yields Male.
                            if (MP3_language[1].StartsWith("F"))
                            {
                                voicePropriety = ";Female";
                            }
                            else
                            {
                                voicePropriety = ";Male";
                            }

                            if (MP3_language.Length > 2)
                            {
                                voicePropriety = voicePropriety + ";" + MP3_language[2].Trim();
                            }
                        }
                        // Part one becomes the language even when the setting has no colon; in
                        // that case it is the whole string.
                        conversionParameters = new Dictionary<string, string>() { { "jobtype", "Mp3" }, { "language", MP3_language[0] }, { "speedoptions", _userSettings.MP3_speedoptions } };
                        if (voicePropriety != null)
                            conversionParameters.Add("voicepropriety", voicePropriety);
                        break;
                    }
                case "braille":
                    // The base Braille parameters come straight from the settings. Contraction and
                    // dot format are added afterwards because their source depends on the
                    // language.
                    conversionParameters = new Dictionary<string, string>() { { "jobtype", "Braille" }, { "language", _userSettings.Braille_language }, { "outputformat", _userSettings.Braille_outputformat }, { "charactersperline", _userSettings.Braille_charactersperline }, { "linesperpage", _userSettings.Braille_linesperpage }, { "duplex", _userSettings.Braille_duplex }, { "pagenumbering", _userSettings.Braille_pagenumbering } };

                    // enUS, enGB and enUEB share one contraction setting. daDK has its own
                    // contraction and dot format, and nbNO has its own contraction but the shared
                    // dot format. Any other language, including null, gets the general
                    // contraction.
                    switch (_userSettings.Braille_language)
                    {
                        case "enUS":
                        case "enGB":
                        case "enUEB":
                            conversionParameters.Add("contraction", _userSettings.Braille_enUSenGBenUEBContraction);
                            conversionParameters.Add("brailledotsformat", _userSettings.Braille_brailledotsformat);
                            break;
                        case "daDK":
                            conversionParameters.Add("contraction", _userSettings.Braille_daDKContraction);
                            conversionParameters.Add("brailledotsformat", _userSettings.Braille_daDKBrailledotsformat);
                            break;
                        case "nbNO":
                            conversionParameters.Add("contraction", _userSettings.Braille_nbNOContraction);
                            conversionParameters.Add("brailledotsformat", _userSettings.Braille_brailledotsformat);
                            break;
                        default:
                            conversionParameters.Add("contraction", _userSettings.Braille_contraction);
                            conversionParameters.Add("brailledotsformat", _userSettings.Braille_brailledotsformat);
                            break;
                    }
                    break;
                // The ebook format depends on the source MIME type. GetEbookFormat throws for the
                // PowerPoint types, which the table never pairs with E-book.
                case "e-book":
                    conversionParameters = new Dictionary<string, string>() { { "jobtype", "Ebook" }, { "format", GetEbookFormat(mimeType) }, { "basefontsize", _userSettings.Ebook_basefontsize } };
                    break;
                // Daisy takes no user settings, and daisyoutput is always "1".
                case "daisy":
                    conversionParameters = new Dictionary<string, string>() { { "jobtype", "Daisy" }, { "daisyoutput", "1" } };
                    break;


                // Any name outside the five lowercase cases ends up here, including a name that is
                // not lowercased, such as "MP3".
                default:
                    throw (new Exception("Target format doesn't support."));

            }
            return conversionParameters;
        }

        /// <summary>
        /// Fills the conversion fields of the given DTO in place and returns the same instance.
        /// </summary>
        public static SyvoDorDTO ProcessSyvoDorDTOForStoredSettings(SyvoDorDTO syvoDorDTO)
        {
            // Reloaded on every call, so later helper calls see the current stored settings.
            _userSettings = (WidgetUserSettings)WidgetUserSettings.GetInstance.GetUserSettings("Default", "");
            Dictionary<string, string> conversionParameters = new Dictionary<string, string>();

            // The stored default is lowercased before both the check and the dispatch, because
            // both compare lowercase names.
            if (IsSupportConversionTypeByMimeTypeAndDefaultConversionType(syvoDorDTO.FileMimeType, _userSettings.DefaultConversionType.ToLowerInvariant()))
            {
                conversionParameters = GetCurrentSettingsByConversionTypes(_userSettings.DefaultConversionType.ToLowerInvariant(), syvoDorDTO.FileMimeType);
            }
            else
            {
                // The fallback is the first type the table lists for this MIME type. For example,
                // application/epub+zip with a Braille default gets "E-book", lowercased to
                // "e-book".
                List<string> supportedConversionTypes = GetConversionTypesByMimeType(syvoDorDTO.FileMimeType);
                // An unknown MIME type has an empty list, so no type is chosen and the DTO gets an
                // empty parameter dictionary rather than an exception.
                if (supportedConversionTypes.Count > 0)
                {
                    conversionParameters = GetCurrentSettingsByConversionTypes(supportedConversionTypes[0].ToLowerInvariant(), syvoDorDTO.FileMimeType);
                }
            }
            syvoDorDTO.ConversionParameters = conversionParameters;
            syvoDorDTO.InputType = "File";
            // The comparison is an exact match on lowercase "email". Any other value, including
            // null, means download.
            if (_userSettings.ConvertedResultLocation_typeDefault == "email")
            {
                syvoDorDTO.DeliveryMethod = "email";
                // None of the parameter builders add an "email" key, so this Add does not hit a
                // duplicate. The address travels inside the conversion parameters.
                syvoDorDTO.ConversionParameters.Add("email", _userSettings.ConvertedResultLocation_email);
            }
            else
            {
                syvoDorDTO.DeliveryMethod = "download";
            }

            // A blank destination folder leaves whatever SaveResultFilePath the DTO already had.
            if (!string.IsNullOrWhiteSpace(_userSettings.ConvertedResultLocation_destinationFolder))
            {
                syvoDorDTO.SaveResultFilePath = _userSettings.ConvertedResultLocation_destinationFolder;
            }

            // SaveTo receives the raw location setting whichever delivery method was chosen.
            syvoDorDTO.SaveTo = _userSettings.ConvertedResultLocation_typeDefault;
            return syvoDorDTO;
        }

        /// <summary>
        /// Public, but it reads the shared settings field, so it needs a prior
        /// ProcessSyvoDorDTOForStoredSettings call. Each group of source MIME types maps to its own
        /// stored target-format setting, and unknown types use the default one.
        /// </summary>
        public static string GetTargetDocumentFormat(string fileMimeType)
        {
            string targetdocumentformat = string.Empty;
            switch (fileMimeType)
            {
                case "application/vnd.openxmlformats-officedocument.wordprocessingml.document": //docx
                case "application/msword": //doc
                    targetdocumentformat = _userSettings.Accessibility_targetdocumentformat2;
                    break;
                // The table gives text/plain and text/html no Accessibility entry, so the path
                // through ProcessSyvoDorDTOForStoredSettings never reaches these throws.
                case "text/plain":
                    throw (new Exception("Your target format in settings is " + _userSettings.DefaultConversionType + " and this target format doesn't accept this document format."));
                case "text/html":
                    throw (new Exception("Your target format in settings is " + _userSettings.DefaultConversionType + " and this target format doesn't accept this document format."));
                // Images and PDF use the same setting as the ebook and XML groups below.
                case "image/png":
                case "image/bmp":
                case "image/vnd.xiff":
                case "image/gif":
                case "image/jpeg":
                case "image/x-portable-bitmap":
                case "image/tiff":
                case "image/x-pcx":
                case "image/vnd.djvu":
                case "application/pdf":
                    targetdocumentformat = _userSettings.Accessibility_targetdocumentformat11;
                    break;
                case "application/vnd.openxmlformats-officedocument.presentationml.presentation":
                case "application/vnd.ms-powerpoint":
                    targetdocumentformat = _userSettings.Accessibility_targetdocumentformat4;
                    break;
                case "application/rtf":
                case "text/rtf":
                    targetdocumentformat = _userSettings.Accessibility_targetdocumentformat1;
                    break;
                case "application/epub+zip":
                case "application/x-mobipocket-ebook":
                case "application/x-mobipocket":
                    targetdocumentformat = _userSettings.Accessibility_targetdocumentformat11;
                    break;
                case "application/xml":
                    targetdocumentformat = _userSettings.Accessibility_targetdocumentformat11;
                    break;
                default:
                    targetdocumentformat = _userSettings.Accessibility_defaulttargetdocumentformat;
                    break;
            }
            return targetdocumentformat;
        }

        /// <summary>
        /// Same dispatch shape as GetTargetDocumentFormat over the ebook settings, and it needs the
        /// settings loaded in the same way. Word, image, PDF, RTF and XML sources share one
        /// setting, plain text and HTML share another, and ebook sources use a third.
        /// </summary>
        public static string GetEbookFormat(string fileMimeType)
        {
            string format = string.Empty;
            switch (fileMimeType)
            {
                case "application/vnd.openxmlformats-officedocument.wordprocessingml.document": //docx
                case "application/msword": //doc
                    format = _userSettings.Ebook_format3;
                    break;
                case "text/plain":
                    format = _userSettings.Ebook_format2;
                    break;
                case "text/html":
                    format = _userSettings.Ebook_format2;
                    break;
                case "image/png":
                case "image/bmp":
                case "image/vnd.xiff":
                case "image/gif":
                case "image/jpeg":
                case "image/x-portable-bitmap":
                case "image/tiff":
                case "image/x-pcx":
                case "image/vnd.djvu":
                case "application/pdf":
                    format = _userSettings.Ebook_format3;
                    break;
                // The table lists only Accessibility for the PowerPoint types, so the
                // stored-settings path picks the accessibility builder and never reaches this
                // throw.
                case "application/vnd.openxmlformats-officedocument.presentationml.presentation":
                case "application/vnd.ms-powerpoint":
                    throw (new Exception("Your target format in settings is " + _userSettings.DefaultConversionType + " and this target format doesn't accept this document format."));
                case "application/rtf":
                case "text/rtf":
                    format = _userSettings.Ebook_format3;
                    break;
                case "application/epub+zip":
                case "application/x-mobipocket-ebook":
                case "application/x-mobipocket":
                    format = _userSettings.Ebook_format4;
                    break;
                case "application/xml":
                    format = _userSettings.Ebook_format3;
                    break;
                // Unknown MIME types, and a null one, take the default format, since a switch on a
                // null string falls to default.
                default:
                    format = _userSettings.Ebook_defaultFormat;
                    break;
            }
            return format;
        }
    }
}
