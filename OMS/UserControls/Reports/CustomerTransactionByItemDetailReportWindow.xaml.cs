/*
 * Code-behind for a BaseChildControl view that only loads its XAML-declared content and adds no
 * handlers or state.
 */
using OMS.View.Core.UserControls.Base;
using System.Windows.Controls;

namespace OMS.UserControls.Reports
{
    /// <summary>
    /// Interaction logic for CustomerTransactionByItemDetailReportWindow.xaml
    /// </summary>
    public partial class CustomerTransactionByItemDetailReportWindow : BaseChildControl
    {
        public CustomerTransactionByItemDetailReportWindow()
        {
            // Creates the elements declared in the XAML.
            InitializeComponent();
        }
    }
}
