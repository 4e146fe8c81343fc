/*
 * Main window of a desktop widget that takes files by drag-and-drop, paste or an open-file dialog
 * and sends them to a conversion web service, with one grid row per file. The drop, dialog and
 * Ctrl+V paths check the file count, the total size (under 64 MB) and that all files share one
 * supported extension; the Ctrl+Alt+V path checks only the extensions. Each path builds one
 * SyvoDorDTO per file, then either hands the batch to a DocumentTransformer window or adds grid
 * rows itself and starts conversion at once. RunTasks shows the progress text and starts
 * ConvertAndDownload, which fetches a token, converts each DTO in turn, downloads the results and
 * reports back through UpdateUI on the dispatcher. Rows are matched by UniqueName, and their
 * Status strings also act as state that Close_Click and ClearGridView read.
 */
using SyvoDor.Common;
using SyvoDor.Service;
using SyvoDor.Widget.Helper;
using TalraNia.ZENTEVEX.Dac.Models;
using Syroot.Windows.IO;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using FormsClipboard = System.Windows.Forms.Clipboard;
using MessageBox = System.Windows.MessageBox;
using Paragraph = System.Windows.Documents.Paragraph;
using Rectangle = System.Windows.Shapes.Rectangle;

namespace SyvoDor.Widget
{
    public partial class MainWindow
    {
        /// <summary>
        /// The <strong name="API_BASE_URL">API_BASE_URL</strong> contains
        /// the base URL of our rest resources.
        /// </summary>
        private static string fullPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\SyvoDor";
        /// <summary>
        /// Built once, when the type is first used, from the service settings under
        /// CommonApplicationData\SyvoDor. The trailing "/" matters because relative request paths
        /// are resolved against this HttpClient BaseAddress.
        /// </summary>
        private static readonly string API_BASE_URL = SyvoDorServiceCall.GetServiceBaseURL(fullPath) + "/";

        /// <summary>
        /// Set in the constructor from Singleton.Instance, which is then given this window as its
        /// MainWindow.
        /// </summary>
        private Singleton Singleton { get; set; }
        /// <summary>
        /// Holds the delivery method of the first DTO of the most recent batch, as set by
        /// ConvertAndDownload. It stays empty until the first conversion starts, so Close_Click
        /// closes at once before then.
        /// </summary>
        string _deliveryMethod = "";

        /// <summary>
        /// Win32 call used only by the constructor to bring an already running instance to the
        /// front.
        /// </summary>
        [DllImport("USER32.DLL")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
        /// <summary>
        /// Bound to dataGrid in the constructor. Rows are inserted at index 0, so the newest files
        /// are at the top, and UpdateUI finds them by UniqueName.
        /// </summary>
        internal ObservableCollection<FileDetails> FileDetailsObservable { get; } = new ObservableCollection<FileDetails>();

        /// <summary>
        /// Filled by ConvertAndDownload after each download and read by LocationUri_Click. It lives
        /// as long as the window, and clearing the grid does not empty it.
        /// </summary>
        Dictionary<string, string> fileValuePairs = new Dictionary<string, string>();

        private const long maxThreshold = 67108864; // 64 MB --> 64*1024*1024
        public MainWindow()
        {
            // The process count includes this process, so a count above 1 means another instance
            // with the same process name is running.
            Process proc = Process.GetCurrentProcess();
            int count = Process.GetProcesses().Where(p => p.ProcessName == proc.ProcessName).Count();
            //if any other instance of program, bring it to top and exit
            if (count > 1)
            {
                // Shutdown only asks the application to end, so the next line still runs.
                // InitializeComponent is skipped on this path, and the grid is never bound.
                App.Current.Shutdown();
                // Picks the first process with the same name whose Id differs from this one and
                // brings its main window forward.
                SetForegroundWindow(Process.GetProcessesByName(proc.ProcessName).First(p => p.Id != proc.Id).MainWindowHandle);
            }
            else
            {
                InitializeComponent();
                Singleton = Singleton.Instance;
                Singleton.MainWindow = this;
                // Binding here lets inserts and clears on FileDetailsObservable show up in the
                // grid without further code.
                dataGrid.ItemsSource = FileDetailsObservable;
                conversionProgress.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Adds a "Processing" row for each given FileDetails, then starts conversion of the DTOs
        /// as they are. Unlike ConvertFiles, it does not pass them through the stored-settings
        /// step.
        /// </summary>
        public void ConvertSyvoDorDTO(List<SyvoDorDTO> dto, List<FileDetails> fileDetails)
        {
            try
            {
                foreach (var d in fileDetails)
                {
                    // Inserting each row at 0 reverses the list order: for rows A then B, B ends
                    // up above A.
                    FileDetailsObservable.Insert(0, new FileDetails { UniqueName = d.UniqueName, FileName = d.FileName, Status = "Processing Ѻ", Color = "Black" });
                }

                // RunTasks returns while conversion continues in the background, so the catch
                // below only sees errors raised before the work is handed off.
                RunTasks(dto);
            }
            catch (Exception)
            {
                MessageBox.Show("Some error occured. Please contact the right personnel.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Used by the paste and Alt-drop paths, which have already added grid rows. Each DTO is
        /// rebuilt through SyvoDorDTOBuilder.ProcessSyvoDorDTOForStoredSettings before the batch is
        /// run, and the input order is kept.
        /// </summary>
        public void ConvertFiles(List<SyvoDorDTO> lstDocuMorpDTOs)
        {
            try
            {
                List<SyvoDorDTO> updatedlstDocuMorpDTOs = new List<SyvoDorDTO>();

                foreach (var item in lstDocuMorpDTOs)
                {
                    updatedlstDocuMorpDTOs.Add(SyvoDorDTOBuilder.ProcessSyvoDorDTOForStoredSettings(item));
                }

                RunTasks(updatedlstDocuMorpDTOs);
            }
            catch (Exception)
            {
                MessageBox.Show("Some error occured. Please contact the right personnel.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Queues the progress display on the UI thread and starts ConvertAndDownload without
        /// waiting for it. Only the first DTO's SaveTo is read, so the whole batch is treated as if
        /// it shares that setting.
        /// </summary>
        private void RunTasks(List<SyvoDorDTO> syvoDorDTOs)
        {
            // BeginInvoke queues this work on the dispatcher. The first "wait" UpdateUI from
            // ConvertAndDownload is queued after it at the same priority, so the progress text is
            // set up before any row changes.
            Dispatcher.BeginInvoke(new ThreadStart(() =>
            {
                // Raising the live-region event lets screen readers announce the progress text
                // that becomes visible next.
                Accessiblity();

                conversionProgress.Visibility = Visibility.Visible;
                if (!string.IsNullOrWhiteSpace(syvoDorDTOs[0].SaveTo))
                {
                    switch (syvoDorDTOs[0].SaveTo)
                    {
                        case "desktop":
                        case "downloads":
                        case "source":
                        case "other":
                            // All four folder targets share one handling, which builds a link to
                            // the DTO's SaveResultFilePath. The "email" target has no folder, so
                            // nothing is built for it.
                            InitializeConvertedDocumentSaveNavigation(syvoDorDTOs[0]);
                            break;
                        case "email":
                            break;
                    }
                }
            }));

            // The returned task is not awaited, so RunTasks returns at once. Failures inside the
            // batch are turned into row states by the catches in ConvertAndDownload.
            var task = ConvertAndDownload(syvoDorDTOs).ConfigureAwait(false);
        }

        /// <summary>
        /// Builds a Hyperlink to the save folder and sets its text to "Show converted files" in
        /// place of the path. Clicking it opens the folder through hyperlink_RequestNavigate. new
        /// Uri throws for a relative or empty path, and the catch then shows the generic error box.
        /// </summary>
        private void InitializeConvertedDocumentSaveNavigation(SyvoDorDTO syvoDorDTO)
        {
            try
            {
                Hyperlink link = new Hyperlink(new Run(syvoDorDTO.SaveResultFilePath))
                {
                    NavigateUri = new Uri(syvoDorDTO.SaveResultFilePath),
                    Foreground = Brushes.White
                };

                link.RequestNavigate += new RequestNavigateEventHandler(hyperlink_RequestNavigate);
                // The Run created with the path is removed here so that only the fixed caption
                // remains, while NavigateUri still holds the path.
                link.Inlines.Clear();
                link.Inlines.Add("Show converted files");
            }
            catch (Exception)
            {
                MessageBox.Show("Some error occured. Please contact the right personnel.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        private void hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                OpenFolder(e.Uri.OriginalString);
            }
            catch (Exception)
            {
                MessageBox.Show("Some error occured. Please contact the right personnel.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// Opens the folder in Windows Explorer when it exists. Otherwise it names the missing path
        /// in a message box, and no process is started.
        /// </summary>
        private void OpenFolder(string folderPath)
        {
            try
            {
                if (Directory.Exists(folderPath))
                {
                    var folder = new Process { StartInfo = new ProcessStartInfo { Arguments = folderPath, FileName = "explorer.exe" } };
                    folder.Start();
                }
                else
                {
                    MessageBox.Show(string.Format("{0} Directory does not exist!", folderPath));
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Some error occured. Please contact the right personnel.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Matches UpdateUI's signature so Dispatcher.BeginInvoke can pass the state word and the
        /// DTO as arguments.
        /// </summary>
        private delegate void OneArgDelegate(string arg, SyvoDorDTO syvoDorDTO);

        /// <summary>
        /// Tells assistive technology that the progress text changed. A peer is created when the
        /// element does not have one yet, so the event can still be raised.
        /// </summary>
        private void Accessiblity()
        {
            AutomationPeer peer = UIElementAutomationPeer.FromElement(conversionProgress);
            if (peer == null) //it is not in the visual tree yet
                peer = UIElementAutomationPeer.CreatePeerForElement(conversionProgress);

            peer.RaiseAutomationEvent(AutomationEvents.LiveRegionChanged);
        }
        /// <summary>
        /// Sets the rows of one DTO to a state chosen by arg: "wait" sets Processing, "continue"
        /// sets Done and points the row at the save folder, and any other value sets Error. It must
        /// run on the UI thread because it touches the bound collection and the progress control.
        /// </summary>
        public void UpdateUI(string arg, SyvoDorDTO syvoDorDTO)
        {
            try
            {
                var fileNames = new List<FileDetails>();
                // Every key in CustomFileNamesMapping must have a matching row. First throws when
                // one is missing, and because all lookups finish before any status is set, the
                // catch then leaves every row of this DTO unchanged.
                foreach (var item in syvoDorDTO.CustomFileNamesMapping.Keys)
                {
                    var fileDetail = FileDetailsObservable.First(x => x.UniqueName == item);
                    fileNames.Add(fileDetail);
                }
                if (arg == "wait")
                {
                    fileNames.ForEach(x => { x.Status = "Processing Ѻ"; x.Color = "Black"; });
                    conversionProgress.Text = "Conversion is in progress. Please wait!";
                    conversionProgress.Focus();
                    conversionProgress.Visibility = Visibility.Visible;
                }
                else if (arg == "continue")
                {
                    // LocationUri is the save folder, not the file. LocationUri_Click adds the
                    // saved file name from fileValuePairs.
                    fileNames.ForEach(x => { x.Status = "Done ✔"; x.Color = "Green"; x.LocationUri = new Uri(syvoDorDTO.SaveResultFilePath); });
                    conversionProgress.Text = "Conversion finished. The result is ready!";
                    conversionProgress.Visibility = Visibility.Hidden;
                }
                else
                {
                    fileNames.ForEach(x => { x.Status = "Error ❌"; x.Color = "Red"; });
                    conversionProgress.Text = "Conversion error!";
                    conversionProgress.Visibility = Visibility.Visible;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("Some error occured. Please contact the right personnel.", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// Empties the grid without the in-progress check that ClearGridView makes.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            FileDetailsObservable.Clear();
        }
        /// <summary>
        /// Converts the batch one DTO at a time on a single HttpClient. It fetches a token once,
        /// converts each DTO, downloads the results unless delivery is by email, and reports each
        /// DTO's outcome through UpdateUI.
        /// </summary>
        async Task ConvertAndDownload(List<SyvoDorDTO> syvoDorDTOs)
        {
            // Close_Click reads this field to decide whether closing needs a warning.
            _deliveryMethod = syvoDorDTOs[0].DeliveryMethod;
            var baseAddress = new Uri(API_BASE_URL);

            // With UseCookies off, the handler does not manage cookies itself, so the Cookie
            // header added by hand below is sent as written.
            using (var client = new HttpClient(new HttpClientHandler { UseCookies = false }))
            {
                // Timeout covers each whole request, so a single conversion may take up to one
                // hour before it fails as a timeout.
                client.Timeout = TimeSpan.FromHours(1);
                try
                {
                    // Marks the first DTO's rows as processing before the token request, so
                    // something shows even if login is slow.
                    await this.Dispatcher.BeginInvoke(new OneArgDelegate(UpdateUI), "wait", syvoDorDTOs[0]);

                    string email = UserSettings.GetInstance.UserName;
                    string password = UserSettings.GetInstance.Password;

                    // Any failure here, before the loop, is caught by the outer catch, which marks
                    // every DTO in the batch as an error.
                    string token = await SyvoDorServiceCall.GetTokenAsync(email, password);
                    client.BaseAddress = baseAddress;
                    // Sends the token as the identity cookie on every request this client makes.
                    // The token is also passed to each convert call.
                    client.DefaultRequestHeaders.Add("Cookie", ".AspNetCore.Identity.Application=" + token);

                    foreach (var syvoDorDTO in syvoDorDTOs)
                    {
                        try
                        {
                            await this.Dispatcher.BeginInvoke(new OneArgDelegate(UpdateUI), "wait", syvoDorDTO);
                            // Unwrap turns the continuation's inner task into one awaitable task.
                            // Awaiting it makes each DTO finish its conversion and downloads
                            // before the next starts, and an exception thrown inside the
                            // continuation reaches the inner catch for this DTO only.
                            await SyvoDorServiceCall.SyvoDorConvertAsync(syvoDorDTO, client, token)
                            .ContinueWith(async (urls) =>
                            {
                                // A refused conversion throws here, for every delivery method.
                                var downloadUrls = await urls;
                                // Email delivery downloads nothing here, and its rows still move
                                // to Done.
                                if (syvoDorDTO.DeliveryMethod != "email")
                                {
                                    // DownloadFile is synchronous, so the files of one DTO are
                                    // fetched one after another.
                                    using (WebClient webclient = new WebClient())
                                    {
                                        foreach (var url in downloadUrls)
                                        {
                                            // The text after the last "/" is the server's file
                                            // name. For a URL ending in "/abc123.pdf" this gives
                                            // "abc123.pdf".
                                            var resultFileName = url.Substring(url.LastIndexOf("/") + 1);
                                            var resultFileNameParts = resultFileName.Split('.');
                                            // If the mapping has a custom name for "abc123", say
                                            // "Report", the display name becomes "Report.pdf".
                                            // Otherwise the server name is kept.
                                            var displayFileName = syvoDorDTO.CustomFileNamesMapping.ContainsKey(Path.GetFileNameWithoutExtension(resultFileName)) ? syvoDorDTO.CustomFileNamesMapping[Path.GetFileNameWithoutExtension(resultFileName)] + Path.GetExtension(resultFileName) : resultFileName;
                                            var fileNameWithoutExtension = Path.GetFileNameWithoutExtension(displayFileName);
                                            var fileNameExtension = Path.GetExtension(displayFileName);
                                            var timestamp = DateTime.Now.ToString("yyyy MM dd HHmm ss");
                                            // The timestamp goes before the extension, so
                                            // "Report.pdf" is saved as "Report" plus a space, the
                                            // timestamp and ".pdf". This keeps repeated
                                            // conversions from writing to the same file name.
                                            var actFileName = fileNameWithoutExtension + " " + timestamp + fileNameExtension;
                                            webclient.DownloadFile(url, Path.Combine(syvoDorDTO.SaveResultFilePath, actFileName));
                                            // The key is the text before the first dot, which
                                            // LocationUri_Click looks up as a UniqueName. A
                                            // later download of the same file replaces it.
                                            fileValuePairs[resultFileNameParts[0]] = actFileName;
                                        }
                                    }
                                }

                                // Runs only after every download of this DTO has finished, so a
                                // failed download leaves the row in Error instead of Done.
                                await this.Dispatcher.BeginInvoke(new OneArgDelegate(UpdateUI), "continue", syvoDorDTO);
                            }).Unwrap();
                        }
                        catch (Exception ex)
                        {
                            // Only this DTO's rows turn red, and the loop goes on with the next
                            // DTO.
                            await this.Dispatcher.BeginInvoke(new OneArgDelegate(UpdateUI), "error", syvoDorDTO);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Without a token no file of the batch is sent, so every row shows the error.
                    foreach (var syvoDorDTO in syvoDorDTOs)
                    {
                        await this.Dispatcher.BeginInvoke(new OneArgDelegate(UpdateUI), "error", syvoDorDTO);
                    }
                }
                finally
                {
                    client.Dispose();
                }
            }
        }
        /// <summary>
        /// The window can be dragged from any point that passes the left-button press to this
        /// handler.
        /// </summary>
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
        /// <summary>
        /// Closing is held back only for "download" delivery while any row is still processing.
        /// Other delivery methods close at once.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // If their select delivery method is download to folder they 
            // can't be allowed to close while the process is processing

            if (_deliveryMethod.Equals("download"))
            {
                bool isProcessFinished = true;
                foreach (var file in FileDetailsObservable)
                {
                    // The test matches the exact status string set elsewhere in this window. A row
                    // whose text differs in any character does not count as processing.
                    if (file.Status.Equals("Processing Ѻ"))
                    {
                        isProcessFinished = false;
                    }
                }

                if (isProcessFinished)
                {
                    base.Close();
                }
                else
                {

                    // Answering No leaves the window open and the conversion running.
                    if (MessageBox.Show("You must keep this window open until your files are done if you are delivering the result to Desktop or Downloads folder or Folder where source file is or Other folder. But the window can be closed if the delivery method is by email." + Environment.NewLine + Environment.NewLine + "Are you sure you want to close the application?",
                     "Information", MessageBoxButton.YesNo,
                     MessageBoxImage.Information) == MessageBoxResult.Yes)
                    {
                        base.Close();
                    }
                }
            }
            else
            {
                // Proceed the app closing regardles of the process
                base.Close();
            }
        }
        /// <summary>
        /// The help form is owned by this window and opens at the same position.
        /// Window_LocationChanged therefore moves it along with this window.
        /// </summary>
        private void LearnMore_Click(object sender, RoutedEventArgs e)
        {
            Window helpForm = new HelpForm { Left = Left, Top = Top, Owner = this };
            helpForm.ShowDialog();
        }

        /// <summary>
        /// Validates the dropped files, builds one DTO per file and sends them on. With Alt held,
        /// the rows are added here and conversion starts at once; otherwise the DocumentTransformer
        /// window receives the DTOs and the prepared rows. Any exception is shown with its own
        /// message.
        /// </summary>
        private void DropBox_Drop(object sender, DragEventArgs e)
        {
            var legitDTOList = new List<SyvoDorDTO>();
            try
            {
                // Check if the dragged items would form a valid file to be dropped into the ContentControl  
                // First check if the data is a FileDrop type
                if (e.Data.GetDataPresent(DataFormats.FileDrop))
                {
                    // Validating count
                    var selectedFiles = (string[])e.Data.GetData(DataFormats.FileDrop);
                    // Checking the count first avoids reading file sizes for an oversized
                    // selection.
                    if (selectedFiles.Length > Constants.MaximumFileCount)
                    {
                        MessageBox.Show(Constants.FileCountExceededMsg, Constants.FileCountExceededErrorText, MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }

                    //Validating size
                    long totalSize = 0;
                    for (int i = 0; i < selectedFiles.Length; i++)
                    {
                        // For a dropped folder, FileInfo.Length throws, and the catch at the end
                        // shows that exception's message.
                        FileInfo fi = new FileInfo(selectedFiles[i]);
                        totalSize += fi.Length;
                    }

                    // Sizes are summed in bytes, and the limit itself is rejected. For example,
                    // files of 40 MB and 24 MB add up to exactly 67108864 bytes and are refused.
                    if (totalSize >= maxThreshold)
                    {
                        MessageBox.Show(Constants.FileSizeExceededMsg, Constants.FileSizeExceededErrorText, MessageBoxButton.OK, MessageBoxImage.Warning);
                        return;
                    }

                    //Validating and converting
                    string[] extensionList = selectedFiles.Select(x => Path.GetExtension(x)).ToArray();

                    // The folder of the first file is stored before the extension checks, so it is
                    // updated even when those checks then reject the drop.
                    WidgetUserSettings.Location = Path.GetDirectoryName(selectedFiles[0]);
                    // Validating extensions
                    if (FileExtensionValidator.DoHaveSameExtesions(extensionList))
                    {
                        string invalidexts = string.Empty;
                        if (FileExtensionValidator.AreExtensionsSupported(extensionList, ref invalidexts))
                        {
                            var filenames = new List<string>();
                            var uniquenames = new List<string>();
                            var extension = string.Empty;
                            for (int i = 0; i < selectedFiles.Length; i++)
                            {
                                var isOpenComparerFile = false;
                                var syvoDorDTO = SyvoDor.Common.Helper.GetSyvoDorDTO(selectedFiles[i]);
                                // Mapping keys are lower-case file names without extension, so
                                // "C:\Docs\Report.PDF" is looked up as "report". When there is no
                                // entry, item is the default pair with a null Key and a null
                                // Value.
                                var item = syvoDorDTO.CustomFileNamesMapping.ContainsKey(Path.GetFileNameWithoutExtension(selectedFiles[i].ToLower())) ? syvoDorDTO.CustomFileNamesMapping.First(x => x.Key == Path.GetFileNameWithoutExtension(selectedFiles[i].ToLower())) : new KeyValuePair<string, string>();

                                // For "open" delivery with no custom name, the modal
                                // FileNameMapping dialog is shown, and the lookup is repeated
                                // after it closes.
                                if (syvoDorDTO.DeliveryMethod == "open" && string.IsNullOrWhiteSpace(item.Value))
                                {
                                    isOpenComparerFile = true;
                                    var fileNameMapping = new FileNameMapping(selectedFiles[i].ToLower(), selectedFiles, true);
                                    fileNameMapping.PositionLeftTop(Left, Top);
                                    fileNameMapping.ShowDialog();

                                    item = syvoDorDTO.CustomFileNamesMapping.ContainsKey(Path.GetFileNameWithoutExtension(selectedFiles[i].ToLower())) ? syvoDorDTO.CustomFileNamesMapping.First(x => x.Key == Path.GetFileNameWithoutExtension(selectedFiles[i].ToLower())) : new KeyValuePair<string, string>();
                                }

                                // A file without a mapping entry adds null for both name and key.
                                // Its row then gets FileName ".pdf" for a pdf batch, because null
                                // joins as empty text.
                                filenames.Add(item.Value);
                                uniquenames.Add(item.Key);
                                // All files share one extension by this point, so keeping the last
                                // DTO's value is enough for the whole batch.
                                extension = syvoDorDTO.FileExtention;

                                if (syvoDorDTO.DeliveryMethod == "open" && isOpenComparerFile && string.IsNullOrWhiteSpace(item.Value))
                                {
                                    // If the name is still blank after the dialog, the whole drop
                                    // is abandoned, including files already accepted earlier in
                                    // the loop, and no row is added.
                                    return;
                                }

                                legitDTOList.Add(syvoDorDTO);
                            }

                            // The Alt state is read when the drop is handled, not when the drag
                            // started.
                            var hasAlt = Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt);
                            if (hasAlt)
                            {
                                for (int i = 0; i < legitDTOList.Count; i++)
                                {
                                    string fileName = filenames[i] + "." + extension;
                                    FileDetailsObservable.Insert(0, new FileDetails { UniqueName = uniquenames[i], FileName = fileName, Status = "Processing Ѻ", Color = "Black" });
                                }
                                // Rows must be in the grid before conversion starts, because
                                // UpdateUI looks them up by UniqueName.
                                UploadFilesAlt(legitDTOList);
                                this.Focus();
                            }
                            else
                            {
                                var fileDetailsList = new List<FileDetails>();
                                for (int i = 0; i < legitDTOList.Count; i++)
                                {
                                    string fileName = filenames[i] + "." + extension;
                                    fileDetailsList.Add(new FileDetails { UniqueName = uniquenames[i], FileName = fileName, Status = "Processing Ѻ", Color = "Black" });
                                }
                                // Here the rows are only prepared. They are added to the grid
                                // later, if the DocumentTransformer window starts a conversion
                                // through ConvertSyvoDorDTO.
                                UploadFiles(legitDTOList, fileDetailsList);
                            }

                        }
                        else
                        {
                            MessageBox.Show($"The extensions {invalidexts} does not support the conversions.", Constants.MsgBoxHeaderForExtensionsInvalid, MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                    }
                    else
                    {
                        MessageBox.Show(Constants.MsgBoxMessageForExtensionsInvalidSame, Constants.MsgBoxHeaderForExtensionsInvalid, MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Constants.ErrorText, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// Thickens the drop area's border while files hover over it and announces the area to
        /// assistive technology. The sender must be a Rectangle, or the cast throws.
        /// </summary>
        private void DropBox_DragOver(object sender, DragEventArgs e)
        {
            ((Rectangle)sender).StrokeThickness = 5;

            AutomationPeer peer = UIElementAutomationPeer.FromElement(filesDropArea);
            if (peer == null) //it is not in the visual tree yet
                peer = UIElementAutomationPeer.CreatePeerForElement(filesDropArea);

            peer.RaiseAutomationEvent(AutomationEvents.LiveRegionChanged);
        }

        /// <summary>
        /// Puts back the normal border width when the drag leaves without dropping.
        /// </summary>
        private void DropBox_DragLeave(object sender, DragEventArgs e)
        {
            ((Rectangle)sender).StrokeThickness = 2;
        }

        /// <summary>
        /// The transformer window is owned by this one, opens offset by 20 and 40 pixels, and is
        /// kept at that offset by Window_LocationChanged.
        /// </summary>
        private void UploadFiles(List<SyvoDorDTO> syvoDorDTOs, List<FileDetails> fileDetails)
        {
            Window window = new DocumentTransformer(syvoDorDTOs, fileDetails) { Owner = this };
            window.Show();
            window.Left = Left + 20;
            window.Top = Top + 40;
        }

        /// <summary>
        /// A null list is ignored. An empty list would reach RunTasks, which reads the first
        /// element.
        /// </summary>
        private void UploadFilesAlt(List<SyvoDorDTO> syvoDorDTO)
        {
            if (syvoDorDTO != null)
            {
                ConvertFiles(syvoDorDTO);
            }
        }

        /// <summary>
        /// Ctrl+V requires Control to be the only modifier held, so Ctrl+Alt+V fails that test and
        /// reaches the Alt branch. Both paste paths add rows and start conversion at once, with no
        /// naming dialog.
        /// </summary>
        private void Grid_KeyDown(object sender, KeyEventArgs e)
        {
            var legitDTOList = new List<SyvoDorDTO>();
            try
            {
                // Pasted files are looked up in the mapping by their lower-case name without
                // extension, as dropped files are, and go straight to conversion.
                if (e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.KeyboardDevice.IsKeyDown(Key.V)) //Ctrl + V
                {
                    //WPF
                    IDataObject ido = Clipboard.GetDataObject();
                    // Check if the dragged items would form a valid file to be dropped into the ContentControl  
                    // First check if the data is a FileDrop type
                    // Then check if the extension is valid
                    if ((ido.GetDataPresent(DataFormats.FileDrop)))
                    {
                        // Validating count
                        var selectedFiles = (string[])ido.GetData(DataFormats.FileDrop);
                        if (selectedFiles.Length > Constants.MaximumFileCount)
                        {
                            MessageBox.Show(Constants.FileCountExceededMsg, Constants.FileCountExceededErrorText, MessageBoxButton.OK, MessageBoxImage.Warning);
                            return;
                        }

                        //Validating size
                        long totalSize = 0;
                        for (int i = 0; i < selectedFiles.Length; i++)
                        {
                            FileInfo fi = new FileInfo(selectedFiles[i]);
                            totalSize += fi.Length;
                        }

                        if (totalSize >= maxThreshold)
                        {
                            MessageBox.Show(Constants.FileSizeExceededMsg, Constants.FileSizeExceededErrorText, MessageBoxButton.OK, MessageBoxImage.Warning);
                            return;
                        }

                        //Validating and converting
                        string[] extensionList = selectedFiles.Select(x => Path.GetExtension(x)).ToArray();

                        // Validating extensions
                        if (FileExtensionValidator.DoHaveSameExtesions(extensionList))
                        {
                            string invalidexts = string.Empty;
                            if (FileExtensionValidator.AreExtensionsSupported(extensionList, ref invalidexts))
                            {
                                var filenames = new List<string>();
                                var uniquenames = new List<string>();
                                var extension = string.Empty;
                                for (int i = 0; i < selectedFiles.Length; i++)
                                {
                                    var syvoDorDTO = SyvoDor.Common.Helper.GetSyvoDorDTO(selectedFiles[i]);
                                    // FirstOrDefault gives a null Value and a null Key when no
                                    // mapping entry matches, so such a file gets a row named only
                                    // by its extension.
                                    filenames.Add(syvoDorDTO.CustomFileNamesMapping.FirstOrDefault(x => x.Key == Path.GetFileNameWithoutExtension(selectedFiles[i].ToLower())).Value);
                                    uniquenames.Add(syvoDorDTO.CustomFileNamesMapping.FirstOrDefault(x => x.Key == Path.GetFileNameWithoutExtension(selectedFiles[i].ToLower())).Key);
                                    extension = syvoDorDTO.FileExtention;
                                    legitDTOList.Add(syvoDorDTO);
                                }

                                for (int i = 0; i < legitDTOList.Count; i++)
                                {
                                    string fileName = filenames[i] + "." + extension;
                                    FileDetailsObservable.Insert(0, new FileDetails { UniqueName = uniquenames[i], FileName = fileName, Status = "Processing Ѻ", Color = "Black" });
                                }
                                // Pasted files skip the DocumentTransformer window and go straight
                                // to ConvertFiles.
                                UploadFilesAlt(legitDTOList);
                            }
                            else
                            {
                                MessageBox.Show($"The extensions {invalidexts} does not support the conversions.", Constants.MsgBoxHeaderForExtensionsInvalid, MessageBoxButton.OK, MessageBoxImage.Error);
                                return;
                            }
                        }
                        else
                        {
                            MessageBox.Show(Constants.MsgBoxMessageForExtensionsInvalidSame, Constants.MsgBoxHeaderForExtensionsInvalid, MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                    }
                }
                else if (Keyboard.IsKeyDown(Key.RightAlt) || Keyboard.IsKeyDown(Key.LeftAlt))
                {
                    if (e.KeyboardDevice.IsKeyDown(Key.V))
                    {
                        if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                        {
                            //WPF
                            IDataObject ido = Clipboard.GetDataObject();
                            if ((ido.GetDataPresent(DataFormats.FileDrop)))
                            {
                                var selectedFiles = (string[])ido.GetData(DataFormats.FileDrop);
                                string[] extensionList = selectedFiles.Select(x => Path.GetExtension(x)).ToArray();

                                // Validating extensions
                                if (FileExtensionValidator.DoHaveSameExtesions(extensionList))
                                {
                                    string invalidexts = string.Empty;
                                    if (FileExtensionValidator.AreExtensionsSupported(extensionList, ref invalidexts))
                                    {
                                        var filenames = new List<string>();
                                        var uniquenames = new List<string>();
                                        var extension = string.Empty;
                                        for (int i = 0; i < selectedFiles.Length; i++)
                                        {
                                            var syvoDorDTO = SyvoDor.Common.Helper.GetSyvoDorDTO(selectedFiles[i]);
                                            filenames.Add(syvoDorDTO.CustomFileNamesMapping.FirstOrDefault(x => x.Key == Path.GetFileNameWithoutExtension(selectedFiles[i].ToLower())).Value);
                                            uniquenames.Add(syvoDorDTO.CustomFileNamesMapping.FirstOrDefault(x => x.Key == Path.GetFileNameWithoutExtension(selectedFiles[i].ToLower())).Key);
                                            extension = syvoDorDTO.FileExtention;
                                            legitDTOList.Add(syvoDorDTO);
                                        }

                                        for (int i = 0; i < legitDTOList.Count; i++)
                                        {
                                            string fileName = filenames[i] + "." + extension;
                                            FileDetailsObservable.Insert(0, new FileDetails { UniqueName = uniquenames[i], FileName = fileName, Status = "Processing Ѻ", Color = "Black" });
                                        }
                                        UploadFilesAlt(legitDTOList);
                                    }
                                    else
                                    {
                                        MessageBox.Show($"The extensions {invalidexts} does not support the conversions.", Constants.MsgBoxHeaderForExtensionsInvalid, MessageBoxButton.OK, MessageBoxImage.Error);
                                        return;
                                    }
                                }
                                else
                                {
                                    // Unlike the other rejections, this one has no return. Nothing
                                    // follows in the method, so the effect is the same.
                                    MessageBox.Show(Constants.MsgBoxMessageForExtensionsInvalidSame, Constants.MsgBoxHeaderForExtensionsInvalid, MessageBoxButton.OK, MessageBoxImage.Error);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Constants.ErrorText, MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        /// <summary>
        /// Focusing the grid on load lets Grid_KeyDown receive Ctrl+V without a click first.
        /// </summary>
        private void Grid_OnLoaded(object sender, RoutedEventArgs e)
        {
            theGrid.Focus();
        }
        private void About_Click(object sender, RoutedEventArgs e)
        {
            // The about form is not owned by this window, so Window_LocationChanged does not move
            // it.
            Window aboutForm = new AboutForm { Left = Left, Top = Top };
            aboutForm.ShowDialog();
        }
        private void ClearAll_Click(object sender, RoutedEventArgs e)
        {
            ClearGridView();
        }
        /// <summary>
        /// Refuses to clear while any row is still processing, so rows still waiting for results
        /// are not lost. The whole scan stops at the first such row.
        /// </summary>
        private void ClearGridView()
        {
            foreach (var file in FileDetailsObservable)
            {
                if (file.Status.Equals("Processing Ѻ"))
                {
                    MessageBox.Show("You must keep this window open until your files are done if you are delivering the result to Desktop or Downloads folder or Folder where source file is or Other folder. But the window can be closed if the delivery method is by email.",
                     "Information", MessageBoxButton.OK,
                     MessageBoxImage.Information);
                    return;
                }
            }
            FileDetailsObservable.Clear();
        }

        /// <summary>
        /// Inverts the button colours while the pointer is over it. MouseLeave puts them back.
        /// </summary>
        private void btnClearAll_MouseEnter(object sender, MouseEventArgs e)
        {
            btnClearAll.Background = Brushes.White;
            btnClearAll.Foreground = Brushes.Black;
        }

        private void btnClearAll_MouseLeave(object sender, MouseEventArgs e)
        {
            btnClearAll.Background = Brushes.Black;
            btnClearAll.Foreground = Brushes.White;
        }

        /// <summary>
        /// Opens Explorer with the converted file selected. The folder comes from the clicked link,
        /// and the file name comes from fileValuePairs, looked up by the selected row's UniqueName.
        /// </summary>
        private void LocationUri_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var source = e.OriginalSource as Hyperlink;
                if (source != null)
                {
                    Process explorerProcess = new Process
                    {
                        StartInfo =
                        { FileName = "explorer.exe" }
                    };
                    // Uses the grid's selected row, not the row that holds the clicked link. With
                    // nothing selected, the cast yields null, the next access throws, and the
                    // catch shows "File not converted yet."
                    var uniqueName = ((FileDetails)dataGrid.SelectedItem).UniqueName;
                    var actualName = string.Empty;
                    // When the key is missing, TryGetValue sets actualName to null, which the ??
                    // below turns into empty text.
                    fileValuePairs.TryGetValue(uniqueName, out actualName);
                    // For folder C:\Out and name "Report x.pdf" this passes /select,"C:\Out\Report
                    // x.pdf". With no name, the argument ends in "C:\Out\", which still points
                    // Explorer at the folder.
                    explorerProcess.StartInfo.Arguments = "/select,\"" + source.NavigateUri.OriginalString + "\\" + (actualName ?? "") + "\"";
                    explorerProcess.Start();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("File not converted yet.", "Information", MessageBoxButton.OK, MessageBoxImage.Information);
            }
        }

        private void ContextMenu_ClearAll_Click(object sender, RoutedEventArgs e)
        {
            ClearGridView();
        }

        /// <summary>
        /// Opens a multi-select file dialog on a mouse press in the focus area, then runs the same
        /// checks as a drop without Alt. The accepted files always go to the DocumentTransformer
        /// window.
        /// </summary>
        private void FocusArea_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog
            {
                Multiselect = true,
                Filter = "All Supported files |*.DOC;*.DOCX;*.PDF;*.PPT;*.PPTX;*.TXT;*.XML;*.HTML;*.HTM;*.RTF;*.EPUB;*.MOBI;*.TIFF;*.TIF;*.GIF;*.JPG;*.JPEG;*.BMP;*.PNG;*.PCX;*.DCX;*.J2K;*.JP2;*.JPX;*.DJV;*.ASC" +
                        "|doc files (*.DOC)|*.DOC;" +
                        "|docx files (*.DOCX)|*.DOCX;" +
                        "|pdf files (*.PDF)|*.PDF;" +
                        "|ppt files (*.PPT)|*.PPT;" +
                        "|pptx files (*.PPTX)|*.PPTX;" +
                        "|txt files (*.TXT)|*.TXT;" +
                        "|xml files (*.XML)|*.XML;" +
                        "|html files (*.HTML)|*.HTML;" +
                        "|htm files (*.HTM)|*.HTM;" +
                        "|rtf files (*.RTF)|*.RTF;" +
                        "|epub files (*.EPUB)|*.EPUB;" +
                        "|mobi files (*.MOBI)|*.MOBI;" +
                        "|tiff files (*.TIFF)|*.TIFF;" +
                        "|tif files (*.TIF)|*.TIF;" +
                        "|gif files (*.GIF)|*.GIF;" +
                        "|jpg files (*.JPG)|*.JPG;" +
                        "|jpeg files (*.JPEG)|*.JPEG;" +
                        "|bmp files (*.BMP)|*.BMP;" +
                        "|png files (*.PNG)|*.PNG;" +
                        "|pcx files (*.PCX)|*.PCX;" +
                        "|dcx files (*.DCX)|*.DCX;" +
                        "|j2k files (*.J2K)|*.J2K;" +
                        "|jp2 files (*.JP2)|*.JP2;" +
                        "|jpx files (*.JPX)|*.JPX;" +
                        "|djv files (*.DJV)|*.DJV;" +
                        "|asc files (*.ASC)|*.ASC"
            };

            // The dialog's result is not read. A cancel is detected below from an empty FileNames.
            dialog.ShowDialog();

            string[] selectedFiles = dialog.FileNames;
            // Cancelling the dialog leaves FileNames empty, so nothing is checked or converted.
            if (selectedFiles.Count() == 0)
            {
                return;
            }

            // Validating count
            if (selectedFiles.Length > Constants.MaximumFileCount)
            {
                MessageBox.Show(Constants.FileCountExceededMsg, Constants.FileCountExceededErrorText, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            string[] extensionList = selectedFiles.Select(x => Path.GetExtension(x)).ToArray();

            //Validating size
            long totalSize = 0;
            for (int i = 0; i < selectedFiles.Length; i++)
            {
                FileInfo fi = new FileInfo(selectedFiles[i]);
                totalSize += fi.Length;
            }

            if (totalSize >= maxThreshold)
            {
                MessageBox.Show(Constants.FileSizeExceededMsg, Constants.FileSizeExceededErrorText, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            // As in DropBox_Drop, the folder is stored before the extension checks run.
            WidgetUserSettings.Location = System.IO.Path.GetDirectoryName(selectedFiles[0]);

            // Validating extensions
            if (FileExtensionValidator.DoHaveSameExtesions(extensionList))
            {
                string invalidexts = string.Empty;
                if (FileExtensionValidator.AreExtensionsSupported(extensionList, ref invalidexts))
                {
                    var legitDTOList = new List<SyvoDorDTO>();
                    var filenames = new List<string>();
                    var uniquenames = new List<string>();
                    var extension = string.Empty;

                    for (int i = 0; i < selectedFiles.Length; i++)
                    {
                        var isOpenComparerFile = false;
                        var syvoDorDTO = SyvoDor.Common.Helper.GetSyvoDorDTO(selectedFiles[i]);
                        var item = syvoDorDTO.CustomFileNamesMapping.ContainsKey(Path.GetFileNameWithoutExtension(selectedFiles[i].ToLower())) ? syvoDorDTO.CustomFileNamesMapping.First(x => x.Key == Path.GetFileNameWithoutExtension(selectedFiles[i].ToLower())) : new KeyValuePair<string, string>();

                        if (syvoDorDTO.DeliveryMethod == "open" && string.IsNullOrWhiteSpace(item.Value))
                        {
                            isOpenComparerFile = true;
                            // The lower-cased path and the whole selection are passed to the
                            // naming dialog for the file that has no custom name.
                            var fileNameMapping = new FileNameMapping(selectedFiles[i].ToLower(), selectedFiles, true);
                            fileNameMapping.PositionLeftTop(Left, Top);
                            fileNameMapping.ShowDialog();

                            item = syvoDorDTO.CustomFileNamesMapping.ContainsKey(Path.GetFileNameWithoutExtension(selectedFiles[i].ToLower())) ? syvoDorDTO.CustomFileNamesMapping.First(x => x.Key == Path.GetFileNameWithoutExtension(selectedFiles[i].ToLower())) : new KeyValuePair<string, string>();
                        }

                        filenames.Add(item.Value);
                        uniquenames.Add(item.Key);
                        extension = syvoDorDTO.FileExtention;

                        if (syvoDorDTO.DeliveryMethod == "open" && isOpenComparerFile && string.IsNullOrWhiteSpace(item.Value))
                        {
                            // A name still blank after the dialog ends the whole selection, and no
                            // rows or DTOs are passed on.
                            return;
                        }

                        legitDTOList.Add(syvoDorDTO);
                    }

                    var fileDetailsList = new List<FileDetails>();
                    for (int i = 0; i < legitDTOList.Count; i++)
                    {
                        string fileName = filenames[i] + "." + extension;
                        fileDetailsList.Add(new FileDetails { UniqueName = uniquenames[i], FileName = fileName, Status = "Processing Ѻ", Color = "Black" });
                    }

                    UploadFiles(legitDTOList, fileDetailsList);
                }
                else
                {
                    MessageBox.Show($"The extensions {invalidexts} does not support the conversions.", Constants.MsgBoxHeaderForExtensionsInvalid, MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                }
            }
            else
            {
                MessageBox.Show(Constants.MsgBoxMessageForExtensionsInvalidSame, Constants.MsgBoxHeaderForExtensionsInvalid, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
        }

        /// <summary>
        /// Keeps every owned window, such as the transformer or help window, at 20 and 40 pixels
        /// from this window's corner as it moves.
        /// </summary>
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            foreach (Window ownedWindow in OwnedWindows)
            {
                ownedWindow.Left = Left + 20;
                ownedWindow.Top = Top + 40;
            }
        }
    }
}
