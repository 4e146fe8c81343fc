/*
 * Shows the status of a conversion after files are sent. Each constructor applies stored settings
 * to a DTO through SyvoDorDTOBuilder and then calls RunTasks. RunTasks fills in the file count,
 * sets up the result-location text and starts a worker thread. That thread runs
 * ConvertAndDownload, which calls the conversion service and downloads each result unless delivery
 * is by email. It reports "wait", then "continue" or "error", to UpdateUI through the Dispatcher,
 * and UpdateUI reads the file count from the syvoDorDTO field.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;

namespace SyvoDor.Widget
{
    public partial class DoneWindow : Window
    {
        /// <summary>
        /// Settings-processed DTO kept for UpdateUI, which reads FileNames.Count from it whenever
        /// the worker thread reports a state.
        /// </summary>
        private Service.SyvoDorDTO syvoDorDTO;
        /// <summary>
        /// Builds the DTO from the given file paths and applies stored settings before showing
        /// anything.
        /// </summary>
        public DoneWindow(string[]  files)
        {
            InitializeComponent();
            syvoDorDTO = Common.Helper.GetSyvoDorDTO(files);
            syvoDorDTO = SyvoDorDTOBuilder.ProcessSyvoDorDTOForStoredSettings(syvoDorDTO);
            RunTasks(syvoDorDTO);
        }

        /// <summary>
        /// The field keeps the settings-processed result, while RunTasks receives dto as it was
        /// passed in.
        /// </summary>
        public DoneWindow(Service.SyvoDorDTO dto)
        {
            InitializeComponent();
            syvoDorDTO = SyvoDorDTOBuilder.ProcessSyvoDorDTOForStoredSettings(dto);
            RunTasks(dto);
        }

        private void RunTasks(Service.SyvoDorDTO syvoDorDTO)
        {
            // Queued on the Dispatcher rather than run inline, so the live-region event is raised
            // after the constructor has returned.
            this.Dispatcher.BeginInvoke(new ThreadStart(delegate
            {
                Accessiblity();
            }));

            // For example, one file name gives "1 file has been sent for conversion." and three
            // give "3 files have been sent for conversion."; zero also takes the plural form.
            numberOfConversionFiles.Text =  $"{(syvoDorDTO.FileNames.Count)} {(syvoDorDTO.FileNames.Count == 1 ? "file has" : "files have")} been sent for conversion.";

            if (!string.IsNullOrWhiteSpace(syvoDorDTO.SaveTo))
            {
                // All four folder targets get the same link to SaveResultFilePath, and "email"
                // shows the address stored under the "email" parameter. Any other value leaves
                // conversionLocation unchanged.
                switch (syvoDorDTO.SaveTo)
                {
                    case "desktop":
                        InitializeConvertedDocumentSaveNavigation(syvoDorDTO);
                        break;
                    case "downloads":
                        InitializeConvertedDocumentSaveNavigation(syvoDorDTO);
                        break;
                    case "source":
                        InitializeConvertedDocumentSaveNavigation(syvoDorDTO);
                        break;
                    case "other":
                        InitializeConvertedDocumentSaveNavigation(syvoDorDTO);
                        break;
                    case "email":
                        conversionLocation.Text = "The result is delivered to " + syvoDorDTO.ConversionParameters["email"];
                        break;
                    default:
                        break;
                }
            }

            // Conversion runs off the UI thread so the window stays responsive. A new Thread is a
            // foreground thread by default, so the process stays alive until the downloads end.
            Thread t = new Thread(new ThreadStart(delegate { ConvertAndDownload(syvoDorDTO); }));
            t.Start();
        }
        private void InitializeConvertedDocumentSaveNavigation(Service.SyvoDorDTO syvoDorDTO)
        {
            // The Uri constructor needs an absolute path here; an empty or relative
            // SaveResultFilePath throws UriFormatException while the window is being built.
            Hyperlink destinationFolderHyperlink = new Hyperlink(new Run(syvoDorDTO.SaveResultFilePath)){ NavigateUri = new Uri(syvoDorDTO.SaveResultFilePath), Foreground = Brushes.White };

            destinationFolderHyperlink.RequestNavigate += hyperlink_RequestNavigate;
            // Replaces the Run holding the path, so the link shows a fixed label while NavigateUri
            // still carries the folder.
            destinationFolderHyperlink.Inlines.Clear();
            destinationFolderHyperlink.Inlines.Add("Show converted files");

            conversionLocation.Inlines.Clear();
            conversionLocation.Inlines.Add(destinationFolderHyperlink);
        }

        void hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // OriginalString gives the path exactly as stored, not the escaped file URI form that
            // Uri would otherwise produce.
            OpenFolder(e.Uri.OriginalString);
        }

        private void OpenFolder(string folderPath)
        {
            // Checked at click time because the folder may have been removed or renamed since the
            // link was created.
            if (Directory.Exists(folderPath))
            {
                Process.Start(new ProcessStartInfo { Arguments = folderPath, FileName = "explorer.exe" });
            }
            else
            {
                MessageBox.Show(string.Format("{0} Directory does not exist!", folderPath));
            }
        }

        private void Accessiblity()
        {
            // Reuses the progress text's existing automation peer or creates one, so screen
            // readers are told that this live region changed.
            AutomationPeer peer = UIElementAutomationPeer.FromElement(this.conversionProgress);
            if (peer == null)
                peer = UIElementAutomationPeer.CreatePeerForElement(this.conversionProgress);
            peer.RaiseAutomationEvent(AutomationEvents.LiveRegionChanged);
        }

        /// <summary>
        /// Matches UpdateUI's signature so the worker thread can pass a state string through
        /// Dispatcher.Invoke.
        /// </summary>
        delegate void OneArgDelegate(string arg);
        /// <summary>
        /// Must run on the UI thread. Any argument other than "wait" or "continue", including
        /// "error", takes the error branch.
        /// </summary>
        public void UpdateUI(string arg)
        {
            if (arg == "wait")
            {
                conversionProgress.Text = "Conversion is in progress. Please wait!";
                conversionProgress.Foreground = System.Windows.Media.Brushes.LightGoldenrodYellow;
                // Focus is deferred until after the visibility changes below, so it lands on the
                // now-visible progress text.
                this.Dispatcher.BeginInvoke(new ThreadStart(delegate
                {
                    conversionProgress.Focus();
                }));

                circularProgressViewBox.Visibility = Visibility.Visible;
                conversionLocation.Visibility = Visibility.Hidden;
                conversionProgress.Visibility = Visibility.Visible;
                // Close and the bottom action stay unavailable until the worker thread reports a
                // final state.
                Close.IsEnabled = false;
                LeftBottomAction.Visibility = Visibility.Hidden;
            }
            else if (arg == "continue")
            {
                conversionProgress.Text = "Conversion finished. The result is ready!";
                conversionProgress.Foreground = System.Windows.Media.Brushes.LightGreen;
                numberOfConversionFiles.Text = $"{(syvoDorDTO.FileNames.Count)} {(syvoDorDTO.FileNames.Count == 1 ? "file has" : "files have")} been sent for conversion. (done)";
                numberOfConversionFiles.FontWeight = System.Windows.FontWeights.Bold;
                numberOfConversionFiles.Foreground = System.Windows.Media.Brushes.LightGreen;
                circularProgressViewBox.Visibility = Visibility.Hidden;
                conversionLocation.Visibility = Visibility.Visible;
                conversionProgress.Visibility = Visibility.Hidden;
                Close.IsEnabled = true;
                LeftBottomAction.Visibility = Visibility.Visible;
            }
            else
            {
                conversionProgress.Text = "Conversion error!";
                conversionProgress.Foreground = System.Windows.Media.Brushes.LightSalmon;
                numberOfConversionFiles.Text = $"{(syvoDorDTO.FileNames.Count)} {(syvoDorDTO.FileNames.Count == 1 ? "file has" : "files have")} been sent for conversion. (Error)";
                numberOfConversionFiles.FontWeight = System.Windows.FontWeights.Bold;
                numberOfConversionFiles.Foreground = System.Windows.Media.Brushes.Red;
                circularProgressViewBox.Visibility = Visibility.Hidden;
                conversionLocation.Visibility = Visibility.Hidden;
                conversionProgress.Visibility = Visibility.Visible;
                Close.IsEnabled = true;
                LeftBottomAction.Visibility = Visibility.Visible;
            }
        }

        private void ConvertAndDownload(Service.SyvoDorDTO syvoDorDTO)
        {
            try
            {
                // Invoke blocks until the UI shows the waiting state, so the service call below
                // starts only after that.
                this.Dispatcher.Invoke(new OneArgDelegate(UpdateUI), "wait");

                // Credentials are copied from user settings into the DTO just before the service
                // call.
                syvoDorDTO.UserName = Common.UserSettings.GetInstance.UserName;
                syvoDorDTO.Password = Common.UserSettings.GetInstance.Password;

                List<string> conversionResults = Service.SyvoDorServiceCall.SyvoDorConvert(syvoDorDTO);
                
                if (syvoDorDTO.DeliveryMethod != "email")
                {
                    using(WebClient client = new WebClient())
                    {
                        foreach (var r in conversionResults)
                        {
                            // Keeps the text after the last '/', so "a/b/report.pdf" gives
                            // "report.pdf"; a string with no '/' is kept whole because LastIndexOf
                            // returns -1.
                            string fn = r.Substring(r.LastIndexOf("/") + 1);
                            string name = string.Empty;
                            
                            // Looks up the base name without its extension. With fn "report.pdf"
                            // and a mapping from "report" to "Q1", the name becomes "Q1.pdf".
                            if (syvoDorDTO.CustomFileNamesMapping.ContainsKey(Path.GetFileNameWithoutExtension(fn)))
                            {
                                name = syvoDorDTO.CustomFileNamesMapping[Path.GetFileNameWithoutExtension(fn)] + Path.GetExtension(fn);
                            }
                            else
                            {
                                name = fn;
                            }

                            // Prefixes a 14-digit local timestamp from year to second, then a
                            // hyphen, so repeated conversions of the same document get different
                            // file names.
                            client.DownloadFile(r, Path.Combine(syvoDorDTO.SaveResultFilePath, DateTime.Now.ToString("yyyyMMddHHmmss") + "-" + name));
                        }
                    }
                    
                }

                this.Dispatcher.Invoke(new OneArgDelegate(UpdateUI), "continue");
            }
            catch (Exception)
            {
                // Any exception, from the service or from a download, shows the error state; files
                // downloaded before the failure stay in the folder.
                this.Dispatcher.Invoke(new OneArgDelegate(UpdateUI), "error");
            }
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Opens a new main window at this window's position before closing this one.
            MainWindow DropHereWindow = new MainWindow();
            DropHereWindow.Show();
            DropHereWindow.Left = this.Left;
            DropHereWindow.Top = this.Top;
            this.Close();
        }

        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button to be down, which this handler ensures, and lets the
            // window be moved by pressing anywhere on it.
            this.DragMove();
        }
        
        private void LearnMore_Click(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("When document is converted successfully, the result will be delivered according to the delivery method you have chosen. If you have chosen delivery method other than Email, you shouldn't close the application before you get your transformed document back.", "More information", MessageBoxButton.OK, MessageBoxImage.Asterisk);
        }

        private void LeftBottomAction_Click(object sender, RoutedEventArgs e)
        {
            // Does the same as Close_Click: reopens the main window at the same position and
            // closes this one.
            MainWindow DropHereWindow = new MainWindow();
            DropHereWindow.Show();
            DropHereWindow.Left = this.Left;
            DropHereWindow.Top = this.Top;
            this.Close();
        }
    }
}
