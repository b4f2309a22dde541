/*
 * Partial view class whose constructor only calls InitializeComponent, which builds the element
 * tree declared in the matching XAML file.
 */
using OMS.View.Core.Managers;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Item.ScanLogHistory;

namespace OMS.UserControls.Items.ScanLogHistory
{
    /// <summary>
    /// Interaction logic for ScanLogsWindow.xaml
    /// </summary>
    public partial class ScanLogsWindow
    {
        public ScanLogsWindow()
        {
            InitializeComponent();
        }
    }
}
