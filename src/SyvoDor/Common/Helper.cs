using SyvoDor.Service;
using Syroot.Windows.IO;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SyvoDor.Common
{
    /// <summary>
    /// Builds the DTO of a selection before the stored settings are applied to it.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// The MIME type SyvoDorDTOBuilder lists for each supported extension.
        /// </summary>
        private static readonly Dictionary<string, string> MimeTypes = new Dictionary<string, string>
        {
            { ".doc", "application/msword" },
            { ".docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
            { ".pdf", "application/pdf" },
            { ".ppt", "application/vnd.ms-powerpoint" },
            { ".pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation" },
            { ".txt", "text/plain" },
            { ".asc", "text/plain" },
            { ".xml", "application/xml" },
            { ".html", "text/html" },
            { ".htm", "text/html" },
            { ".rtf", "application/rtf" },
            { ".epub", "application/epub+zip" },
            { ".mobi", "application/x-mobipocket-ebook" },
            { ".tiff", "image/tiff" },
            { ".tif", "image/tiff" },
            { ".gif", "image/gif" },
            { ".jpg", "image/jpeg" },
            { ".jpeg", "image/jpeg" },
            { ".j2k", "image/jpeg" },
            { ".jp2", "image/jpeg" },
            { ".jpx", "image/jpeg" },
            { ".bmp", "image/bmp" },
            { ".png", "image/png" },
            { ".pcx", "image/x-pcx" },
            { ".dcx", "image/x-pcx" },
            { ".djv", "image/vnd.djvu" },
        };

        /// <summary>
        /// The mappings handed out, by lower-case file path, so that FileNameMapping can name the
        /// result of a file in its DTO.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, string>> Mappings = new Dictionary<string, Dictionary<string, string>>();

        public static SyvoDorDTO GetSyvoDorDTO(string fileName)
        {
            return GetSyvoDorDTO(new[] { fileName });
        }

        /// <summary>
        /// One DTO for files that share one extension. Each file is mapped from its lower-case
        /// name without extension to that name, and the results go to the Desktop, the
        /// Installer's default destination, until the stored settings say otherwise.
        /// </summary>
        public static SyvoDorDTO GetSyvoDorDTO(string[] fileNames)
        {
            string extension = Path.GetExtension(fileNames[0]);
            var syvoDorDTO = new SyvoDorDTO
            {
                FileNames = fileNames.ToList(),
                FileExtention = extension.TrimStart('.'),
                FileMimeType = MimeTypes[extension.ToLowerInvariant()],
                SaveResultFilePath = KnownFolders.Desktop.Path
            };
            foreach (var fileName in fileNames)
            {
                string name = Path.GetFileNameWithoutExtension(fileName);
                syvoDorDTO.CustomFileNamesMapping[name.ToLower()] = name;
                Mappings[fileName.ToLower()] = syvoDorDTO.CustomFileNamesMapping;
            }
            return syvoDorDTO;
        }

        /// <summary>
        /// Gives the converted file of fileName the name chosen for it, in the mapping of the DTO
        /// made for that file.
        /// </summary>
        public static void SetCustomFileName(string fileName, string name)
        {
            Mappings[fileName.ToLower()][Path.GetFileNameWithoutExtension(fileName).ToLower()] = name;
        }
    }
}
