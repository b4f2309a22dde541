/*
 * Backs a dialog that passes its result back through the dialog's container: null on cancel, or
 * the current PrefillType on save. An optional IsInventoryCount flag is read from the view params
 * when present and otherwise stays false.
 */
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Resources;
using OMS.Shared.Common.Enums.Item;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Linq.Expressions;

namespace OMS.ViewModels.Item.InventoryCountRequest.Dialogs
{
    public class CreateInventoryAdjustmentDialogViewModel : EditViewModel
    {
        private bool _isInventoryCount;
        private InventoryCountPrefillType _prefillType;

        public CreateInventoryAdjustmentDialogViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        #region Properties

        public bool IsInventoryCount => _isInventoryCount;

        public InventoryCountPrefillType PrefillType => _prefillType;

        #endregion

        #region Commands

        public DelegateCommand CancelDialogCommand =>
            GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);

        public DelegateCommand SaveDialogCommand =>
            GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand, SaveDialog);

        #endregion

        #region Protected
        protected override void InitViewParamsInternal()
        {
            // The HasValue check keeps a missing key from being read, so the flag keeps its
            // default false.
            if (ViewParams.HasValue<bool>("IsInventoryCount"))
            {
                _isInventoryCount = ViewParams.Get<bool>("IsInventoryCount");
            }
        }
        #endregion

        #region Private

        private void CancelDialog(BaseDialogContent dialog)
        {
            // The null-conditional makes the command do nothing when it is invoked without a
            // dialog; null is the cancel result, distinct from any boxed PrefillType.
            dialog?.DialogContainer.SetResult(null);
        }

        private void SaveDialog(BaseDialogContent dialog)
        {
            // Returns the enum value as the dialog result; PrefillType has no setter, so it
            // changes only through its backing field.
            dialog?.DialogContainer.SetResult(PrefillType);
        }
        #endregion
    }
}
