using System.Windows.Controls;

namespace SyvoDor.Widget
{
    /// <summary>
    /// Interaction logic for EbookView.xaml
    /// </summary>
    public partial class EbookView : UserControl
    {
        public EbookView()
        {
            InitializeComponent();
        }
    }
}
