/*
 * Code-behind for a WPF user control that only builds its XAML-defined layout through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Items.DetailedPanelContentControls
{
    public partial class ApplyDimensionsContentControl : UserControl
    {
        public ApplyDimensionsContentControl()
        {
            InitializeComponent();
        }
    }
}
