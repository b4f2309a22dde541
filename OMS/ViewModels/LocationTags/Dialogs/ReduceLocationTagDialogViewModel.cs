/*
 * Backs a dialog where the user lowers quantities on location tag relations of a pick order and
 * submits the reductions. InitViewParamsInternal reads the input model from the view params, and
 * InitializeInternal builds one row view model per shown relation from it. Each row is given
 * OnRowReduceChanged, which refreshes the totals and re-evaluates the confirm command. Confirming
 * sends the positive reductions to the location tag service, shows an error and keeps the dialog
 * open on a request failure, and otherwise closes it with a success message.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Dictionaries.LocationTag;
using OMS.Remote.Services.Dictionaries;
using OMS.Shared.Common.Enums;
using OMS.Utils.Exceptions;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.LocationTags.Models;

namespace OMS.ViewModels.LocationTags.Dialogs
{
    public partial class ReduceLocationTagDialogViewModel : EditViewModel
    {
        private readonly LocationTagService _locationTagService;
        private readonly MessageDialog _messageDialog;
        /// <summary>
        /// Stays null when the view params carry no "InputModel", so the display properties fall
        /// back to an empty list.
        /// </summary>
        private ReduceLocationTagDialogInputModel _inputModel;
        /// <summary>
        /// True while a reduce request is in flight; CanConfirmPick checks it so the confirm
        /// command stays disabled until the request finishes.
        /// </summary>
        private bool _isConfirming;

        public ObservableCollection<ReduceLocationTagRowViewModel> Rows { get; } = new();

        public ReduceLocationTagDialogViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, LocationTagService locationTagService, MessageDialog messageDialog) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _locationTagService = locationTagService;
            _messageDialog = messageDialog;
        }

        public DelegateCommand ConfirmPickCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => ConfirmPickCommand, ConfirmPick, CanConfirmPick);

        public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);

        public bool IsSingleZone => _inputModel?.SelectedRelationId != null;

        /// <summary>
        /// Returns a name only when exactly one row is shown, for example when a single relation
        /// was selected; otherwise it is null.
        /// </summary>
        public string SelectedTagName => Rows.Count == 1 ? Rows[0].LocationTagName : null;

        /// <summary>
        /// Sums every input row, not just the shown ones. With input quantities 5 and 3 and one
        /// relation selected, this is still 8, and a reduction of 2 leaves OrderTotalAfter at 6.
        /// </summary>
        public decimal CurrentOrderTotal => (_inputModel?.Rows ?? new List<LocationTagRelationDto>()).Sum(x => x.Qty);

        public decimal TotalReduce => Rows.Sum(x => x.Reduce);

        public decimal OrderTotalAfter => CurrentOrderTotal - TotalReduce;

        protected override void InitViewParamsInternal()
        {
            if (ViewParams.HasValue<ReduceLocationTagDialogInputModel>("InputModel"))
            {
                _inputModel = ViewParams.Get<ReduceLocationTagDialogInputModel>("InputModel");
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();

            // Clearing first keeps a repeated initialization from adding duplicate rows.
            Rows.Clear();
            foreach (var row in (_inputModel?.Rows ?? new List<LocationTagRelationDto>()).Where(IsRowShown).OrderBy(row => row.LocationTagName))
            {
                Rows.Add(new ReduceLocationTagRowViewModel(row, OnRowReduceChanged));
            }

            RaisePropertyChanged(() => IsSingleZone);
            RaisePropertyChanged(() => SelectedTagName);
            RaisePropertyChanged(() => CurrentOrderTotal);
            // Publishes the starting totals and the initial enabled state of the confirm command.
            OnRowReduceChanged();

            return true;
        }

        /// <summary>
        /// With a selected relation only that row is shown; otherwise every input row is.
        /// </summary>
        private bool IsRowShown(LocationTagRelationDto row)
        {
            return _inputModel?.SelectedRelationId == null || row.Id == _inputModel.SelectedRelationId;
        }

        private void OnRowReduceChanged()
        {
            RaisePropertyChanged(() => TotalReduce);
            RaisePropertyChanged(() => OrderTotalAfter);
            ConfirmPickCommand.RaiseCanExecuteChanged();
        }

        private bool CanConfirmPick(BaseDialogContent dialogContent)
        {
            // Enabled only when at least one row has a positive reduction and no row reduces more
            // than its current quantity, so all-zero input leaves it disabled.
            return !_isConfirming && Rows.Any(x => x.Reduce > 0) && Rows.All(x => !x.IsOverReduced);
        }

        private void ConfirmPick(BaseDialogContent dialogContent)
        {
            // Setting the flag and refreshing the command before the request starts blocks a
            // second click from sending the same reductions again.
            _isConfirming = true;
            ConfirmPickCommand.RaiseCanExecuteChanged();

            ConfirmPickAsync(dialogContent).Forget();
        }

        private async Task ConfirmPickAsync(BaseDialogContent dialogContent)
        {
            var command = new ReduceLocationTagQtyContract
            {
                PickOrderId = _inputModel.PickOrderId,
                Rows = Rows
                    .Where(row => row.Reduce > 0)
                    .Select(row => new ReduceLocationTagQtyRowContract
                    {
                        RelationId = row.RelationId,
                        Qty = row.Reduce,
                    })
                    .ToList(),
            };

            try
            {
                await _locationTagService.ReduceLocationTagQty(command);
            }
            catch (RequestException e)
            {
                // Returning here skips closing the dialog, so the user can adjust the rows and
                // retry.
                _messageDialog.Show(e.Message, Resources.Dictionary.t_Error, MessageType.Error);
                return;
            }
            finally
            {
                // The flag is reset whether the request failed or succeeded.
                _isConfirming = false;
                ConfirmPickCommand.RaiseCanExecuteChanged();
            }

            // The dialog closes with a null result before the success message is shown.
            dialogContent.DialogContainer.SetResult(null);
            _messageDialog.Show(Resources.Dictionary.l_success, MessageType.Info);
        }

        private void CancelDialog(BaseDialogContent dialogContent)
        {
            dialogContent?.DialogContainer?.SetResult(null);
        }
    }
}
