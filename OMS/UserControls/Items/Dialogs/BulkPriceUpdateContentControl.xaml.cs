/*
 * Code-behind for a WPF user control that only builds its XAML-defined content and holds no state.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Items.Dialogs
{
    public partial class BulkPriceUpdateContentControl : UserControl
    {
        public BulkPriceUpdateContentControl()
        {
            InitializeComponent();
        }
    }
}
