/*
 * Shows a help window loaded from HelpForm.xaml by InitializeComponent, which its OK button
 * closes.
 */
using System.Windows;
using System.Windows.Threading;
using SyvoDor.Common;
using SyvoDor.Service;

namespace SyvoDor.Widget
{
    /// <summary>
    /// Interaction logic for HelpForm.xaml
    /// </summary>
    public partial class HelpForm : Window
    {
        public HelpForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Close also ends a ShowDialog call and returns control to its caller.
        /// </summary>
        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
