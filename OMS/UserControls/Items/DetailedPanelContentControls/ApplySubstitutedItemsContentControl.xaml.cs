/*
 * Code-behind for a WPF user control that only loads its XAML markup and adds no logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Items.DetailedPanelContentControls
{
    public partial class ApplySubstitutedItemsContentControl : UserControl
    {
        public ApplySubstitutedItemsContentControl()
        {
            InitializeComponent();
        }
    }
}
