/*
 * Checks what SyvoDorDTOBuilder.ProcessSyvoDorDTOForStoredSettings makes of a file from
 * Helper.GetSyvoDorDTO under various stored settings. It covers the parameters for each job type,
 * choices that depend on the source type, fallback when the stored type cannot take a file,
 * delivery and save path. It also checks the summary text from Util.GetFormattedSetttingToDisplay.
 * Each test stores its settings over the Installer's defaults first, because the builder reads the
 * stored settings.
 */
using SyvoDor.Common;
using SyvoDor.Service;
using System;
using System.Collections.Generic;
using Xunit;

namespace SyvoDor.Widget.Tests
{
    public class SyvoDorDTOBuilderTests
    {
        /// <summary>
        /// Each call makes a new file in its own temp folder, so only the name and extension
        /// matter.
        /// </summary>
        private static SyvoDorDTO Process(string fileName)
        {
            return SyvoDorDTOBuilder.ProcessSyvoDorDTOForStoredSettings(Common.Helper.GetSyvoDorDTO(InstalledSettings.NewFile(fileName)));
        }

        [Fact]
        public void FileFromHelperGetsTheStoredSettings()
        {
            InstalledSettings.Install();
            string file = InstalledSettings.NewFile("Annual Report.PDF");

            var dto = SyvoDorDTOBuilder.ProcessSyvoDorDTOForStoredSettings(Common.Helper.GetSyvoDorDTO(file));

            Assert.Equal(new[] { file }, dto.FileNames);
            // The extension keeps its case and loses its dot: ".PDF" gives "PDF". The MIME type
            // follows the extension whatever its case.
            Assert.Equal("PDF", dto.FileExtention);
            Assert.Equal("application/pdf", dto.FileMimeType);
            // The mapping goes from the lower-cased name without extension to the name as written.
            Assert.Equal(new Dictionary<string, string> { { "annual report", "Annual Report" } }, dto.CustomFileNamesMapping);
            Assert.Equal(new Dictionary<string, string> { { "jobtype", "Mp3" }, { "language", "enUS" }, { "speedoptions", "0" } }, dto.ConversionParameters);
            Assert.Equal("File", dto.InputType);
            // Desktop saving uses the "download" delivery method, while SaveTo and
            // SaveResultFilePath record where the result is to be saved.
            Assert.Equal("download", dto.DeliveryMethod);
            Assert.Equal("desktop", dto.SaveTo);
            Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), dto.SaveResultFilePath);
        }

        [Theory]
        [InlineData("ltLT:M:Younger", ";Male;Younger", "Lithuanian (male, younger)")]
        [InlineData("ltLT:M:Older", ";Male;Older", "Lithuanian (male, older)")]
        public void Mp3VoiceGoesAsVoiceProprietyAndShowsAsTheMp3PageLabel(string voice, string voicePropriety, string label)
        {
            // A stored voice such as "ltLT:M:Younger" is split: "ltLT" becomes the language, and
            // ":M:Younger" becomes voicepropriety ";Male;Younger".
            InstalledSettings.Store(s => s.MP3_language = voice);

            var dto = Process("notes.txt");

            Assert.Equal("ltLT", dto.ConversionParameters["language"]);
            Assert.Equal(voicePropriety, dto.ConversionParameters["voicepropriety"]);
            // The summary line shows the voice as a readable label, such as "Lithuanian (male,
            // younger)", rather than the stored code.
            Assert.Contains("•  Language: " + label + Environment.NewLine, Util.GetFormattedSetttingToDisplay(dto).ToString());
        }

        [Theory]
        [InlineData("daDK", "small", "8")]
        [InlineData("nbNO", "level2", "6")]
        [InlineData("deDE", "grade1", "6")]
        public void BrailleTakesTheContractionAndDotsOfItsLanguage(string language, string contraction, string dots)
        {
            // Only the chosen language's contraction and dots are sent. daDK takes its stored
            // "small" and "8", while deDE gets "grade1" and "6" with nothing stored for it.
            InstalledSettings.Store(s =>
            {
                s.DefaultConversionType = "Braille";
                s.Braille_language = language;
                s.Braille_daDKContraction = "small";
                s.Braille_daDKBrailledotsformat = "8";
                s.Braille_nbNOContraction = "level2";
            });

            var dto = Process("letter.docx");

            Assert.Equal(new Dictionary<string, string>
            {
                { "jobtype", "Braille" }, { "language", language }, { "outputformat", "0" }, { "charactersperline", "40" }, { "linesperpage", "25" },
                { "duplex", "false" }, { "pagenumbering", "0" }, { "contraction", contraction }, { "brailledotsformat", dots }
            }, dto.ConversionParameters);
        }

        [Fact]
        public void SummaryShowsTheLabelsOfTheSettingsPages()
        {
            InstalledSettings.Store(s =>
            {
                s.DefaultConversionType = "Braille";
                s.Braille_language = "daDK";
                s.Braille_daDKContraction = "small";
                s.Braille_daDKBrailledotsformat = "8";
            });

            var summary = Util.GetFormattedSetttingToDisplay(Process("letter.docx")).ToString();

            // The lines come in a fixed order and use the settings pages' labels: outputformat 0
            // shows as "Export: None", brailledotsformat 8 as "Eight dot". The trailing "" means
            // the text ends with a newline.
            Assert.Equal(string.Join(Environment.NewLine,
                "•  Target format: Braille", "•  Language: Danish", "•  Export: None", "•  Characters per line: 40", "•  Lines per page: 25",
                "•  Duplex: false", "•  Pagination: None", "•  Contraction level: Small", "•  Format: Eight dot", "•  Input type: File", ""), summary);
        }

        [Theory]
        [InlineData("letter.docx", "OFF_Text")]
        [InlineData("scan.png", "OFF_MSWord")]
        [InlineData("slides.pptx", "OFF_PDFA")]
        [InlineData("letter.rtf", "OFF_RTF")]
        public void AccessibilityTargetFollowsTheSourceType(string fileName, string target)
        {
            // With Accessibility stored, the target format depends on the source file: docx gives
            // OFF_Text, png gives OFF_MSWord, pptx gives OFF_PDFA and rtf gives OFF_RTF.
            InstalledSettings.Store(s => s.DefaultConversionType = "Accessibility");

            Assert.Equal(target, Process(fileName).ConversionParameters["targetdocumentformat"]);
        }

        [Theory]
        [InlineData("page.html", "mobi")]
        [InlineData("letter.doc", "epub3wmo")]
        [InlineData("book.epub", "rtf")]
        public void EbookFormatFollowsTheSourceType(string fileName, string format)
        {
            // The three stored e-book formats are chosen by source type: html takes format2, doc
            // takes format3 and epub takes format4.
            InstalledSettings.Store(s =>
            {
                s.DefaultConversionType = "E-book";
                s.Ebook_format2 = "mobi";
                s.Ebook_format3 = "epub3wmo";
                s.Ebook_format4 = "rtf";
                s.Ebook_basefontsize = "24";
            });

            Assert.Equal(new Dictionary<string, string> { { "jobtype", "Ebook" }, { "format", format }, { "basefontsize", "24" } }, Process(fileName).ConversionParameters);
        }

        [Theory]
        [InlineData("DAISY", "scan.pdf", "Mp3")]
        [InlineData("MP3", "slides.ppt", "Accessibility")]
        public void TypeTheFileCannotTakeFallsBackToTheFirstItCan(string stored, string fileName, string jobType)
        {
            // DAISY cannot take a pdf, so the job becomes Mp3; MP3 cannot take a ppt, so it
            // becomes Accessibility.
            InstalledSettings.Store(s => s.DefaultConversionType = stored);

            Assert.Equal(jobType, Process(fileName).ConversionParameters["jobtype"]);
        }

        [Fact]
        public void EmailDeliveryTakesTheStoredAddress()
        {
            InstalledSettings.Store(s =>
            {
                s.ConvertedResultLocation_typeDefault = "email";
                s.ConvertedResultLocation_email = "reader@mail.example";
            });

            var dto = Process("notes.txt");

            Assert.Equal("email", dto.DeliveryMethod);
            Assert.Equal("email", dto.SaveTo);
            Assert.Equal("reader@mail.example", dto.ConversionParameters["email"]);
        }

        [Fact]
        public void StoredFolderReplacesTheDesktop()
        {
            InstalledSettings.Store(s =>
            {
                s.ConvertedResultLocation_typeDefault = "other";
                s.ConvertedResultLocation_destinationFolder = "/srv/converted";
            });

            var dto = Process("notes.txt");

            // The stored folder is used as written; this test does not need the folder to exist.
            Assert.Equal("/srv/converted", dto.SaveResultFilePath);
            Assert.Equal("other", dto.SaveTo);
        }

        [Fact]
        public void SourceTypesATargetCannotTakeThrow()
        {
            InstalledSettings.Install();
            Process("notes.txt");

            // Assert.Throws requires the exact type Exception. The message names the stored type,
            // MP3, rather than the format the method was asked about.
            var accessibility = Assert.Throws<Exception>(() => SyvoDorDTOBuilder.GetTargetDocumentFormat("text/plain"));
            var ebook = Assert.Throws<Exception>(() => SyvoDorDTOBuilder.GetEbookFormat("application/vnd.ms-powerpoint"));

            Assert.Equal("Your target format in settings is MP3 and this target format doesn't accept this document format.", accessibility.Message);
            Assert.Equal(accessibility.Message, ebook.Message);
        }
    }
}
