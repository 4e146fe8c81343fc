/*
 * Runs a two-step settings window that lets the user choose a conversion type and its options for
 * a list of SyvoDorDTO items, then where the result should go, and stores these choices as the
 * user's defaults. The constructor picks which conversion pages to offer from the first DTO's
 * FileMimeType, and preselects the page and save location kept in WidgetUserSettings. Moving from
 * step 0 to step 1 runs AfterStep1Actions, which turns the shown page's values into one
 * ConversionParameters dictionary shared by every DTO, and lists them for review.
 * Button_Next_Click on step 1 validates the destination and writes it into each DTO. It then
 * copies parameters and destination back into the settings object, stores it, prints a summary on
 * the calling DocumentTransformer window and closes.
 */
using SyvoDor.Common;
using SyvoDor.Service;
using Syroot.Windows.IO;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;

namespace SyvoDor.Widget
{
    /// <summary>
    /// Interaction logic for WidgetSettings.xaml
    /// </summary>
    public partial class WidgetSettings : Window
    {
        /// <summary>
        /// Prefix for each line of the review text and of the destination line. Callers append a
        /// further space, so a line reads as the bullet followed by two spaces, for example "•
        /// Language: ".
        /// </summary>
        private static readonly string BulletPoint = "• ";
        static readonly List<string> supportedFiles = new List<string> { ".DOC", ".DOCX", ".PDF", ".PPT", ".PPTX", ".TXT",
            ".XML", ".HTML", ".HTM", ".RTF", ".EPUB", ".MOBI", ".TIFF", ".TIF",".GIF", ".JPG", ".JPEG", ".BMP", ".PNG", ".PCX", ".DCX",
            ".J2K", ".JP2", ".JPX", ".DJV", ".ASC" };
        /// <summary>
        /// Tab index last handled by StepsTab_SelectionChanged, starting at -1. Step 1 rebuilds the
        /// conversion parameters only when this holds 0, so AfterStep1Actions runs once per move
        /// forward from step 0 and not when step 1 is reached from any other state.
        /// </summary>
        int previousStep = -1;
        /// <summary>
        /// Static, so one value is shared by every WidgetSettings window. The step-0 case of
        /// StepsTab_SelectionChanged assigns it before choosing the right-hand button's label.
        /// </summary>
        static bool IsContentPresent = true;
        /// <summary>
        /// Static, so it outlives a single window and is shared by all instances. AfterStep1Actions
        /// replaces it with a new dictionary for the chosen conversion and hands that same instance
        /// to every DTO. Button_Next_Click may replace it again with a dictionary holding only the
        /// email address, for a DTO that had no parameters.
        /// </summary>
        private static Dictionary<string, string> CurrentSettings;
        /// <summary>
        /// The caller's list itself, not a copy. The DTOs in it are changed in place
        /// (ConversionParameters, DeliveryMethod, SaveTo, SaveResultFilePath), so the caller sees
        /// the chosen settings on its own objects after the window closes. Element 0 decides the
        /// offered pages and the review text.
        /// </summary>
        private List<SyvoDorDTO> syvoDorDTOs;
        /// <summary>
        /// View model set as the window's DataContext. It carries the pages offered for the file
        /// type and the page currently shown.
        /// </summary>
        private readonly WidgetSettingsModel dataContext;
        /// <summary>
        /// Stored defaults. They are read in the constructor to preselect values and written by
        /// Button_Next_Click. After storing, Button_Next_Click replaces this reference with the
        /// object GetUserSettings("Default") returns.
        /// </summary>
        private WidgetUserSettings _userSettings;
        /// <summary>
        /// The calling window when it is a DocumentTransformer; the as cast yields null for any
        /// other window type. Button_Next_Click writes the summary to this window's CurrentSettings
        /// and DestinationLocation, so the caller must be a DocumentTransformer for saving to
        /// finish.
        /// </summary>
        private DocumentTransformer mainForm;

        /// <summary>
        /// Builds the conversion pages for the first DTO's file type and selects the stored
        /// defaults. syvoDorDTOsParam must be non-null and hold at least one item, because element
        /// 0 is read without a check and nothing here catches exceptions.
        /// </summary>
        public WidgetSettings(List<SyvoDorDTO> syvoDorDTOsParam,Window callingForm)
        {
            mainForm = callingForm as DocumentTransformer;
            // Must run before any of the named controls below are touched (SaveLocationCmb,
            // EmailGrid, FolderGrid, SaveFolderPath, EmailAddress), since loading the markup is
            // what creates them.
            InitializeComponent();
            dataContext = new WidgetSettingsModel();
            // Supplies the stored values used below to preselect the save location, the conversion
            // page and each page's output format.
            _userSettings = WidgetUserSettings.GetInstance;
            syvoDorDTOs = syvoDorDTOsParam;
            //Initialize email, other and source address
            var chooseSaveLocationOptions = new Dictionary<string, string>
            {
                {"Desktop","desktop" },
                {"Downloads folder","downloads" },
                {"Folder where source file is","source" },
                {"Other folder","other" },
                {"E-mail","email" },
            };
            // The items are the dictionary's KeyValuePair entries. The combo box shows the label
            // held in Key, while SelectedValue yields the short code held in Value. The rest of
            // the class switches on that code, for example "other" or "email".
            SaveLocationCmb.DisplayMemberPath = "Key";
            SaveLocationCmb.SelectedValuePath = "Value";
            SaveLocationCmb.ItemsSource = chooseSaveLocationOptions;
            // The stored code becomes a position in the list. An unknown or null code falls to the
            // default arm and selects Desktop at index 0. For example, a stored "other" gives
            // index 3, the fourth entry.
            SaveLocationCmb.SelectedIndex = GetIndexOfSaveLocation(_userSettings.ConvertedResultLocation_typeDefault, "File");
            // Both extra panels start hidden, and only the one the preselected code needs is
            // shown, with its box prefilled from the stored folder or address. These are the same
            // rules SaveLocationCmb_SelectionChanged applies when the user changes the choice
            // later.
            EmailGrid.Visibility = Visibility.Hidden;
            FolderGrid.Visibility = Visibility.Hidden;
            switch (SaveLocationCmb.SelectedValue)
            {
                case "other":
                    EmailGrid.Visibility = Visibility.Hidden;
                    FolderGrid.Visibility = Visibility.Visible;
                    SaveFolderPath.Text = _userSettings.ConvertedResultLocation_destinationFolder;
                    break;
                case "email":
                    FolderGrid.Visibility = Visibility.Hidden;
                    EmailGrid.Visibility = Visibility.Visible;
                    EmailAddress.Text = _userSettings.ConvertedResultLocation_email;
                    break;
                default:
                    EmailGrid.Visibility = Visibility.Hidden;
                    FolderGrid.Visibility = Visibility.Hidden;
                    EmailAddress.Text = "";
                    SaveFolderPath.Text = "";
                    break;
            }
            // Each branch below adds pages in a fixed order, so a page's index depends on the file
            // type. With five pages MP3 is 0 and Daisy is 4, while for presentations the only
            // page, Accessibility, is 0. In each branch the first page is created already marked
            // as selected.
            var pages = new List<IPageViewModel>();
            int selectedConversion = 0;
            
            // Only the first DTO's MIME type decides which pages and output formats are offered;
            // the other DTOs in the list get the same choices. A type not listed here, including
            // null, goes to the default branch, which has all five pages and the widest format
            // lists.
            switch (syvoDorDTOs[0].FileMimeType)
            {
                case "application/msword":
                case "application/vnd.openxmlformats-officedocument.wordprocessingml.document":
                    {
                       
                        // Word files get all five pages. The e-book and accessibility lists are
                        // limited to what this input supports. Each page preselects the stored
                        // format kept for exactly that list (Ebook_format3,
                        // Accessibility_targetdocumentformat2), and Button_Next_Click updates
                        // these fields only with values the matching list contains.
                        var p1 = new Mp3ViewModel() { SelectedConversionType = true };
                        var p2 = new BrailleViewModel();
                        var supportedEbookFormats = new Dictionary<string, string>
                        {
                            {"EPUB", "epub" },
                            {"EPUB3 with media overlay", "epub3wmo" },
                            {"MOBI (Kindle)","mobi" },
                        };
                        var p3 = new EbookViewModel() { SupportedEbookFormats = supportedEbookFormats, OutputEbookFormat = _userSettings.Ebook_format3 };

                        var supportedAccessibilityFormats = new Dictionary<string, string>
                        {
                            {"pdf – Tagged PDF","OFF_PDFA" },
                            {"txt - Windows text","OFF_Text" },
                        };
                        var p4 = new AccessibilityViewModel() { SupportedAccessibilityFormats = supportedAccessibilityFormats, OutputAccessibilityFormat = _userSettings.Accessibility_targetdocumentformat2 };
                        var p5 = new DaisyViewModel();
                        pages.Add(p1);
                        pages.Add(p2);
                        pages.Add(p3);
                        pages.Add(p4);
                        pages.Add(p5);
                        dataContext.PageViewModels = pages;
                        DataContext = dataContext;
                        // Finds the stored default type by exact, case-sensitive equality with
                        // each page's Name. A result of -1 means no page has that Name, for
                        // example when the stored type is not offered for this file type, and then
                        // the first page is used.
                        selectedConversion = pages.FindIndex(x => x.Name == _userSettings.DefaultConversionType);

                        if (selectedConversion == -1)
                        {
                            pages[0].SelectedConversionType = true;
                            pages[1].SelectedConversionType = false;
                            pages[2].SelectedConversionType = false;
                            pages[3].SelectedConversionType = false;
                            pages[4].SelectedConversionType = false;
                            dataContext.CurrentPageViewModel = pages[0];
                        }
                        else
                        {
                            // Marks only the found page as selected and clears the flag on the
                            // others, so the first page, created as selected above, is unmarked
                            // when another page is the default. Example: if the stored default
                            // equals the Braille page's Name, FindIndex gives 1, pages[1] alone is
                            // true and it becomes the current page.
                            switch (selectedConversion)
                            {
                                case 0:
                                    pages[0].SelectedConversionType = true;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = false;
                                    pages[3].SelectedConversionType = false;
                                    pages[4].SelectedConversionType = false;
                                    break;
                                case 1:
                                    pages[0].SelectedConversionType = false;
                                    pages[1].SelectedConversionType = true;
                                    pages[2].SelectedConversionType = false;
                                    pages[3].SelectedConversionType = false;
                                    pages[4].SelectedConversionType = false;
                                    break;
                                case 2:
                                    pages[0].SelectedConversionType = false;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = true;
                                    pages[3].SelectedConversionType = false;
                                    pages[4].SelectedConversionType = false;
                                    break;
                                case 3:
                                    pages[0].SelectedConversionType = false;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = false;
                                    pages[3].SelectedConversionType = true;
                                    pages[4].SelectedConversionType = false;
                                    break;
                                case 4:
                                    pages[0].SelectedConversionType = false;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = false;
                                    pages[3].SelectedConversionType = false;
                                    pages[4].SelectedConversionType = true;
                                    break;
                                default:
                                    pages[0].SelectedConversionType = true;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = false;
                                    pages[3].SelectedConversionType = false;
                                    pages[4].SelectedConversionType = false;
                                    break;
                            }
                            // Here return and break both finish the constructor, because no code
                            // follows the outer switch.
                            dataContext.CurrentPageViewModel = pages[selectedConversion];
                            return;
                        }

                        break;
                    }
                // Plain text gets three pages, without Accessibility or Daisy. Its e-book list has
                // only EPUB and MOBI, and the stored choice for that list is Ebook_format2.
                case "text/plain":
                    {
                     
                        var p1 = new Mp3ViewModel() { SelectedConversionType = true };
                        var p2 = new BrailleViewModel();
                        var supportedEbookFormats = new Dictionary<string, string>
                        {
                            {"EPUB", "epub" },
                            {"MOBI (Kindle)","mobi" },
                        };
                        var p3 = new EbookViewModel() { SupportedEbookFormats = supportedEbookFormats, OutputEbookFormat = _userSettings.Ebook_format2 };
                        pages.Add(p1);
                        pages.Add(p2);
                        pages.Add(p3);
                        dataContext.PageViewModels = pages;
                        DataContext = dataContext;
                        selectedConversion = pages.FindIndex(x => x.Name == _userSettings.DefaultConversionType);
                        if (selectedConversion == -1)
                        {
                            pages[0].SelectedConversionType = true;
                            pages[1].SelectedConversionType = false;
                            pages[2].SelectedConversionType = false;
                            dataContext.CurrentPageViewModel = pages[0];
                        }
                        else
                        {
                            switch (selectedConversion)
                            {
                                case 0:
                                    pages[0].SelectedConversionType = true;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = false;
                                    break;
                                case 1:
                                    pages[0].SelectedConversionType = false;
                                    pages[1].SelectedConversionType = true;
                                    pages[2].SelectedConversionType = false;
                                    break;
                                case 2:
                                    pages[0].SelectedConversionType = false;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = true;
                                    break;
                                default:
                                    pages[0].SelectedConversionType = true;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = false;
                                    break;
                            }
                            dataContext.CurrentPageViewModel = pages[selectedConversion];
                            return;
                        }

                        break;
                    }
                // HTML input is offered the same three pages and the same two-entry e-book list as
                // plain text.
                case "text/html":
                    {
                        
                        var p1 = new Mp3ViewModel() { SelectedConversionType = true };
                        var p2 = new BrailleViewModel();
                        var supportedEbookFormats = new Dictionary<string, string>
                        {
                            {"EPUB", "epub" },
                            {"MOBI (Kindle)","mobi" },
                        };
                        var p3 = new EbookViewModel() { SupportedEbookFormats = supportedEbookFormats, OutputEbookFormat = _userSettings.Ebook_format2 };
                        pages.Add(p1);
                        pages.Add(p2);
                        pages.Add(p3);
                        dataContext.PageViewModels = pages;
                        DataContext = dataContext;
                        selectedConversion = pages.FindIndex(x => x.Name == _userSettings.DefaultConversionType);

                        if (selectedConversion == -1)
                        {
                            pages[0].SelectedConversionType = true;
                            pages[1].SelectedConversionType = false;
                            pages[2].SelectedConversionType = false;
                            dataContext.CurrentPageViewModel = pages[0];
                        }
                        else
                        {
                            switch (selectedConversion)
                            {
                                case 0:
                                    pages[0].SelectedConversionType = true;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = false;
                                    break;
                                case 1:
                                    pages[0].SelectedConversionType = false;
                                    pages[1].SelectedConversionType = true;
                                    pages[2].SelectedConversionType = false;
                                    break;
                                case 2:
                                    pages[0].SelectedConversionType = false;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = true;
                                    break;
                                default:
                                    pages[0].SelectedConversionType = true;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = false;
                                    break;
                            }
                            dataContext.CurrentPageViewModel = pages[selectedConversion];
                            return;
                        }

                        break;
                    };
                // Images and PDF get four pages and no Daisy page. The e-book list includes EPUB3
                // with media overlay (Ebook_format3). The accessibility list is the eleven-entry
                // one without OFF_PDFA, tied to Accessibility_targetdocumentformat11.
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
                    {
                      
                        var p1 = new Mp3ViewModel() { SelectedConversionType = true };
                        var p2 = new BrailleViewModel();
                        var supportedEbookFormats = new Dictionary<string, string>
                        {
                            {"EPUB", "epub" },
                            {"EPUB3 with media overlay", "epub3wmo" },
                            {"MOBI (Kindle)","mobi" },
                        };
                        var p3 = new EbookViewModel() { SupportedEbookFormats = supportedEbookFormats, OutputEbookFormat = _userSettings.Ebook_format3 };
                        var supportedAccessibilityFormats = new Dictionary<string, string>
                        {
                            {"doc - Microsoft Word","OFF_MSWord" },
                            {"docx - Microsoft Word","OFF_DOCX" },
                            {"rtf - Rich Text Format", "OFF_RTF" },
                            {"pdf - Tagged PDF (text over image)" ,"OFF_PDF"},
                            {"pdf - Tagged PDF (image over text)","OFF_PDFv2" },
                            {"xml - Markup document","OFF_XML" },
                            {"txt - Windows text","OFF_Text" },
                            {"htm - HTML","OFF_HTML" },
                            {"csv - Comma separated","OFF_CSV" },
                            {"xls - Markup document","OFF_MSExcel"},
                            { "xlsx - Microsoft Excel","OFF_XLSX"}

                        };
                        var p4 = new AccessibilityViewModel() { SupportedAccessibilityFormats = supportedAccessibilityFormats, OutputAccessibilityFormat = _userSettings.Accessibility_targetdocumentformat11 };
                        pages.Add(p1);
                        pages.Add(p2);
                        pages.Add(p3);
                        pages.Add(p4);
                        dataContext.PageViewModels = pages;
                        DataContext = dataContext;
                        selectedConversion = pages.FindIndex(x => x.Name == _userSettings.DefaultConversionType);

                        if (selectedConversion == -1)
                        {
                            pages[0].SelectedConversionType = true;
                            pages[1].SelectedConversionType = false;
                            pages[2].SelectedConversionType = false;
                            pages[3].SelectedConversionType = false;
                            dataContext.CurrentPageViewModel = pages[0];
                        }
                        else
                        {
                            switch (selectedConversion)
                            {
                                case 0:
                                    pages[0].SelectedConversionType = true;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = false;
                                    pages[3].SelectedConversionType = false;
                                    break;
                                case 1:
                                    pages[0].SelectedConversionType = false;
                                    pages[1].SelectedConversionType = true;
                                    pages[2].SelectedConversionType = false;
                                    pages[3].SelectedConversionType = false;
                                    break;
                                case 2:
                                    pages[0].SelectedConversionType = false;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = true;
                                    pages[3].SelectedConversionType = false;
                                    break;
                                case 3:
                                    pages[0].SelectedConversionType = false;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = false;
                                    pages[3].SelectedConversionType = true;
                                    break;
                                default:
                                    pages[0].SelectedConversionType = true;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = false;
                                    pages[3].SelectedConversionType = false;
                                    break;
                            }
                            dataContext.CurrentPageViewModel = pages[selectedConversion];
                            return;
                        }

                        break;
                    }
                // Presentations get a single Accessibility page with four target formats, tied to
                // Accessibility_targetdocumentformat4, and that page is created selected. With one
                // page, FindIndex can only return -1 or 0.
                case "application/vnd.ms-powerpoint":
                case "application/vnd.openxmlformats-officedocument.presentationml.presentation":
                    {
                        var supportedAccessibilityFormats = new Dictionary<string, string>
                        {
                            {"pdf – Tagged PDF","OFF_PDFA" },
                            {"htm - HTML","OFF_HTML" },
                            {"rtf - Rich Text Format", "OFF_RTF" },
                            {"txt - Windows text","OFF_Text" },
                        };
                        var p4 = new AccessibilityViewModel() { SupportedAccessibilityFormats = supportedAccessibilityFormats, OutputAccessibilityFormat = _userSettings.Accessibility_targetdocumentformat4, SelectedConversionType = true };
                        pages.Add(p4);
                        dataContext.PageViewModels = pages;
                        DataContext = dataContext;
                        selectedConversion = pages.FindIndex(x => x.Name == _userSettings.DefaultConversionType);
                        if (selectedConversion == -1)
                        {
                            pages[0].SelectedConversionType = true;
                            dataContext.CurrentPageViewModel = pages[0];
                        }
                        else if (selectedConversion == 0)
                        {
                            pages[0].SelectedConversionType = true;
                            dataContext.CurrentPageViewModel = pages[selectedConversion];
                        }
                        else
                        {
                            pages[0].SelectedConversionType = false;
                            dataContext.CurrentPageViewModel = pages[selectedConversion];
                        }

                        break;
                    }
                // RTF input gets all five pages. Its accessibility list is reduced to RTF alone,
                // tied to Accessibility_targetdocumentformat1, and its e-book list is the
                // three-entry one tied to Ebook_format3.
                case "application/rtf":
                case "text/rtf":
                    {
                        var p1 = new Mp3ViewModel() { SelectedConversionType = true };
                        var p2 = new BrailleViewModel();
                        var supportedEbookFormats = new Dictionary<string, string>
                        {
                            {"EPUB", "epub" },
                            {"EPUB3 with media overlay", "epub3wmo" },
                            {"MOBI (Kindle)","mobi" },
                        };
                        var p3 = new EbookViewModel() { SupportedEbookFormats = supportedEbookFormats, OutputEbookFormat = _userSettings.Ebook_format3 };
                        var supportedAccessibilityFormats = new Dictionary<string, string>
                        {
                            {"rtf - Rich Text Format", "OFF_RTF" },
                         };
                        var p4 = new AccessibilityViewModel() { SupportedAccessibilityFormats = supportedAccessibilityFormats, OutputAccessibilityFormat = _userSettings.Accessibility_targetdocumentformat1 };
                        var p5 = new DaisyViewModel();


                        pages.Add(p1);
                        pages.Add(p2);
                        pages.Add(p3);
                        pages.Add(p4);
                        pages.Add(p5);

                        dataContext.PageViewModels = pages;
                        DataContext = dataContext;
                        selectedConversion = pages.FindIndex(x => x.Name == _userSettings.DefaultConversionType);
                        if (selectedConversion == -1)
                        {
                            pages[0].SelectedConversionType = true;
                            pages[1].SelectedConversionType = false;
                            pages[2].SelectedConversionType = false;
                            pages[3].SelectedConversionType = false;
                            pages[4].SelectedConversionType = false;
                            dataContext.CurrentPageViewModel = pages[0];
                        }
                        else
                        {
                            switch (selectedConversion)
                            {
                                case 0:
                                    pages[0].SelectedConversionType = true;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = false;
                                    pages[3].SelectedConversionType = false;
                                    pages[4].SelectedConversionType = false;
                                    break;
                                case 1:
                                    pages[0].SelectedConversionType = false;
                                    pages[1].SelectedConversionType = true;
                                    pages[2].SelectedConversionType = false;
                                    pages[3].SelectedConversionType = false;
                                    pages[4].SelectedConversionType = false;
                                    break;
                                case 2:
                                    pages[0].SelectedConversionType = false;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = true;
                                    pages[3].SelectedConversionType = false;
                                    pages[4].SelectedConversionType = false;
                                    break;
                                case 3:
                                    pages[0].SelectedConversionType = false;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = false;
                                    pages[3].SelectedConversionType = true;
                                    pages[4].SelectedConversionType = false;
                                    break;
                                case 4:
                                    pages[0].SelectedConversionType = false;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = false;
                                    pages[3].SelectedConversionType = false;
                                    pages[4].SelectedConversionType = true;
                                    break;
                                default:
                                    pages[0].SelectedConversionType = true;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = false;
                                    pages[3].SelectedConversionType = false;
                                    pages[4].SelectedConversionType = false;
                                    break;
                            }
                            dataContext.CurrentPageViewModel = pages[selectedConversion];
                            return;
                        }

                        break;
                    }
                // E-book input gets only two pages. The e-book page comes first, starts selected
                // and converts between EPUB, MOBI, text and RTF (Ebook_format4). The accessibility
                // page uses the eleven-entry list.
                case "application/epub+zip":
                case "application/x-mobipocket-ebook":
                case "application/x-mobipocket":
                    {
                        var supportedEbookFormats = new Dictionary<string, string>
                        {
                            {"EPUB", "epub" },
                            {"MOBI (Kindle)","mobi" },
                            {"Text","txt" },
                            {"RTF","rtf" },
                        };
                        var p3 = new EbookViewModel() { SupportedEbookFormats = supportedEbookFormats, OutputEbookFormat = _userSettings.Ebook_format4, SelectedConversionType = true };
                        var supportedAccessibilityFormats = new Dictionary<string, string>
                        {
                            {"doc - Microsoft Word","OFF_MSWord" },
                            {"docx - Microsoft Word","OFF_DOCX" },
                            {"rtf - Rich Text Format", "OFF_RTF" },
                            {"pdf - Tagged PDF (text over image)" ,"OFF_PDF"},
                            {"pdf - Tagged PDF (image over text)","OFF_PDFv2" },
                            {"xml - Markup document","OFF_XML" },
                            {"txt - Windows text","OFF_Text" },
                            {"htm - HTML","OFF_HTML" },
                            {"csv - Comma separated","OFF_CSV" },
                            {"xls - Markup document","OFF_MSExcel"},
                            { "xlsx - Microsoft Excel","OFF_XLSX"}

                        };
                        var p4 = new AccessibilityViewModel() { SupportedAccessibilityFormats = supportedAccessibilityFormats, OutputAccessibilityFormat = _userSettings.Accessibility_targetdocumentformat11 };
                        pages.Add(p3);
                        pages.Add(p4);
                        dataContext.PageViewModels = pages;
                        DataContext = dataContext;
                        selectedConversion = pages.FindIndex(x => x.Name == _userSettings.DefaultConversionType);
                        if (selectedConversion == -1)
                        {
                            pages[0].SelectedConversionType = true;
                            pages[1].SelectedConversionType = false;
                            dataContext.CurrentPageViewModel = pages[0];
                        }
                        else
                        {
                            switch (selectedConversion)
                            {
                                case 0:
                                    pages[0].SelectedConversionType = true;
                                    pages[1].SelectedConversionType = false;
                                    break;
                                case 1:
                                    pages[0].SelectedConversionType = false;
                                    pages[1].SelectedConversionType = true;
                                    break;
                                default:
                                    pages[0].SelectedConversionType = false;
                                    pages[1].SelectedConversionType = false;
                                    break;
                            }
                            dataContext.CurrentPageViewModel = pages[selectedConversion];
                            return;
                        }

                        break;
                    }
                // XML input gets all five pages, with the three-entry e-book list (Ebook_format3)
                // and the eleven-entry accessibility list (Accessibility_targetdocumentformat11).
                case "application/xml":
                    {
                        var p1 = new Mp3ViewModel() { SelectedConversionType = true };
                        var p2 = new BrailleViewModel();
                        var supportedEbookFormats = new Dictionary<string, string>
                        {
                            {"EPUB", "epub" },
                            {"EPUB3 with media overlay", "epub3wmo" },
                            {"MOBI (Kindle)","mobi" },
                        };
                        var p3 = new EbookViewModel() { SupportedEbookFormats = supportedEbookFormats, OutputEbookFormat = _userSettings.Ebook_format3 };
                        var supportedAccessibilityFormats = new Dictionary<string, string>
                        {
                            {"doc - Microsoft Word","OFF_MSWord" },
                            {"docx - Microsoft Word","OFF_DOCX" },
                            {"rtf - Rich Text Format", "OFF_RTF" },
                            {"pdf - Tagged PDF (text over image)" ,"OFF_PDF"},
                            {"pdf - Tagged PDF (image over text)","OFF_PDFv2" },
                            {"xml - Markup document","OFF_XML" },
                            {"txt - Windows text","OFF_Text" },
                            {"htm - HTML","OFF_HTML" },
                            {"csv - Comma separated","OFF_CSV" },
                            {"xls - Markup document","OFF_MSExcel"},
                            { "xlsx - Microsoft Excel","OFF_XLSX"}

                        };
                        var p4 = new AccessibilityViewModel() { SupportedAccessibilityFormats = supportedAccessibilityFormats, OutputAccessibilityFormat = _userSettings.Accessibility_targetdocumentformat11 };
                        var p5 = new DaisyViewModel();

                        pages.Add(p1);
                        pages.Add(p2);
                        pages.Add(p3);
                        pages.Add(p4);
                        pages.Add(p5);

                        dataContext.PageViewModels = pages;
                        DataContext = dataContext;
                        selectedConversion = pages.FindIndex(x => x.Name == _userSettings.DefaultConversionType);

                        if (selectedConversion == -1)
                        {
                            pages[0].SelectedConversionType = true;
                            pages[1].SelectedConversionType = false;
                            pages[2].SelectedConversionType = false;
                            pages[3].SelectedConversionType = false;
                            pages[4].SelectedConversionType = false;
                            dataContext.CurrentPageViewModel = pages[0];
                        }
                        else
                        {
                            switch (selectedConversion)
                            {
                                case 0:
                                    pages[0].SelectedConversionType = true;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = false;
                                    pages[3].SelectedConversionType = false;
                                    pages[4].SelectedConversionType = false;
                                    break;
                                case 1:
                                    pages[0].SelectedConversionType = false;
                                    pages[1].SelectedConversionType = true;
                                    pages[2].SelectedConversionType = false;
                                    pages[3].SelectedConversionType = false;
                                    pages[4].SelectedConversionType = false;
                                    break;
                                case 2:
                                    pages[0].SelectedConversionType = false;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = true;
                                    pages[3].SelectedConversionType = false;
                                    pages[4].SelectedConversionType = false;
                                    break;
                                case 3:
                                    pages[0].SelectedConversionType = false;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = false;
                                    pages[3].SelectedConversionType = true;
                                    pages[4].SelectedConversionType = false;
                                    break;
                                case 4:
                                    pages[0].SelectedConversionType = false;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = false;
                                    pages[3].SelectedConversionType = false;
                                    pages[4].SelectedConversionType = true;
                                    break;
                                default:
                                    pages[0].SelectedConversionType = true;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = false;
                                    pages[3].SelectedConversionType = false;
                                    pages[4].SelectedConversionType = false;
                                    break;
                            }
                            dataContext.CurrentPageViewModel = pages[selectedConversion];
                            return;
                        }

                        break;
                    };
                // Any other MIME type gets all five pages and the fullest lists: five e-book
                // formats and all twelve accessibility formats, including OFF_PDFA. These
                // preselect from Ebook_defaultFormat and
                // Accessibility_defaulttargetdocumentformat, the two fields Button_Next_Click
                // updates for every saved format.
                default:
                    {
                        
                        var p1 = new Mp3ViewModel() { SelectedConversionType = true };
                        var p2 = new BrailleViewModel();
                        var supportedEbookFormats = new Dictionary<string, string>
                        {
                            {"EPUB", "epub" },
                            {"EPUB3 with media overlay", "epub3wmo" },
                            {"MOBI (Kindle)","mobi" },
                            {"Text","txt" },
                            {"RTF","rtf" },
                        };
                        var p3 = new EbookViewModel() { SupportedEbookFormats = supportedEbookFormats, OutputEbookFormat = _userSettings.Ebook_defaultFormat };
                        var supportedAccessibilityFormats = new Dictionary<string, string>
                        {
                            {"doc - Microsoft Word","OFF_MSWord" },
                            {"docx - Microsoft Word","OFF_DOCX" },
                            {"rtf - Rich Text Format", "OFF_RTF" },
                            {"pdf – Tagged PDF","OFF_PDFA" },
                            {"pdf - Tagged PDF (text over image)" ,"OFF_PDF"},
                            {"pdf - Tagged PDF (image over text)","OFF_PDFv2" },
                            {"xml - Markup document","OFF_XML" },
                            {"txt - Windows text","OFF_Text" },
                            {"htm - HTML","OFF_HTML" },
                            {"csv - Comma separated","OFF_CSV" },
                            {"xls - Markup document","OFF_MSExcel"},
                            { "xlsx - Microsoft Excel","OFF_XLSX"}

                        };
                        var p4 = new AccessibilityViewModel() { SupportedAccessibilityFormats = supportedAccessibilityFormats, OutputAccessibilityFormat = _userSettings.Accessibility_defaulttargetdocumentformat };
                        var p5 = new DaisyViewModel();
                        pages.Add(p1);
                        pages.Add(p2);
                        pages.Add(p3);
                        pages.Add(p4);
                        pages.Add(p5);
                        dataContext.PageViewModels = pages;
                        DataContext = dataContext;
                        selectedConversion = pages.FindIndex(x => x.Name == _userSettings.DefaultConversionType);
                        if (selectedConversion == -1)
                        {
                            pages[0].SelectedConversionType = true;
                            pages[1].SelectedConversionType = false;
                            pages[2].SelectedConversionType = false;
                            pages[3].SelectedConversionType = false;
                            pages[4].SelectedConversionType = false;
                            dataContext.CurrentPageViewModel = pages[0];
                        }
                        else
                        {
                            switch (selectedConversion)
                            {
                                case 0:
                                    pages[0].SelectedConversionType = true;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = false;
                                    pages[3].SelectedConversionType = false;
                                    pages[4].SelectedConversionType = false;
                                    break;
                                case 1:
                                    pages[0].SelectedConversionType = false;
                                    pages[1].SelectedConversionType = true;
                                    pages[2].SelectedConversionType = false;
                                    pages[3].SelectedConversionType = false;
                                    pages[4].SelectedConversionType = false;
                                    break;
                                case 2:
                                    pages[0].SelectedConversionType = false;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = true;
                                    pages[3].SelectedConversionType = false;
                                    pages[4].SelectedConversionType = false;
                                    break;
                                case 3:
                                    pages[0].SelectedConversionType = false;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = false;
                                    pages[3].SelectedConversionType = true;
                                    pages[4].SelectedConversionType = false;
                                    break;
                                case 4:
                                    pages[0].SelectedConversionType = false;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = false;
                                    pages[3].SelectedConversionType = false;
                                    pages[4].SelectedConversionType = true;
                                    break;
                                default:
                                    pages[0].SelectedConversionType = true;
                                    pages[1].SelectedConversionType = false;
                                    pages[2].SelectedConversionType = false;
                                    pages[3].SelectedConversionType = false;
                                    pages[4].SelectedConversionType = false;
                                    break;
                            }
                            dataContext.CurrentPageViewModel = pages[selectedConversion];
                            return;
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Maps a stored destination code to a position in the save-location list. With inputType
        /// "File" the positions follow the five options built in the constructor: desktop 0,
        /// downloads 1, source 2, other 3, email 4. Any other inputType gives positions for a list
        /// without the source entry, so other is 2 and email is 3. Unknown or null codes give 0.
        /// </summary>
        private int GetIndexOfSaveLocation(string option,string inputType)
        {
            if(inputType == "File")
            {
                switch (option)
                {
                    case "desktop":
                        return 0;
                    case "downloads":
                        return 1;
                    case "source":
                        return 2;
                    case "other":
                        return 3;
                    case "email":
                        return 4;
                    default:
                        return 0;
                }
            }
			else
            {
                switch (option)
                {
                    case "desktop":
                        return 0;
                    case "downloads":
                        return 1;
                    case "other":
                        return 2;
                    case "email":
                        return 3;
                    default:
                        return 0;
                }
            }
            
        }

        /// <summary>
        /// On step 0 this only moves the tabs forward. On step 1 it validates the destination,
        /// writes it into every DTO, copies parameters and destination into the stored settings,
        /// prints a summary on the calling window and closes. The order matters, because the
        /// settings loops read the DTO fields set just before them. Any exception is caught and
        /// shown in a message box, which leaves this window open.
        /// </summary>
        private void Button_Next_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any index other than 1 just moves one tab forward. Only step 1, whose button
                // reads "Save settings", performs the save.
                if (StepsTab.SelectedIndex != 1)
                {
                    StepsTab.SelectedIndex = StepsTab.SelectedIndex + 1;
                }
                else
                {
                    // The chosen option code decides what must be checked. Email needs a
                    // non-blank, well-formed address, and other needs a non-blank path to an
                    // existing folder. Desktop, downloads and source need no input.
                    var saveLocation = SaveLocationCmb.SelectedValue;
                    if (saveLocation.ToString() == "email")
                    {
                        if (string.IsNullOrWhiteSpace(EmailAddress.Text))
                        {
                            MessageBox.Show($"The email is required", "Required Validation error", MessageBoxButton.OK, MessageBoxImage.Error);
                            // Focus is queued on the dispatcher instead of being set inline, so
                            // the call runs once this handler has returned.
                            Dispatcher.BeginInvoke(
                            new ThreadStart(() => EmailAddress.Focus()));
                            return;
                        }

                        if (!ValidatorExtensions.IsValidEmailAddress(EmailAddress.Text))
                        {
                            MessageBox.Show($"The email address is invalid", "Email Invalid", MessageBoxButton.OK, MessageBoxImage.Error);
                            Dispatcher.BeginInvoke(
                            new ThreadStart(() => EmailAddress.Focus()));
                            return;
                        }
                    }
                    else if (saveLocation.ToString() == "other")
                    {
                        if (string.IsNullOrWhiteSpace(SaveFolderPath.Text))
                        {
                            MessageBox.Show($"Please choose a folder where to save the converted files", "Required validation error", MessageBoxButton.OK, MessageBoxImage.Error);
                            Dispatcher.BeginInvoke(
                            new ThreadStart(() => SaveFolderPath.Focus()));
                            return;

                        }

                        // Directory.Exists is false for a missing folder and for a path that names
                        // a file. It is also false when the path cannot be checked, so all of
                        // these are rejected here.
                        if (!Directory.Exists(SaveFolderPath.Text))
                        {
                            MessageBox.Show($"The provided folder does not exists in the system", "Folder validation error", MessageBoxButton.OK, MessageBoxImage.Error);
                            Dispatcher.BeginInvoke(
                            new ThreadStart(() => SaveFolderPath.Focus()));
                            return;
                        }
                    }
                    // Every DTO gets the same DeliveryMethod and SaveTo code. SaveResultFilePath
                    // is the known folder's path for desktop and downloads, and the text box value
                    // for other.
                    foreach (var syvoDorDTO in syvoDorDTOs)
                    {
                        // saveLocation is the combo's SelectedValue, one of the option codes set in
                        // the constructor, so these constant patterns match those string values.
                        switch (saveLocation)
                        {
                            case "desktop":
                                syvoDorDTO.DeliveryMethod = "download";
                                syvoDorDTO.SaveResultFilePath = Syroot.Windows.IO.KnownFolders.Desktop.Path;
                                syvoDorDTO.SaveTo = "desktop";
                                break;
                            case "downloads":
                                syvoDorDTO.DeliveryMethod = "download";
                                syvoDorDTO.SaveResultFilePath = Syroot.Windows.IO.KnownFolders.Downloads.Path;
                                syvoDorDTO.SaveTo = "downloads";
                                break;
                            case "source":
                                syvoDorDTO.DeliveryMethod = "download";
                                // For source, the path is replaced only when the static
                                // WidgetUserSettings.Location differs from the empty string. When
                                // it is empty, each DTO keeps the SaveResultFilePath it already
                                // had.
                                if (WidgetUserSettings.Location != string.Empty)
                                {
                                    syvoDorDTO.SaveResultFilePath = WidgetUserSettings.Location;
                                }                           
                                syvoDorDTO.SaveTo = "source";
                                break;
                            case "other":
                                syvoDorDTO.DeliveryMethod = "download";
                                syvoDorDTO.SaveResultFilePath = SaveFolderPath.Text;
                                syvoDorDTO.SaveTo = "other";
                                break;
                            case "email":
                                syvoDorDTO.DeliveryMethod = "email";

                                // After AfterStep1Actions, every DTO holds the same dictionary
                                // instance. The first Add therefore puts the address into all of
                                // them, and the ContainsKey check skips the rest. An email key
                                // that is already present keeps its earlier value rather than the
                                // text box's.
                                if (syvoDorDTO.ConversionParameters != null)
                                {
                                    if (!syvoDorDTO.ConversionParameters.ContainsKey("email"))
                                    {
                                        syvoDorDTO.ConversionParameters.Add("email", EmailAddress.Text);
                                    }
                                }
                                else
                                {
                                    // A DTO without parameters gets its own new dictionary holding
                                    // only the address. CurrentSettings is pointed at it, so after
                                    // the loop it refers to the dictionary of the last such DTO.
                                    CurrentSettings = new Dictionary<string, string>() { { "email", EmailAddress.Text } };
                                    syvoDorDTO.ConversionParameters = CurrentSettings;
                                }

                                syvoDorDTO.SaveTo = "email";

                                break;
                        }
                    }

                    // Each parameter is mapped back to a stored default field, chosen by the DTO's
                    // jobtype. Every DTO's dictionary must be non-null and must contain "jobtype".
                    // Otherwise the enumeration or indexer throws, and the catch shows the error
                    // before anything is stored.
                    _userSettings = WidgetUserSettings.GetInstance;
                    foreach (var syvoDorDTO in syvoDorDTOs)
                    {
                        foreach (var item in syvoDorDTO.ConversionParameters)
                        {
                            // jobtype is read again for every entry, so all entries of one DTO go
                            // through the same case. DTOs that share one dictionary write the same
                            // values once per DTO.
                            switch (syvoDorDTO.ConversionParameters["jobtype"])
                            {
                                case "Mp3":
                                    {
                                        // The jobtype entry stores the type under the string the
                                        // constructor compares with page names: "MP3" for the
                                        // "Mp3" job, "E-book" for "Ebook", "DAISY" for "Daisy".
                                        if (item.Key == "jobtype")
                                            _userSettings.DefaultConversionType = "MP3";
                                        else if (item.Key == "language")
                                        {
                                            // Rebuilds the combined language string that
                                            // AfterStep1Actions split apart. voicepropriety has
                                            // the form ";Female;V1", so Split(';') gives an empty
                                            // first part, the gender at 1 and the voice at 2.
                                            // Example: language "enUS" with ";Female;V1" gives
                                            // "enUS:F:V1", while ";Male" alone gives "enUS:M". Any
                                            // gender text other than "Female" yields ":M".
                                            if (syvoDorDTO.ConversionParameters.ContainsKey("voicepropriety"))
                                            {
                                                var language = item.Value;
                                                var splitGender = syvoDorDTO.ConversionParameters["voicepropriety"].Split(';');
                                                if (splitGender.Length > 1)
                                                {
                                                    if (splitGender[1] == "Female")
                                                        language = language + ":F";
                                                    else
                                                        language = language + ":M";
                                                    if (splitGender.Length > 2)
                                                        language = language + ":" + splitGender[2].Trim();
                                                }
                                                _userSettings.MP3_language = language;
                                            }
                                            else
                                            {
                                                _userSettings.MP3_language = item.Value;
                                            }

                                        }

                                        else if (item.Key == "speedoptions")
                                            _userSettings.MP3_speedoptions = item.Value;
                                        break;
                                    }
                                case "Braille":
                                    {
                                        if (item.Key == "jobtype")
                                            _userSettings.DefaultConversionType = "Braille";
                                        else if (item.Key == "language")
                                            _userSettings.Braille_language = item.Value;
                                        else if (item.Key == "contraction")
                                        {
                                            // The contraction is kept per language group, read
                                            // from the DTO's "language" entry whatever order the
                                            // entries are visited in. The three English codes
                                            // share one field, daDK and nbNO have their own, and
                                            // any other language uses Braille_contraction. A
                                            // missing language entry makes the indexer throw.
                                            switch (syvoDorDTO.ConversionParameters["language"])
                                            {
                                                case "enUS":
                                                case "enGB":
                                                case "enUEB":
                                                    _userSettings.Braille_enUSenGBenUEBContraction = item.Value;
                                                    break;
                                                case "daDK":
                                                    _userSettings.Braille_daDKContraction = item.Value;
                                                    break;
                                                case "nbNO":
                                                    _userSettings.Braille_nbNOContraction = item.Value;
                                                    break;
                                                default:
                                                    _userSettings.Braille_contraction = item.Value;
                                                    break;
                                            }

                                        }

                                        else if (item.Key == "brailledotsformat")
                                        {
                                            // Only daDK keeps its own dots format; every other
                                            // language shares Braille_brailledotsformat.
                                            switch (syvoDorDTO.ConversionParameters["language"])
                                            {
                                                case "daDK":
                                                    _userSettings.Braille_daDKBrailledotsformat = item.Value;
                                                    break;
                                                default:
                                                    _userSettings.Braille_brailledotsformat = item.Value;
                                                    break;
                                            }
                                        }

                                        else if (item.Key == "outputformat")
                                            _userSettings.Braille_outputformat = item.Value;
                                        else if (item.Key == "linesperpage")
                                            _userSettings.Braille_linesperpage = item.Value;
                                        else if (item.Key == "charactersperline")
                                            _userSettings.Braille_charactersperline = item.Value;
                                        else if (item.Key == "pagenumbering")
                                            _userSettings.Braille_pagenumbering = item.Value;
                                        else if (item.Key == "duplex")
                                            _userSettings.Braille_duplex = item.Value;
                                        break;
                                    }
                                case "Ebook":
                                    {
                                        if (item.Key == "jobtype")
                                            _userSettings.DefaultConversionType = "E-book";
                                        else if (item.Key == "format")
                                        {
                                            // A format is copied only into the stored fields whose
                                            // constructor list offers it. Ebook_format2 backs the
                                            // EPUB/MOBI list, Ebook_format3 the list that adds
                                            // EPUB3 with media overlay, Ebook_format4 the list
                                            // that adds text and RTF, and Ebook_defaultFormat the
                                            // full list. So epub or mobi goes to all four,
                                            // epub3wmo to format3 and the default, and txt or rtf
                                            // to format4 and the default.
                                            switch (item.Value)
                                            {
                                                case "epub":
                                                case "mobi":
                                                    {
                                                        _userSettings.Ebook_format2 = item.Value;
                                                        _userSettings.Ebook_format3 = item.Value;
                                                        _userSettings.Ebook_format4 = item.Value;
                                                        _userSettings.Ebook_defaultFormat = item.Value;
                                                        break;
                                                    }
                                                case "epub3wmo":
                                                    {
                                                        _userSettings.Ebook_format3 = item.Value;
                                                        _userSettings.Ebook_defaultFormat = item.Value;
                                                        break;
                                                    }
                                                case "txt":
                                                case "rtf":
                                                    {
                                                        _userSettings.Ebook_format4 = item.Value;
                                                        _userSettings.Ebook_defaultFormat = item.Value;
                                                        break;
                                                    }
                                                default:
                                                    {
                                                        _userSettings.Ebook_defaultFormat = item.Value;
                                                        break;
                                                    }
                                            }

                                        }
                                        else if (item.Key == "basefontsize")
                                            _userSettings.Ebook_basefontsize = item.Value;
                                        break;
                                    }
                                case "Accessibility":
                                    {
                                        if (item.Key == "jobtype")
                                            _userSettings.DefaultConversionType = "Accessibility";
                                        else if (item.Key == "targetdocumentformat")
                                        {
                                            // As with e-books, a target format goes only to the
                                            // stored fields whose list contains it. Field 1 backs
                                            // the RTF-only list, 2 the Word list (OFF_PDFA,
                                            // OFF_Text), 4 the presentation list (OFF_PDFA,
                                            // OFF_HTML, OFF_RTF, OFF_Text), 11 the eleven-entry
                                            // list, and the default field the full list. Example:
                                            // OFF_Text is written to 2, 4, 11 and the default, but
                                            // not to 1.
                                            switch (item.Value)
                                            {
                                                case "OFF_MSWord":
                                                    {
                                                        _userSettings.Accessibility_targetdocumentformat11 = item.Value;
                                                        _userSettings.Accessibility_defaulttargetdocumentformat = item.Value;
                                                        break;
                                                    }
                                                case "OFF_DOCX":
                                                    {
                                                        _userSettings.Accessibility_targetdocumentformat11 = item.Value;
                                                        _userSettings.Accessibility_defaulttargetdocumentformat = item.Value;
                                                        break;
                                                    }
                                                case "OFF_RTF":
                                                    {
                                                        _userSettings.Accessibility_targetdocumentformat1 = item.Value;
                                                        _userSettings.Accessibility_targetdocumentformat4 = item.Value;
                                                        _userSettings.Accessibility_targetdocumentformat11 = item.Value;
                                                        _userSettings.Accessibility_defaulttargetdocumentformat = item.Value;
                                                        break;
                                                    }
                                                // OFF_PDFA is not in the eleven-entry list, so
                                                // Accessibility_targetdocumentformat11 keeps its
                                                // previous value.
                                                case "OFF_PDFA":
                                                    {
                                                        _userSettings.Accessibility_targetdocumentformat2 = item.Value;
                                                        _userSettings.Accessibility_targetdocumentformat4 = item.Value;
                                                        _userSettings.Accessibility_defaulttargetdocumentformat = item.Value;
                                                        break;
                                                    }
                                                case "OFF_PDF":
                                                    {
                                                        _userSettings.Accessibility_targetdocumentformat11 = item.Value;
                                                        _userSettings.Accessibility_defaulttargetdocumentformat = item.Value;
                                                        break;
                                                    }
                                                case "OFF_PDFv2":
                                                    {
                                                        _userSettings.Accessibility_targetdocumentformat11 = item.Value;
                                                        _userSettings.Accessibility_defaulttargetdocumentformat = item.Value;
                                                        break;
                                                    }
                                                case "OFF_XML":
                                                    {
                                                        _userSettings.Accessibility_targetdocumentformat11 = item.Value;
                                                        _userSettings.Accessibility_defaulttargetdocumentformat = item.Value;
                                                        break;
                                                    }
                                                case "OFF_Text":
                                                    {
                                                        _userSettings.Accessibility_targetdocumentformat2 = item.Value;
                                                        _userSettings.Accessibility_targetdocumentformat4 = item.Value;
                                                        _userSettings.Accessibility_targetdocumentformat11 = item.Value;
                                                        _userSettings.Accessibility_defaulttargetdocumentformat = item.Value;
                                                        break;
                                                    }
                                                case "OFF_HTML":
                                                    {
                                                        _userSettings.Accessibility_targetdocumentformat4 = item.Value;
                                                        _userSettings.Accessibility_targetdocumentformat11 = item.Value;
                                                        _userSettings.Accessibility_defaulttargetdocumentformat = item.Value;
                                                        break;
                                                    }
                                                case "OFF_CSV":
                                                    {
                                                        _userSettings.Accessibility_targetdocumentformat11 = item.Value;
                                                        _userSettings.Accessibility_defaulttargetdocumentformat = item.Value;
                                                        break;
                                                    }
                                                case "OFF_MSExcel":
                                                    {
                                                        _userSettings.Accessibility_targetdocumentformat11 = item.Value;
                                                        _userSettings.Accessibility_defaulttargetdocumentformat = item.Value;
                                                        break;
                                                    }
                                                case "OFF_XLSX":
                                                    {
                                                        _userSettings.Accessibility_targetdocumentformat11 = item.Value;
                                                        _userSettings.Accessibility_defaulttargetdocumentformat = item.Value;
                                                        break;
                                                    }
                                                // An unrecognised code updates only the default
                                                // field, so the narrower lists keep their earlier
                                                // choice.
                                                default:
                                                    {
                                                        _userSettings.Accessibility_defaulttargetdocumentformat = item.Value;
                                                        break;
                                                    }
                                            }
                                        }

                                        break;
                                    }
                                case "Daisy":
                                    {
                                        if (item.Key == "jobtype")
                                            _userSettings.DefaultConversionType = "DAISY";
                                        else if (item.Key == "daisyoutput")
                                        {
                                            // The value is stored as given; AfterStep1Actions
                                            // always sets it to "1".
                                            _userSettings.Daisy_daisyoutput = item.Value;
                                        }

                                        break;
                                    }

                            }
                        }
                    }

					// InputType is taken from the first DTO only, and only when it is non-blank,
					// so a blank value leaves the stored input type unchanged.
					if (!string.IsNullOrWhiteSpace(syvoDorDTOs[0].InputType))
                    {
                        _userSettings.InputType = syvoDorDTOs[0].InputType;
                    }

                   

                    // Writes the destination defaults from each DTO in turn. All DTOs received the
                    // same SaveTo above, so with several DTOs the last one's path or address is
                    // what remains. A DTO with a blank SaveTo is skipped.
                    foreach (var syvoDorDTO in syvoDorDTOs)
                    {
                        if (!string.IsNullOrWhiteSpace(syvoDorDTO.SaveTo))
                        {
                            switch (syvoDorDTO.SaveTo)
                            {
                                case "desktop":
                                    {
                                        _userSettings.ConvertedResultLocation_typeDefault = syvoDorDTO.SaveTo;
                                        _userSettings.ConvertedResultLocation_typeFormat4 = syvoDorDTO.SaveTo;
                                        _userSettings.ConvertedResultLocation_destinationFolder = syvoDorDTO.SaveResultFilePath;
                                        break;
                                    }
                                case "downloads":
                                    {
                                        _userSettings.ConvertedResultLocation_typeDefault = syvoDorDTO.SaveTo;
                                        _userSettings.ConvertedResultLocation_typeFormat4 = syvoDorDTO.SaveTo;
                                        _userSettings.ConvertedResultLocation_destinationFolder = syvoDorDTO.SaveResultFilePath;
                                        break;
                                    }
                                // Unlike the other codes, source leaves
                                // ConvertedResultLocation_typeFormat4 unchanged.
                                case "source":
                                    {
                                        _userSettings.ConvertedResultLocation_typeDefault = syvoDorDTO.SaveTo;
                                        _userSettings.ConvertedResultLocation_destinationFolder = syvoDorDTO.SaveResultFilePath;
                                        break;
                                    }
                                case "other":
                                    {
                                        _userSettings.ConvertedResultLocation_typeDefault = syvoDorDTO.SaveTo;
                                        _userSettings.ConvertedResultLocation_typeFormat4 = syvoDorDTO.SaveTo;
                                        _userSettings.ConvertedResultLocation_destinationFolder = syvoDorDTO.SaveResultFilePath;
                                        break;
                                    }
                                // The address is read from the DTO's parameters, not from the text
                                // box. Since an existing email key is not overwritten above, this
                                // is whatever value the dictionary already held.
                                case "email":
                                    {
                                        _userSettings.ConvertedResultLocation_typeDefault = syvoDorDTO.SaveTo;
                                        _userSettings.ConvertedResultLocation_typeFormat4 = syvoDorDTO.SaveTo;
                                        _userSettings.ConvertedResultLocation_email = syvoDorDTO.ConversionParameters["email"];
                                        break;
                                    }
                            }
                        }

                    }

                    // Stores the updated defaults, then replaces the local reference with the
                    // object GetUserSettings returns for "Default". Any later read in this window
                    // uses that object.
                    _userSettings.StoreUserSettings();
                    _userSettings = (WidgetUserSettings)_userSettings.GetUserSettings("Default");

                    // Both summary fields on the calling window are cleared first. An email
                    // destination, which PrintStoredSettings does not write, therefore leaves
                    // DestinationLocation empty instead of showing an earlier folder.
                    mainForm.CurrentSettings.Text = string.Empty;
                    mainForm.DestinationLocation.Text = string.Empty;

                    //print the selected settings in the main forms;
                    SyvoDorDTO actualSyvoDorDTO = SyvoDorDTOBuilder.ProcessSyvoDorDTOForStoredSettings(syvoDorDTOs[0]);
                    PrintStoredSettings(actualSyvoDorDTO);
                    // Close is reached only if printing succeeded. An exception there is caught
                    // below, and the window stays open with the settings already stored.
                    Close();
                }

                // Once the index is past 0, for example after moving forward from step 0, the
                // Previous button is shown.
                if (StepsTab.SelectedIndex > 0)
                {
                    LeftBottomAction.Visibility = Visibility.Visible;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Puts the summary text from Util.GetFormattedSetttingToDisplay into CurrentSettings. For
        /// folder destinations it also adds a line to DestinationLocation with a clickable link to
        /// the folder. The desktop, downloads, source and other cases build the same content, while
        /// email and unknown codes add no destination line.
        /// </summary>
        private void PrintStoredSettings(SyvoDorDTO syvoDorDTO)
        {
            var stringBuilder = Util.GetFormattedSetttingToDisplay(syvoDorDTO);
            mainForm.CurrentSettings.Text = stringBuilder.ToString();
            if (!string.IsNullOrWhiteSpace(syvoDorDTO.SaveTo))
            {
                switch (syvoDorDTO.SaveTo)
                {
                    case "desktop":
                        {
                            var initialValueRun = new Run(BulletPoint + " Destination: ");
                            // new Uri turns a local path into a file URI, while OriginalString
                            // keeps the text as given. That is why hyperlink_RequestNavigate reads
                            // OriginalString: it gets back a plain path that Directory.Exists
                            // accepts. A null or relative path makes the Uri constructor throw,
                            // and the error surfaces in Button_Next_Click's catch.
                            var hyperLinkRun = new Hyperlink(new Run(syvoDorDTO.SaveResultFilePath))
                            {
                                NavigateUri = new Uri(syvoDorDTO.SaveResultFilePath)
                            };
                            hyperLinkRun.RequestNavigate += hyperlink_RequestNavigate;
                            // The inlines are cleared before adding, so repeated saves do not
                            // stack destination lines.
                            mainForm.DestinationLocation.Inlines.Clear();
                            mainForm.DestinationLocation.Inlines.Add(initialValueRun);
                            mainForm.DestinationLocation.Inlines.Add(hyperLinkRun);
                            break;
                        }
                    case "downloads":
                        {
                            var initialValueRun = new Run(BulletPoint + " Destination: ");
                            var hyperLinkRun = new Hyperlink(new Run(syvoDorDTO.SaveResultFilePath))
                            {
                                NavigateUri = new Uri(syvoDorDTO.SaveResultFilePath)
                            };
                            hyperLinkRun.RequestNavigate += hyperlink_RequestNavigate;
                            mainForm.DestinationLocation.Inlines.Clear();
                            mainForm.DestinationLocation.Inlines.Add(initialValueRun);
                            mainForm.DestinationLocation.Inlines.Add(hyperLinkRun);
                            break;

                        }
                    case "source":
                        {
                            var initialValueRun = new Run(BulletPoint + " Destination: ");
                            var hyperLinkRun = new Hyperlink(new Run(syvoDorDTO.SaveResultFilePath))
                            {
                                NavigateUri = new Uri(syvoDorDTO.SaveResultFilePath)
                            };
                            hyperLinkRun.RequestNavigate += hyperlink_RequestNavigate;
                            mainForm.DestinationLocation.Inlines.Clear();
                            mainForm.DestinationLocation.Inlines.Add(initialValueRun);
                            mainForm.DestinationLocation.Inlines.Add(hyperLinkRun);
                            break;
                        }
                    case "other":
                        {
                            var initialValueRun = new Run(BulletPoint + " Destination: ");
                            var hyperLinkRun = new Hyperlink(new Run(syvoDorDTO.SaveResultFilePath))
                            {
                                NavigateUri = new Uri(syvoDorDTO.SaveResultFilePath)
                            };
                            hyperLinkRun.RequestNavigate += hyperlink_RequestNavigate;
                            mainForm.DestinationLocation.Inlines.Clear();
                            mainForm.DestinationLocation.Inlines.Add(initialValueRun);
                            mainForm.DestinationLocation.Inlines.Add(hyperLinkRun);
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Handles the destination link that PrintStoredSettings puts on the calling window. The
        /// handler belongs to this instance, so it still works after this window has closed.
        /// </summary>
        void hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            OpenFolder(e.Uri.OriginalString);
        }


        /// <summary>
        /// Opens the folder in Windows Explorer by passing the path as explorer.exe's argument. A
        /// path that is not an existing directory only produces a message.
        /// </summary>
        void OpenFolder(string folderPath)
        {
            if (Directory.Exists(folderPath))
            {
                var processInfo = new ProcessStartInfo()
                {
                    Arguments = folderPath,
                    FileName = $"explorer.exe" // file in explorer
                };
                Process.Start(processInfo);
            }
            else
                MessageBox.Show(string.Format("{0} Directory does not exist!", folderPath));
        }

        /// <summary>
        /// Moves one tab back and keeps the Previous button visible. On step 0 there is no earlier
        /// tab, so the button is hidden instead.
        /// </summary>
        private void Button_Previous_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (StepsTab.SelectedIndex > 0)
                {
                    LeftBottomAction.Visibility = Visibility.Visible;
                    StepsTab.SelectedIndex = StepsTab.SelectedIndex - 1;
                }
                else
                {
                    LeftBottomAction.Visibility = Visibility.Hidden;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK);
            }

        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            // The choice is only logged. The radio button's ChangePageCommand shows its page, not
            // this handler.
            var choice = ((RadioButton)sender).Content.ToString().ToLowerInvariant();
            Console.WriteLine(choice);
            e.Handled = true;
        }

        /// <summary>
        /// Marks the Checked event handled so it stops bubbling to parent elements.
        /// </summary>
        private void RadioButton_Checked_Input(object sender, RoutedEventArgs e)
        {
            var choice = ((RadioButton)sender).Content.ToString().ToLowerInvariant();
            e.Handled = true;
        }

        /// <summary>
        /// Reacts to moves between the two steps. SelectionChanged is a routed event that bubbles
        /// up from nested selectors, so events whose Source is not a TabControl are ignored.
        /// </summary>
        private void StepsTab_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.Source is TabControl)
            {
                try
                {
                    int selectedIndex = ((TabControl)sender).SelectedIndex;
                    switch (selectedIndex)
                    {
                        // Step 0 hides the Previous button, labels the right-hand button "Next"
                        // and records 0, so the next move to step 1 rebuilds the parameters.
                        case 0:
                            {
                                Console.WriteLine("Step 1");
                                IsContentPresent = true;
                                LeftBottomAction.Visibility = Visibility.Hidden;
                                if (IsContentPresent == false)
                                {
                                    RightBottomAction.Content = "Skip";
                                }
                                else
                                {
                                    RightBottomAction.Content = "Next";
                                }
                                previousStep = 0;
                                break;
                            }
                        case 1:
                            {
                                LeftBottomAction.Visibility = Visibility.Visible;
                                Console.WriteLine("Step 2");
                                if (previousStep == 0)
                                {
                                    // Parameters are rebuilt from the shown page only when
                                    // arriving from step 0. Any other arrival reuses what the DTOs
                                    // already hold.
                                    AfterStep1Actions();
                                }

                                // Lists the first DTO's parameters one per line, in the
                                // dictionary's enumeration order, translating codes through
                                // ConversionParameterDisplayMapping. An unrecognised jobtype
                                // prints raw key:value pairs. A dictionary without "jobtype" makes
                                // the indexer throw, and the catch reports it.
                                CurrentDisplaySettings.Text = string.Empty;
                                if (syvoDorDTOs[0].ConversionParameters != null)
                                {
                                    foreach (var item in syvoDorDTOs[0].ConversionParameters)
                                    {
                                        switch (syvoDorDTOs[0].ConversionParameters["jobtype"])
                                        {
                                            case "Mp3":
                                                {
                                                    if (item.Key == "jobtype")
                                                        CurrentDisplaySettings.Text += BulletPoint + " Target format: " + ConversionParameterDisplayMapping.GetJobTypeDescription(item.Value) + System.Environment.NewLine;
                                                    else if (item.Key == "language")
                                                    {
                                                        // Uses the same gender rebuild as Button_Next_Click:
                                                        // "enUS" with ";Female;V1" becomes "enUS:F:V1"
                                                        // before its description is looked up, so the shown
                                                        // language reflects voice and gender.
                                                        if (syvoDorDTOs[0].ConversionParameters.ContainsKey("voicepropriety"))
                                                        {
                                                            var language = item.Value;
                                                            var splitGender = syvoDorDTOs[0].ConversionParameters["voicepropriety"].Split(';');
                                                            if (splitGender.Length > 1)
                                                            {
                                                                if (splitGender[1] == "Female")
                                                                    language = language + ":F";
                                                                else
                                                                    language = language + ":M";
                                                                if (splitGender.Length > 2)
                                                                    language = language + ":" + splitGender[2].Trim();
                                                            }
                                                            CurrentDisplaySettings.Text += BulletPoint + " Language: " + ConversionParameterDisplayMapping.GetLanguageDescription(language) + System.Environment.NewLine;
                                                        }
                                                        else
                                                        {
                                                            CurrentDisplaySettings.Text += BulletPoint + " Language: " + ConversionParameterDisplayMapping.GetLanguageDescription(item.Value) + System.Environment.NewLine;
                                                        }

                                                    }

                                                    else if (item.Key == "speedoptions")
                                                        CurrentDisplaySettings.Text += BulletPoint + " Speed options: " + ConversionParameterDisplayMapping.GetSpeedOptionsDescription(item.Value) + System.Environment.NewLine;
                                                    break;
                                                }
                                            case "Braille":
                                                {
                                                    if (item.Key == "jobtype")
                                                        CurrentDisplaySettings.Text += BulletPoint + " Target format: " + ConversionParameterDisplayMapping.GetJobTypeDescription(item.Value) + System.Environment.NewLine;
                                                    else if (item.Key == "language")
                                                        CurrentDisplaySettings.Text += BulletPoint + " Language: " + ConversionParameterDisplayMapping.GetBrailleLanguageDescription(item.Value) + System.Environment.NewLine;
                                                    else if (item.Key == "contraction")
                                                        CurrentDisplaySettings.Text += BulletPoint + " Contraction level: " + ConversionParameterDisplayMapping.GetBrailleContractionDescription(item.Value) + System.Environment.NewLine;
                                                    else if (item.Key == "brailledotsformat")
                                                        CurrentDisplaySettings.Text += BulletPoint + " Format: " + ConversionParameterDisplayMapping.GetBrailleDotsFormatDescription(item.Value) + System.Environment.NewLine;
                                                    else if (item.Key == "outputformat")
                                                        CurrentDisplaySettings.Text += BulletPoint + " Export: " + ConversionParameterDisplayMapping.GetBrailleOutputDescription(item.Value) + System.Environment.NewLine;
                                                    else if (item.Key == "linesperpage")
                                                        CurrentDisplaySettings.Text += BulletPoint + " Lines per page: " + item.Value + System.Environment.NewLine;
                                                    else if (item.Key == "charactersperline")
                                                        CurrentDisplaySettings.Text += BulletPoint + " Characters per line: " + item.Value + System.Environment.NewLine;
                                                    else if (item.Key == "pagenumbering")
                                                        CurrentDisplaySettings.Text += BulletPoint + " Pagination: " + ConversionParameterDisplayMapping.GetBraillePaginationDescription(item.Value) + System.Environment.NewLine;
                                                    else if (item.Key == "duplex")
                                                        CurrentDisplaySettings.Text += BulletPoint + " Duplex: " + item.Value + System.Environment.NewLine;
                                                    break;
                                                }
                                            case "Ebook":
                                                {
                                                    if (item.Key == "jobtype")
                                                        CurrentDisplaySettings.Text += BulletPoint + " Target format: " + ConversionParameterDisplayMapping.GetJobTypeDescription(item.Value) + System.Environment.NewLine;
                                                    else if (item.Key == "format")
                                                        CurrentDisplaySettings.Text += BulletPoint + " Format: " + ConversionParameterDisplayMapping.GetEbookFormatDescription(item.Value) + System.Environment.NewLine;
                                                    else if (item.Key == "basefontsize")
                                                        CurrentDisplaySettings.Text += BulletPoint + " Base font size: " + ConversionParameterDisplayMapping.GetEbookFontSizeDescription(item.Value) + System.Environment.NewLine;
                                                    break;
                                                }
                                            case "Accessibility":
                                                {
                                                    if (item.Key == "jobtype")
                                                        CurrentDisplaySettings.Text += BulletPoint + " Target format: " + ConversionParameterDisplayMapping.GetJobTypeDescription(item.Value) + System.Environment.NewLine;
                                                    else if (item.Key == "targetdocumentformat")
                                                        CurrentDisplaySettings.Text += BulletPoint + " Format: " + ConversionParameterDisplayMapping.GetAccessibilityFormatDescription(item.Value) + System.Environment.NewLine;

                                                    break;
                                                }
                                            case "Daisy":
                                                {
                                                    if (item.Key == "jobtype")
                                                        CurrentDisplaySettings.Text += BulletPoint + " Target format: " + ConversionParameterDisplayMapping.GetJobTypeDescription(item.Value) + System.Environment.NewLine;
                                                    else if (item.Key == "daisyoutput")
                                                        CurrentDisplaySettings.Text += BulletPoint + " Format: " + ConversionParameterDisplayMapping.GetDaisyFormatDescription(item.Value) + System.Environment.NewLine;
                                                    break;
                                                }
                                            default:
                                                {
                                                    // An unrecognised job type prints each entry as its
                                                    // raw key and value, so nothing is hidden from the
                                                    // review.
                                                    CurrentDisplaySettings.Text += BulletPoint + " " + item.Key.ToString() + ":" + item.Value.ToString() + System.Environment.NewLine;
                                                    break;
                                                }
                                        }

                                    }
                                }

                                if (!string.IsNullOrWhiteSpace(syvoDorDTOs[0].InputType))
                                {
                                    CurrentDisplaySettings.Text += BulletPoint + " Input type: " + syvoDorDTOs[0].InputType + System.Environment.NewLine;
                                }

                                // On step 1 the right-hand button saves. Button_Next_Click
                                // recognises this step by tab index 1, not by the label.
                                RightBottomAction.Content = "Save settings";
                                previousStep = 1;

                                break;
                            }
                    }
                    e.Handled = true;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK);
                }
            }
        }

        private void InitializeSettingsInUI()
        {
            var item = (IPageViewModel)OutputValues.Content;
            switch (item.Name.ToLowerInvariant())
            {
                case "mp3":
                    {
                        var mp3VM = (Mp3ViewModel)item;
                        break;
                    }
                case "braille":
                    {
                        var brailleVM = (BrailleViewModel)item;
                        break;
                    }
                case "e-book":
                    {
                        var ebookVM = (EbookViewModel)item;
                        break;
                    }
                case "accessibility":
                    {
                        var accessibilityVM = (AccessibilityViewModel)item;
                        break;
                    }
                case "daisy":
                    {
                        var daisyVM = (DaisyViewModel)item;
                        break;
                    }
            }
        }

        /// <summary>
        /// Builds the ConversionParameters dictionary from the page currently shown in
        /// OutputValues, matched by its Name in lower case, and assigns that one dictionary to
        /// every DTO. If the Name matches no case, CurrentSettings is not rebuilt, and whatever it
        /// last held is assigned. Because the field is static, that may come from an earlier
        /// window.
        /// </summary>
        private void AfterStep1Actions()
        {
            var item = (IPageViewModel)OutputValues.Content;
            switch (item.Name.ToLowerInvariant())
            {
                case "mp3":
                    {
                        var mp3VM = (Mp3ViewModel)item;
                        // The MP3 dictionary is rebuilt only when both language and speed are set.
                        // Otherwise the assignment at the end hands over the previous
                        // CurrentSettings.
                        if (mp3VM.OutputMp3Language != null && mp3VM.OutputMp3Speed != null)
                        {
                            string mp3Gender = null;
                            // The page's language value packs language, gender letter and voice as
                            // "language:G:voice". Example: "enUS:F:V1" gives language "enUS" and
                            // voicepropriety ";Female;V1", while "enUS" alone adds no
                            // voicepropriety. A second part starting with F counts as female, and
                            // anything else as male.
                            var splitLanguage = mp3VM.OutputMp3Language.Split(':');
                            if (splitLanguage.Length > 1)
                            {
                                if (splitLanguage[1].StartsWith("F"))
                                {
                                    mp3Gender = ";Female";
                                }
                                else
                                {
                                    mp3Gender = ";Male";
                                }

                                if (splitLanguage.Length > 2)
                                    mp3Gender = mp3Gender + ";" + splitLanguage[2].Trim();
                            }
                            CurrentSettings = new Dictionary<string, string>() { { "jobtype", "Mp3" }, { "language", splitLanguage[0] }, { "speedoptions", mp3VM.OutputMp3Speed } };
                            if (mp3Gender != null)
                                CurrentSettings.Add("voicepropriety", mp3Gender);
                            Console.WriteLine("mp3");
                        }

                        break;
                    }
                case "braille":
                    {
                        var brailleVM = (BrailleViewModel)item;
                        CurrentSettings = new Dictionary<string, string>()
                        {
                            { "jobtype", "Braille" },
                            {"brailledotsformat", brailleVM.OutputBrailleDotsFormat },
                            {"language", brailleVM.OutputBrailleLanguage },
                            {"contraction", brailleVM.OutputBrailleContraction },
                            {"outputformat", brailleVM.OutputBrailleFormat },
                            {"charactersperline", brailleVM.OutputCharactersPerLine },
                            {"linesperpage", brailleVM.OutputLinesPerPage},
                        };
                        // duplex is always present, as the text "true" or "false". pagenumbering
                        // is added only when set and not "none", so it may be absent from the
                        // dictionary.
                        if (brailleVM.OutputDuplex)
                        {
                            CurrentSettings.Add("duplex", "true");
                        }
                        else
                        {
                            CurrentSettings.Add("duplex", "false");
                        }

                        if (brailleVM.OutputPagination != null && brailleVM.OutputPagination != ("none"))
                            CurrentSettings.Add("pagenumbering", brailleVM.OutputPagination);
                        Console.WriteLine("braille");


                        break;
                    }
                case "e-book":
                    {
                        var ebookVM = (EbookViewModel)item;
                        CurrentSettings = new Dictionary<string, string>()
                        {
                            {"jobtype","Ebook" },
                            { "format","" },
                            { "basefontsize", ebookVM.OutputEbookFontSize},
                        };
                        // The empty "format" entry from the initializer is overwritten here with
                        // the page's chosen format, which may be null.
                        CurrentSettings["format"] = ebookVM.OutputEbookFormat;
                        Console.WriteLine("e-book");
                        break;
                    }
                case "accessibility":
                    {
                        var accessibilityVM = (AccessibilityViewModel)item;
                        // Only the target format is sent for accessibility jobs, taken from
                        // whichever list the constructor gave this file type.
                        CurrentSettings = new Dictionary<string, string>()
                        {
                            {"jobtype","Accessibility" },
                            { "targetdocumentformat",accessibilityVM.OutputAccessibilityFormat },

                        };
                        break;
                    }
                case "daisy":
                    {
                        var daisyVM = (DaisyViewModel)item;
                        // A DAISY job always requests output "1"; nothing is read from the page's
                        // values.
                        CurrentSettings = new Dictionary<string, string>()
                        {
                            {"jobtype","Daisy" },
                            { "daisyoutput","1" },

                        };
                        Console.WriteLine("daisy");
                        break;
                    }
            }

            // Every DTO gets the same dictionary object, not a copy. A later change made through
            // one DTO, such as adding the email in Button_Next_Click, therefore shows in all of
            // them.
            syvoDorDTOs.ForEach(x => x.ConversionParameters = CurrentSettings);
        }

        /// <summary>
        /// Shows only the input panel the chosen code needs and prefills it from the stored
        /// settings; other codes hide both panels and clear their text. Choosing email also sets
        /// every DTO's DeliveryMethod right away, and Button_Next_Click sets it again for every
        /// code on save. Marking the event handled stops it from bubbling to parent elements.
        /// </summary>
        private void SaveLocationCmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                switch (((ComboBox)sender).SelectedValue)
                {
                    case "other":
                        EmailGrid.Visibility = Visibility.Hidden;
                        FolderGrid.Visibility = Visibility.Visible;
                        SaveFolderPath.Text = _userSettings.ConvertedResultLocation_destinationFolder;
                        break;
                    case "email":
                        FolderGrid.Visibility = Visibility.Hidden;
                        EmailGrid.Visibility = Visibility.Visible;
                        EmailAddress.Text = _userSettings.ConvertedResultLocation_email;
                        syvoDorDTOs.ForEach(x => x.DeliveryMethod = "email");
                        break;
                    default:
                        EmailGrid.Visibility = Visibility.Hidden;
                        FolderGrid.Visibility = Visibility.Hidden;
                        EmailAddress.Text = "";
                        SaveFolderPath.Text = "";
                        break;
                }
                e.Handled = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// Uses the Windows Forms folder dialog from this WPF window. The using block disposes the
        /// dialog once the choice has been read.
        /// </summary>
        private void SaveFolderButton_Click(object sender, RoutedEventArgs e)
        {
            using (System.Windows.Forms.FolderBrowserDialog folderDialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                // The text box takes the chosen folder only when the dialog is confirmed; a
                // cancelled dialog leaves the stored folder in place.
                if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    var path = folderDialog.SelectedPath;
                    SaveFolderPath.Text = path;
                }
            }
        }

        /// <summary>
        /// Opens the About window modally at this window's top-left corner. Owner keeps it above
        /// this window, and ShowDialog blocks until it closes.
        /// </summary>
        private void About_Click(object sender, RoutedEventArgs e)
        {
            var aboutForm = new AboutForm
            {
                Left = this.Left,
                Top = this.Top
            };
            aboutForm.Owner = this;
            aboutForm.ShowDialog();
        }

        /// <summary>
        /// Starts a process from the link's URI text, unlike hyperlink_RequestNavigate, which first
        /// checks that a folder exists.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            Process.Start(e.Uri.ToString());
        }

    }
}
