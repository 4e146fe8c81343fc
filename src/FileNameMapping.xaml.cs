using System;
using System.IO;
using System.Windows;

namespace SyvoDor.Widget
{
    /// <summary>
    /// Asks for the name of the converted file of one of the selected files. The name given lands
    /// in the mapping of that file's DTO, which the caller reads again once this closes; Cancel
    /// leaves the mapping as it was.
    /// </summary>
    public partial class FileNameMapping : Window
    {
        private readonly string file;

        /// <param name="file">The file to name, as the caller lists it in lower case.</param>
        /// <param name="files">All the files selected with it.</param>
        /// <param name="isOpenComparerFile">Set by the caller for "open" delivery, the only one this version asks for.</param>
        public FileNameMapping(string file, string[] files, bool isOpenComparerFile)
        {
            InitializeComponent();
            this.file = file;
            int position = Array.FindIndex(files, x => x.ToLower() == file) + 1;
            lblFile.Content = $"File {position} of {files.Length}, {Path.GetFileName(file)}: name of the _converted file";
            ConvertedFileName.Text = Path.GetFileNameWithoutExtension(file);
        }

        public void PositionLeftTop(double left, double top)
        {
            Left = left;
            Top = top;
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(ConvertedFileName.Text))
            {
                Common.Helper.SetCustomFileName(file, ConvertedFileName.Text.Trim());
            }
            Close();
        }
    }
}
