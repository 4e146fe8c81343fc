using System.Windows.Controls;

namespace SyvoDor.Widget
{
    /// <summary>
    /// Interaction logic for Mp3View.xaml
    /// </summary>
    public partial class Mp3View : UserControl
    {
        public Mp3View()
        {
            InitializeComponent();
        }
    }
}
