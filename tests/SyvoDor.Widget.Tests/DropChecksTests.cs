/*
 * Checks the extension rules applied to a selection before it is sent: all files must share one
 * extension, compared without case, and the unsupported extensions are listed by name.
 */
using SyvoDor.Common;
using Xunit;

namespace SyvoDor.Widget.Tests
{
    /// <summary>
    /// The checks the drop, pick and paste handlers make on the extensions of a selection.
    /// </summary>
    public class DropChecksTests
    {
        [Fact]
        public void SelectionMustShareOneExtensionInAnyCase()
        {
            Assert.True(FileExtensionValidator.DoHaveSameExtesions(new[] { ".pdf", ".PDF" }));
            Assert.False(FileExtensionValidator.DoHaveSameExtesions(new[] { ".pdf", ".docx" }));
        }

        [Fact]
        public void UnsupportedExtensionsAreNamed()
        {
            string invalid = string.Empty;
            // Each unsupported extension is named once, in the order first met: ".exe" appears
            // twice but the list is ".exe, .zip".
            Assert.False(FileExtensionValidator.AreExtensionsSupported(new[] { ".pdf", ".exe", ".zip", ".exe" }, ref invalid));
            Assert.Equal(".exe, .zip", invalid);

            // The same ref string, still holding ".exe, .zip", comes back empty, so a passing call
            // clears it; ".Docx" passing shows the lookup ignores case.
            Assert.True(FileExtensionValidator.AreExtensionsSupported(new[] { ".Docx", ".djv" }, ref invalid));
            Assert.Equal(string.Empty, invalid);
        }
    }
}
