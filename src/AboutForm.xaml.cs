/*
 * A dialog window that loads its XAML layout when constructed and closes itself when Ok_Click
 * runs.
 */
using System.Windows;

namespace SyvoDor.Widget
{
    /// <summary>
    /// Interaction logic for AboutForm.xaml
    /// </summary>
    public partial class AboutForm : Window
    {
        public AboutForm()
        {
            InitializeComponent();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
