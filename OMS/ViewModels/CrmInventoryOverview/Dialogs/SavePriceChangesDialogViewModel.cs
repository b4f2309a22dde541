/*
 * Asks the user how to save a set of pending price changes: save to the sheet only, save and also
 * update regular price A, or cancel. InitViewParamsInternal loads the change rows and the target
 * name from the "InputModel" view parameter. Every title and description is computed from those
 * two values with singular and plural resource strings. Each choice closes the dialog through its
 * container, passing a SavePriceChangesChoice value, or null on cancel. ToggleReview flips whether
 * the change list is expanded and updates the button text to match.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;
using OMS.Resources;
using OMS.Utils.Helpers.Messenger;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs
{
    public class SavePriceChangesDialogViewModel : BaseViewModel
    {
        #region Private Fields

        private readonly ObservableCollection<PendingPriceChangeRowModel> _changes = new ObservableCollection<PendingPriceChangeRowModel>();

        private bool _isReviewExpanded;
        /// <summary>
        /// Starts at the default target resource so that the option titles format before any input
        /// arrives; a blank TargetName in the input also falls back to it.
        /// </summary>
        private string _targetName = OMS.Resources.Dictionary.l_CrmSavePriceDefaultTarget;

        #endregion

        #region Constructor

        public SavePriceChangesDialogViewModel(
            NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams) : base(navigationManager, messenger, viewParams)
        {
        }

        #endregion

        #region Commands

        public DelegateCommand SaveSheetOnlyCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => SaveSheetOnlyCommand, SaveSheetOnly);

        public DelegateCommand SaveAndUpdatePriceACommand => GetCommand<DelegateCommand, BaseDialogContent>(() => SaveAndUpdatePriceACommand, SaveAndUpdatePriceA);

        public DelegateCommand CancelCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelCommand, Cancel);

        public DelegateCommand ToggleReviewCommand => GetCommand(() => ToggleReviewCommand, ToggleReview);

        #endregion

        #region Properties

        public ObservableCollection<PendingPriceChangeRowModel> Changes => _changes;

        public int ChangeCount => _changes.Count;

        public string TargetName => _targetName;

        /// <summary>
        /// Only exactly one change uses the singular header. Zero or several changes use the plural
        /// format with the count, so 3 changes give the plural header filled with 3.
        /// </summary>
        public string Title
        {
            get
            {
                return ChangeCount == 1
                    ? OMS.Resources.Dictionary.l_CrmSavePriceHeaderOne
                    : string.Format(OMS.Resources.Dictionary.l_CrmSavePriceHeaderMany, ChangeCount);
            }
        }

        public string Subtitle
        {
            get
            {
                // The item count phrase is built first and then inserted into the explanation
                // text.
                var itemText = ChangeCount == 1
                    ? OMS.Resources.Dictionary.l_CrmSavePriceItemCountOne
                    : string.Format(OMS.Resources.Dictionary.l_CrmSavePriceItemCountMany, ChangeCount);

                return string.Format(OMS.Resources.Dictionary.l_CrmSavePriceExplanation, itemText);
            }
        }

        public string SheetOnlyTitle => string.Format(OMS.Resources.Dictionary.l_CrmSavePriceSheetOnlyTitle, _targetName);

        public string SheetOnlyDescription => string.Format(OMS.Resources.Dictionary.l_CrmSavePriceSheetOnlyDescription, _targetName);

        public string SheetAndPriceATitle => string.Format(OMS.Resources.Dictionary.l_CrmSavePriceAndPriceATitle, _targetName);

        public string SheetAndPriceADescription => OMS.Resources.Dictionary.l_CrmSavePriceAndPriceADescription;

        public string ReviewButtonText
        {
            get
            {
                // When the list is expanded, the button shows the hide label regardless of count.
                // Otherwise it picks singular or plural review text the same way Title does.
                return _isReviewExpanded
                    ? OMS.Resources.Dictionary.l_CrmSavePriceHideChanges
                    : ChangeCount == 1
                        ? OMS.Resources.Dictionary.l_CrmSavePriceReviewOne
                        : string.Format(OMS.Resources.Dictionary.l_CrmSavePriceReviewMany, ChangeCount);
            }
        }

        public bool IsReviewExpanded
        {
            get => _isReviewExpanded;
            private set { _isReviewExpanded = value; RaisePropertyChanged(() => IsReviewExpanded); }
        }

        #endregion

        #region Protected methods

        protected override void InitViewParamsInternal()
        {
            // State is reset first so that new input does not keep earlier rows or an expanded
            // review list. _isReviewExpanded is written to the field directly, bypassing the
            // property's notification.
            _changes.Clear();
            _isReviewExpanded = false;

            // Without an input, the list stays empty and _targetName keeps its current value.
            if (ViewParams.HasValue<SavePriceChangesInput>("InputModel"))
            {
                var input = ViewParams.Get<SavePriceChangesInput>("InputModel");
                _targetName = string.IsNullOrWhiteSpace(input.TargetName) ? OMS.Resources.Dictionary.l_CrmSavePriceDefaultTarget : input.TargetName;

                // A null Changes list is treated as empty, and null entries are skipped, so
                // Changes holds no null rows.
                foreach (var change in (input.Changes ?? new List<PendingPriceChangeRowModel>()).Where(x => x != null))
                {
                    _changes.Add(change);
                }
            }

            // Title, Subtitle, ChangeCount and the option texts have no setters, so this call is
            // the only notification they get after loading.
            RaisePropertiesChanged();
        }

        #endregion

        #region Private methods

        private void SaveSheetOnly(BaseDialogContent dialog)
        {
            // Each save command closes the dialog with its matching choice; nothing happens when
            // the dialog parameter is null.
            dialog?.DialogContainer.SetResult(SavePriceChangesChoice.SheetOnly);
        }

        private void SaveAndUpdatePriceA(BaseDialogContent dialog)
        {
            dialog?.DialogContainer.SetResult(SavePriceChangesChoice.SheetAndRegularPriceA);
        }

        private void Cancel(BaseDialogContent dialog)
        {
            // Null is the cancel result, distinct from both choice values.
            dialog?.DialogContainer.SetResult(null);
        }

        private void ToggleReview()
        {
            IsReviewExpanded = !IsReviewExpanded;
            // ReviewButtonText is computed rather than stored, so it needs its own notification
            // after the flag changes.
            RaisePropertyChanged(() => ReviewButtonText);
        }

        #endregion
    }
}
