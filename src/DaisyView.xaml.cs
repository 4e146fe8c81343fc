using System.Windows.Controls;

namespace SyvoDor.Widget
{
    /// <summary>
    /// Interaction logic for DaisyView.xaml
    /// </summary>
    public partial class DaisyView : UserControl
    {
        public DaisyView()
        {
            InitializeComponent();
        }
    }
}
