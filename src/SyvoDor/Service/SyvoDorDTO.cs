using System.Collections.Generic;

namespace SyvoDor.Service
{
    /// <summary>
    /// One conversion job as the widget hands it to the SyvoDor service: the files, how they are
    /// to be converted, and where the results go.
    /// </summary>
    public class SyvoDorDTO
    {
        /// <summary>
        /// Full paths of the files to upload. All files of one DTO share one extension.
        /// </summary>
        public List<string> FileNames { get; set; } = new List<string>();

        public string FileMimeType { get; set; }

        /// <summary>
        /// The extension of the files, without the dot, e.g. "pdf".
        /// </summary>
        public string FileExtention { get; set; }

        /// <summary>
        /// Lower-case file name without extension (the unique name of the file) mapped to the
        /// name the converted file gets.
        /// </summary>
        public Dictionary<string, string> CustomFileNamesMapping { get; set; } = new Dictionary<string, string>();

        public Dictionary<string, string> ConversionParameters { get; set; } = new Dictionary<string, string>();

        public string InputType { get; set; }

        /// <summary>
        /// "download" or "email".
        /// </summary>
        public string DeliveryMethod { get; set; }

        /// <summary>
        /// The folder the downloaded results are saved in.
        /// </summary>
        public string SaveResultFilePath { get; set; }

        /// <summary>
        /// desktop, downloads, source, other or email.
        /// </summary>
        public string SaveTo { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }
    }
}
