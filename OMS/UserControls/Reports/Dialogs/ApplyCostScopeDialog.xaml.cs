/*
 * Dialog that lists the source lines and returns the user's chosen cost scope. Each button
 * completes the dialog with one enum value.
 */
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Reports.InventoryCostManagementReport.Enums;
using OMS.ViewModels.Reports.InventoryCostManagementReport.Models;

namespace OMS.UserControls.Reports.Dialogs
{
    public partial class ApplyCostScopeDialog : BaseDialogContent<ApplyCostScopeDialogModel>
    {
        public ApplyCostScopeDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null parameter leaves the list without items instead of throwing.
        /// </summary>
        public override Task InitializeAsync(ApplyCostScopeDialogModel param)
        {
            SourceLines.ItemsSource = param?.SourceLines;
            
            return base.InitializeAsync(param);
        }

        /// <summary>
        /// Cancel returns ApplyCostScope.None, so callers can tell a dismissed dialog apart from
        /// the two apply choices.
        /// </summary>
        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogContainer.SetResult(ApplyCostScope.None);
        }

        private void SalesCostOnlyButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogContainer.SetResult(ApplyCostScope.SalesCostOnly);
        }

        private void AllDocumentsButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogContainer.SetResult(ApplyCostScope.AllDocuments);
        }
    }
}
