using System.Windows.Controls;

namespace SyvoDor.Widget
{
    /// <summary>
    /// Interaction logic for AccessibilityView.xaml
    /// </summary>
    public partial class AccessibilityView : UserControl
    {
        public AccessibilityView()
        {
            InitializeComponent();
        }
    }
}
