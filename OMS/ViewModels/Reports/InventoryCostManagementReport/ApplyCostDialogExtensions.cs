using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using OMS.UserControls.Reports.Dialogs;
using OMS.Utils.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Reports.InventoryCostManagementReport.Enums;
using OMS.ViewModels.Reports.InventoryCostManagementReport.Models;

namespace OMS.ViewModels.Reports.InventoryCostManagementReport
{
    /// <summary>
    /// The questions the inventory cost report asks before it applies a cost.
    /// </summary>
    public static class ApplyCostDialogExtensions
    {
        /// <summary>
        /// Builds the question of where to apply the cost from its four texts (the selected
        /// records, the title, all matching inpoints and cancel).
        /// </summary>
        public static ApplyCostScopeOptionsDialog SelectOptionForApplyCost(this DialogHelper dialogHelper,
            Func<ApplyCostTexts, string> selectedRecords,
            Func<ApplyCostTexts, string> title,
            Func<ApplyCostTexts, string> allMatchingInpoints,
            Func<ApplyCostTexts, string> cancel)
        {
            var texts = new ApplyCostTexts();
            return new ApplyCostScopeOptionsDialog(dialogHelper, selectedRecords(texts), title(texts), allMatchingInpoints(texts), cancel(texts));
        }

        /// <summary>
        /// Shows the source lines with their new costs in the apply-cost dialog; the update button the
        /// user picks (sales cost only or all documents), None for Cancel or a closed dialog.
        /// </summary>
        public static async Task<ApplyCostScope> ConfirmTransferInpoints(this DialogHelper dialogHelper, ApplyCostScopeDialogModel model)
        {
            var navigationManager = DependencyLocatorBase.Resolve<NavigationManager>();
            return await navigationManager.ShowDialogControl<ApplyCostScopeDialogModel, ApplyCostScope, ApplyCostScopeDialog>(model, "Apply Cost");
        }
    }

    /// <summary>
    /// The apply-cost question's texts.
    /// </summary>
    public class ApplyCostTexts
    {
        public string SelectedRecords(int count) => $"Selected records ({count})";

        public string ApplyCost() => "Apply Cost";

        public string AllMatchingInponts(int count) => $"All matching inpoints ({count})";

        public string CANCEL() => "Cancel";
    }

    public static class ApplyCostTextsExtensions
    {
        /// <summary>
        /// The texts in the user's language; the program has them in English only.
        /// </summary>
        public static ApplyCostTexts Translate(this ApplyCostTexts texts) => texts;
    }

    /// <summary>
    /// Asks where to apply the cost: Yes for the selected records, No for all matching inpoints,
    /// Cancel for neither.
    /// </summary>
    public class ApplyCostScopeOptionsDialog
    {
        private readonly DialogHelper _dialogHelper;
        private readonly string _selectedRecords;
        private readonly string _title;
        private readonly string _allMatchingInpoints;
        private readonly string _cancel;

        public ApplyCostScopeOptionsDialog(DialogHelper dialogHelper, string selectedRecords, string title, string allMatchingInpoints, string cancel)
        {
            _dialogHelper = dialogHelper;
            _selectedRecords = selectedRecords;
            _title = title;
            _allMatchingInpoints = allMatchingInpoints;
            _cancel = cancel;
        }

        /// <summary>
        /// Selected for Yes, AllDocuments for No, and NonMatchingInponts (no change) for Cancel or a
        /// closed window.
        /// </summary>
        public async Task<ApplyCostScope> ShowDialog()
        {
            var message = $"Yes: {_selectedRecords}{Environment.NewLine}No: {_allMatchingInpoints}{Environment.NewLine}Cancel: {_cancel}";
            var answer = await _dialogHelper.ShowQuestion(message, _title, MessageBoxButton.YesNoCancel);

            return answer switch
            {
                MessageBoxResult.Yes => ApplyCostScope.Selected,
                MessageBoxResult.No => ApplyCostScope.AllDocuments,
                _ => ApplyCostScope.NonMatchingInponts
            };
        }
    }
}
