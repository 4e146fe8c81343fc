/*
 * A window that shows the stored conversion settings for a batch of documents and starts or
 * cancels their conversion. The constructor turns each incoming DTO into a processed copy and
 * shows the first copy's settings, including a clickable destination folder. Transform hides this
 * window, passes the processed copies and the file details to the main window, and shows it again.
 * The settings button opens a modal WidgetSettings dialog over the unprocessed DTOs. Closing the
 * window removes the batch's files from the main window's observable file list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;
using TalraNia.ZENTEVEX.Dac.Models;
using SyvoDor.Common;
using SyvoDor.Service;
using SyvoDor.Widget.Helper;

namespace SyvoDor.Widget
{
  /// <summary>
  /// Interaction logic for DocumentTransformer.xaml
  /// </summary>
  public partial class DocumentTransformer : Window
  {
    /// <summary>
    /// DTOs as received, never processed here; the settings dialog and refresh both read these.
    /// </summary>
    private List<SyvoDorDTO> docusIncomplete;
    /// <summary>
    /// Processed copies in the same order as docusIncomplete; Transform sends these to the main
    /// window.
    /// </summary>
    private List<SyvoDorDTO> syvoDorDTOs = new List<SyvoDorDTO>();
    private MainWindow _mainWindow;
    private List<FileDetails> _fileDetails;
    private static readonly string BulletPoint = "• ";
    /// <summary>
    /// This constructor does not call InitializeComponent or set any fields.
    /// </summary>
    public DocumentTransformer()
    {
    }

    private Singleton Singleton { get; set; }

    public DocumentTransformer(List<SyvoDorDTO> docu, List<FileDetails> fileDetails)
    {
      InitializeComponent();
      Singleton = Singleton.Instance;
      // Transform and Window_Closing both need _mainWindow, which is read here once from
      // Singleton.Instance.
      _mainWindow = Singleton.MainWindow;
      docusIncomplete = docu;
      CurrentSettings.Text = string.Empty;
      foreach (var syvoDor in docusIncomplete)
      {
        syvoDorDTOs.Add(SyvoDorDTOBuilder.ProcessSyvoDorDTOForStoredSettings(syvoDor));
      }
      // Only the first DTO's settings are shown; an empty list throws ArgumentOutOfRangeException
      // here.
      PrintStoredSettings(syvoDorDTOs[0]);
      _fileDetails = fileDetails;
    }

    // Method to print stored settings in the screen
    private void PrintStoredSettings(SyvoDorDTO syvoDorDTO)
    {
      StringBuilder StoredSettingsText = Util.GetFormattedSetttingToDisplay(syvoDorDTO);
      CurrentSettings.Text = StoredSettingsText.ToString();
      if (!string.IsNullOrWhiteSpace(syvoDorDTO.SaveTo))
      {
        // Each branch except "email" replaces the inlines with a bullet label and a link. "source"
        // links to WidgetUserSettings.Location, and the other branches link to SaveResultFilePath.
        // "email" and unmatched values leave any earlier link in place. The Uri constructor throws
        // on a relative or empty path, and nothing in the constructor catches it.
        switch (syvoDorDTO.SaveTo)
        {
          case "desktop":
            var run = new Run(BulletPoint + " Destination: ");
            var hyperlink = new Hyperlink(new Run(syvoDorDTO.SaveResultFilePath)) { NavigateUri = new Uri(syvoDorDTO.SaveResultFilePath) };
            hyperlink.RequestNavigate += hyperlink_RequestNavigate;
            DestinationLocation.Inlines.Clear();
            DestinationLocation.Inlines.Add(run);
            DestinationLocation.Inlines.Add(hyperlink);
            break;
          case "downloads":
            run = new Run(BulletPoint + " Destination: ");
            hyperlink = new Hyperlink(new Run(syvoDorDTO.SaveResultFilePath)) { NavigateUri = new Uri(syvoDorDTO.SaveResultFilePath) };
            hyperlink.RequestNavigate += hyperlink_RequestNavigate;
            DestinationLocation.Inlines.Clear();
            DestinationLocation.Inlines.Add(run);
            DestinationLocation.Inlines.Add(hyperlink);
            break;
          case "source":
            run = new Run(BulletPoint + " Destination: ");
            hyperlink = new Hyperlink(new Run(WidgetUserSettings.Location)) { NavigateUri = new Uri(WidgetUserSettings.Location) };
            hyperlink.RequestNavigate += hyperlink_RequestNavigate;
            DestinationLocation.Inlines.Clear();
            DestinationLocation.Inlines.Add(run);
            DestinationLocation.Inlines.Add(hyperlink);
            break;
          case "other":
            run = new Run(BulletPoint + " Destination: ");
            hyperlink = new Hyperlink(new Run(syvoDorDTO.SaveResultFilePath)) { NavigateUri = new Uri(syvoDorDTO.SaveResultFilePath) };
            hyperlink.RequestNavigate += hyperlink_RequestNavigate;
            DestinationLocation.Inlines.Clear();
            DestinationLocation.Inlines.Add(run);
            DestinationLocation.Inlines.Add(hyperlink);
            break;
          case "email":
            break;
        }
      }
    }

    private void hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
      // OriginalString keeps the path text exactly as it was given to the Uri.
      OpenFolder(e.Uri.OriginalString);
    }

    private void OpenFolder(string folderPath)
    {
      // Explorer is started only for a directory that exists, with the path as its argument; any
      // other path gets a message box.
      if (Directory.Exists(folderPath))
      {
        ProcessStartInfo startInfo = new ProcessStartInfo
        {
          Arguments = folderPath,
          FileName = "explorer.exe"
        };

        Process.Start(startInfo);
      }
      else
      {
        MessageBox.Show(string.Format("{0} Directory does not exist!", folderPath));
      }
    }

    private void TransformDocument_Click(object o, RoutedEventArgs e)
    {
      try
      {
        // The window is hidden before conversion. If ConvertSyvoDorDTO throws, the error is shown
        // and this window stays hidden.
        Hide();
        _mainWindow.ConvertSyvoDorDTO(syvoDorDTOs, _fileDetails);
        _mainWindow.Show();
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
      }
    }

    private void LeftBottomAction_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // The dialog opens at this window's top-left corner, and ShowDialog blocks until it
        // closes.
        var widgetSettings = new WidgetSettings(docusIncomplete, this);
        widgetSettings.Left = this.Left;
        widgetSettings.Top = this.Top;
        widgetSettings.Owner = this;
        widgetSettings.ShowDialog();
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
      }
    }

    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // Each key in a DTO's CustomFileNamesMapping is matched to a file by UniqueName, and only
      // the first match is removed. Keys that match no file are skipped.
      foreach(var syvoDor in syvoDorDTOs)
        foreach(var inputKey in syvoDor.CustomFileNamesMapping.Keys)
        {
           FileDetails file = _mainWindow.FileDetailsObservable.FirstOrDefault(x => x.UniqueName == inputKey);
          if (file != null)
            _mainWindow.FileDetailsObservable.Remove(file);
        }
    }

    private void Close_Click(object sender, RoutedEventArgs e)
    {
      base.Close();
    }

    private void refresh_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        CurrentSettings.Text = string.Empty;
        // Settings are rebuilt from the raw first DTO and only displayed; syvoDorDTOs, which
        // Transform sends, is not updated.
        SyvoDorDTO syvodorProcessed = SyvoDorDTOBuilder.ProcessSyvoDorDTOForStoredSettings(docusIncomplete[0]);
        PrintStoredSettings(syvodorProcessed);
      }
      catch (Exception ex)
      {
        MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
      }
    }
  }
}
