using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Bill;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace OMS.ViewModels.Bill.Dialogs
{
    public class SplitBillDialogViewModel : EditViewModel
    {
        private string _sourceBillNumber;
        private decimal _paidAmount;
        private ObservableRangeCollection<SplitBillRowViewModel> _rows;
        private SplitBillDialogInputModel _inputModel;

        public SplitBillDialogViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        /// <summary>
        /// The command's enablement comes from CanSaveDialog, so saving is offered only while every
        /// row passes its own check.
        /// </summary>
        public DelegateCommand SaveDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand, SaveDialog, CanSaveDialog);
        public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);
        public string SourceBillNumber => _sourceBillNumber;
        public decimal PaidAmount => _paidAmount;
        /// <summary>
        /// Only a positive paid amount counts as having payments.
        /// </summary>
        public bool HasPayments => PaidAmount > 0m;

        public ObservableRangeCollection<SplitBillRowViewModel> Rows => _rows;

        protected override void InitViewParamsInternal()
        {
            // The input model is read only when supplied; otherwise it stays null.
            if (ViewParams.HasValue<SplitBillDialogInputModel>("InputModel"))
            {
                _inputModel = ViewParams.Get<SplitBillDialogInputModel>("InputModel");
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            // The header and the rows come from the input model; without one the dialog stays
            // empty and cannot be saved.
            if (_inputModel != null)
            {
                _sourceBillNumber = _inputModel.SourceBillNumber;
                _paidAmount = _inputModel.PaidAmount;
                _rows = new ObservableRangeCollection<SplitBillRowViewModel>((_inputModel.Items ?? new List<SplitBillDialogItemInput>()).Select(x => new SplitBillRowViewModel
                {
                    BillItemId = x.BillItemId,
                    ItemName = x.ItemName,
                    MaxQty = x.MaxQty,
                    ItemCost = x.ItemCost
                }));
                // Save is enabled once every row holds a valid quantity, so each typed quantity re-asks it.
                foreach (var row in _rows) row.PropertyChanged += (_, _) => SaveDialogCommand.RaiseCanExecuteChanged();
            }

            return await base.InitializeInternal();
        }

        private void SaveDialog(BaseDialogContent dialogContent)
        {
            // The filter repeats the row rule: quantity above zero and no more than MaxQty. When
            // saving through the enabled command, only the rows left at 0 are dropped here.
            var result = new SplitBillDialogResult
            {
                Items = Rows
                    .Where(x => x.SplitQty > 0m && x.SplitQty <= x.MaxQty)
                    .Select(x => new SplitBillItemDto
                    {
                        BillItemId = x.BillItemId,
                        SplitQty = x.SplitQty
                    })
                    .ToList()
            };

            // If there is no dialog or container, nothing is returned and no error is raised.
            dialogContent?.DialogContainer?.SetResult(result);
        }

        private bool CanSaveDialog(BaseDialogContent dialogContent)
        {
            // A missing or empty row list blocks saving, so a split with no items can't be saved.
            if (Rows == null || Rows.Count <= 0) return false;
            // Rows left at 0 are not split; some row needs a quantity and every row with one must be valid.
            return Rows.Any(x => x.SplitQty != 0m) && Rows.Where(x => x.SplitQty != 0m).All(x => x.IsValid);
        }

        private void CancelDialog(BaseDialogContent dialogContent)
        {
            // A null result tells the caller the dialog was cancelled rather than saved.
            dialogContent?.DialogContainer?.SetResult(null);
        }
    }
}
