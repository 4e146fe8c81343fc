using System.Collections.Generic;
using System.Linq;

namespace SyvoDor.Common
{
    /// <summary>
    /// The checks on the extensions of a selection. Extensions are given with their dot, as
    /// Path.GetExtension returns them, and compared without regard to case.
    /// </summary>
    public static class FileExtensionValidator
    {
        /// <summary>
        /// The kinds of file the open-file dialog offers.
        /// </summary>
        private static readonly List<string> SupportedExtensions = new List<string> { ".DOC", ".DOCX", ".PDF", ".PPT", ".PPTX", ".TXT",
            ".XML", ".HTML", ".HTM", ".RTF", ".EPUB", ".MOBI", ".TIFF", ".TIF", ".GIF", ".JPG", ".JPEG", ".BMP", ".PNG", ".PCX", ".DCX",
            ".J2K", ".JP2", ".JPX", ".DJV", ".ASC" };

        public static bool DoHaveSameExtesions(string[] extensions)
        {
            return extensions.Select(x => x.ToUpperInvariant()).Distinct().Count() <= 1;
        }

        /// <summary>
        /// False when any extension is not supported; invalidExtensions then lists those, comma
        /// separated.
        /// </summary>
        public static bool AreExtensionsSupported(string[] extensions, ref string invalidExtensions)
        {
            var invalid = extensions.Where(x => !SupportedExtensions.Contains(x.ToUpperInvariant())).Distinct().ToList();
            invalidExtensions = string.Join(", ", invalid);
            return invalid.Count == 0;
        }
    }
}
