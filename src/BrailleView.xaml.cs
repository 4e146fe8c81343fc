using System.Windows.Controls;

namespace SyvoDor.Widget
{
    /// <summary>
    /// Interaction logic for BrailleView.xaml
    /// </summary>
    public partial class BrailleView : UserControl
    {
        public BrailleView()
        {
            InitializeComponent();
        }
    }
}
