/*
 * Keeps a bill editor's item costs, bill number check, window closing, actions manager follow-up,
 * and tag and attention-needed reason in step with the bill model. CloseOrder and
 * ActionsManagerResult decide whether the editor is closed, and ActionsManagerResult reads its
 * input from ViewParams under the "ActionsManagerResult" key. The tag and reason setters write the
 * values to Model, raise change notifications, and then set the matching selected item while a
 * suppress flag is raised around that assignment. The restore methods use the same flags to put
 * back an earlier selection.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Bill;
using OMS.Models.Shared;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Item.Item;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.Bill;
using OMS.Shared.Common.Models;
using OMS.UserControls.Dialogs;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Payments.Interfaces;

namespace OMS.ViewModels.Bill.Edit
{
    public partial class BillViewModel : BaseOrderWithCustomDataViewModel<BillModel, BillItemModel, BillItemViewModel>,
        ISyncEntityViewModel, IIdModel, IHandleEscOrder, IAskAndQuickSaveViewModel<BillModel>, IPaymentBasedViewModel
    {
        /// <summary>
        /// Fills Update Cost for item list
        /// </summary>
        /// <param name="listCost">Costs obtained via LINQ service</param>
        protected void UpdateCosts(ItemCostDto listCost)
        {
            // Only rows that are both selected and whose chosen item id equals the DTO id get the
            // cost; for example, of two rows for item 5 where one is unselected, only the selected
            // row is updated.
            foreach (var x in OrderItems
                .Where(x =>
                    x.SelectedItem?.Id == listCost.Id
                    && x.Selected))
            {
                x.ItemCost = listCost.ItemCost;
            }
        }

        protected async Task CheckBillNumber(string value)
        {
            // The current bill id is passed with the number. On a duplicate, the number and the
            // Bill type are put into ViewParams before the dialog is shown, and the value itself
            // is left as entered.
            if (!await _billService.IsBillNumberUnique(value, Model.Id))
            {
                ViewParams["Number"] = value;
                ViewParams["OrderType"] = BusinessObjectType.Bill;
                var dialogControl = new DialogControl<object>(typeof(OrderNumberIsNotUniqueDialog));

                await dialogControl.ShowDialog();
            }
        }
        
        /// <summary>
        /// Returns true when the window was closed and false when it stays open.
        /// </summary>
        public async Task<bool> CloseOrder(IBaseChildControl window, bool handleEscape = true)
        {
            // Unknown and Return bills close at once as cancelled, with no check for unsaved
            // changes.
            if (Model.Type == BillType.Unknown || Model.Type == BillType.Return)
            {
                NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = true });

                return true;
            }

            // A bill with no vendor and only empty item rows closes without asking.
            if (OrderItems.All(x => x.IsEmptyItem) && SelectedVendor == null)
            {
                NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = true });

                return true;
            }

            // When EscapeHandle consumes the key, the window stays open.
            if (handleEscape && EscapeHandle())
            {
                return false;
            }

            // In every remaining case, closing depends on the changed-data check and quick save
            // run with the Closing source.
            if (await CheckChangedAndQuickSave(null, CheckChangedSource.Closing))
            {
                NavigationManager.CloseWindow(window, new CloseParameter() { IsCancel = true });

                return true;
            }

            return false;
        }

        protected async Task ActionsManagerResult()
        {
            var actionManagerData = ViewParams.Get<ActionModel>("ActionsManagerResult");

            // With no stored action, the only step is clearing the wait state.
            if (actionManagerData == null)
            {
                Wait(false);
                return;
            }

            Wait(true);

            var externalDisplayResult = false;

            // When an output action is requested or SkipClose is set, this flag is passed as
            // skipClose to the save and later keeps the owner window open.
            if (actionManagerData.OutputAction != ActionsManagerNextActionOutput.None ||
                actionManagerData.SkipClose)
            {
                externalDisplayResult = true;
            }

            bool saveResult;

            if (actionManagerData.NextAction == ActionsManagerNextAction.Recalculate)
            {
                // Print and email are not passed to the save here (output is None), because they
                // are handled after the save below. The two save branches differ only in the
                // second argument.
                saveResult = await SaveInternal(null, false, true, actionManagerData.Reason, deleteLinkedFreightItems:
                    actionManagerData.DeleteLinkedFreightItems, outputAction:
                                                ActionsManagerNextActionOutput.None, skipClose:externalDisplayResult);
            }
            else if (actionManagerData.NextAction == ActionsManagerNextAction.PrintAndRecalculate)
            {
                saveResult = await SaveInternal(null, true, true, actionManagerData.Reason, deleteLinkedFreightItems: 
                    actionManagerData.DeleteLinkedFreightItems, outputAction:
                                                ActionsManagerNextActionOutput.None, skipClose:externalDisplayResult);
            }
            else
            {
                // Other next actions, such as Refresh, skip saving and count as a successful save.
                saveResult = true;
            }

            // After a failed save, nothing is printed, emailed, announced or closed.
            if (saveResult == false)
            {
                Wait(false);
                return;
            }

            // The two output checks test one value, so at most one of print and email runs.
            if (actionManagerData.OutputAction == ActionsManagerNextActionOutput.Print)
            {
                await PrintReport(null);
            }
            
            if (actionManagerData.OutputAction == ActionsManagerNextActionOutput.Email)
            {
                await EmailReport(null);
            }

            // The success message is sent even when no save took place.
            Messenger.Send(EventMessageTypes.BillViewModel_SaveInternalSucceed, Model);

            Wait(false);

            if (actionManagerData.NextAction == ActionsManagerNextAction.Refresh)
            {
                // The refresh is started without being awaited.
                RefreshDataInternal().Forget();
            }
            else if(externalDisplayResult == false)
            {
                // The owner closes only when there is no output action, SkipClose is false, and
                // the next action is not Refresh.
                _navigationExplorer.CloseOwnerByViewModel(this);
            }
        }

        private void NotifyTagChanged()
        {
            _tagAttentionController.NotifyModelChanged(EventMessageTypes.Bill_TagChanged, Model);
        }

        private void NotifyAttentionNeededReasonChanged()
        {
            // A reason change is reported with the same Bill_TagChanged message that tag changes
            // use.
            _tagAttentionController.NotifyModelChanged(EventMessageTypes.Bill_TagChanged, Model);
        }

        private Task RestoreSelectedTag(DocumentTagDto previous)
        {
            // The finally block clears the flag even if the setter throws. The method returns a
            // completed task so callers can treat it as awaitable.
            _suppressTagAssign = true;
            try
            {
                SelectedTag = previous;
            }
            finally
            {
                _suppressTagAssign = false;
            }

            return Task.CompletedTask;
        }

        private void SetInternalTag(long? tagId, string tagName, string tagColor)
        {
            // Model fields are written before the notifications, so listeners read the new values,
            // HasTag included.
            Model.TagId = tagId;
            Model.TagName = tagName;
            Model.TagColor = tagColor;

            RaisePropertyChanged(() => TagId);
            RaisePropertyChanged(() => TagName);
            RaisePropertyChanged(() => TagColor);
            RaisePropertyChanged(() => HasTag);

            // A null tag id leaves SelectedTag as it is.
            if (tagId.HasValue)
            {
                var expected = new DocumentTagDto
                {
                    Id = tagId,
                    Name = tagName,
                    Color = tagColor
                };

                // Only ids are compared. If tag 7 is already selected under another name or color,
                // it is not replaced.
                if (expected.Id != _selectedTag?.Id)
                {
                    _suppressTagAssign = true;
                    try
                    {
                        SelectedTag = expected;
                    }
                    finally
                    {
                        _suppressTagAssign = false;
                    }
                }
            }
        }

        private Task RestoreSelectedAttentionNeededReason(AttentionNeededReasonListItemDto previous)
        {
            // Same pattern as restoring the tag: the flag is raised only for this assignment and
            // cleared in finally.
            _suppressAttentionNeededReasonAssign = true;
            try
            {
                SelectedAttentionNeededReason = previous;
            }
            finally
            {
                _suppressAttentionNeededReasonAssign = false;
            }

            return Task.CompletedTask;
        }

        private void SetInternalAttentionNeededReason(long? reasonId, string reasonName, string reasonDescription)
        {
            Model.AttentionNeededReasonId = reasonId;
            Model.AttentionNeededReasonName = reasonName;
            Model.AttentionNeededReasonDescription = reasonDescription;

            RaisePropertyChanged(() => AttentionNeededReasonId);
            RaisePropertyChanged(() => AttentionNeededReasonName);
            RaisePropertyChanged(() => AttentionNeededReasonDescription);
            RaisePropertyChanged(() => HasAttentionNeededReason);
            // AttentionEntriesCount is also raised, because it depends on the reason.
            RaisePropertyChanged(() => AttentionEntriesCount);

            // A null id leaves the selection alone. When a new reason is selected, it is built
            // from the given values and marked with the Bill business object type.
            if (reasonId.HasValue && reasonId != _selectedAttentionNeededReason?.Id)
            {
                _suppressAttentionNeededReasonAssign = true;
                try
                {
                    SelectedAttentionNeededReason = new AttentionNeededReasonListItemDto
                    {
                        Id = reasonId,
                        Name = reasonName,
                        Description = reasonDescription,
                        BusinessObjectType = BusinessObjectType.Bill
                    };
                }
                finally
                {
                    _suppressAttentionNeededReasonAssign = false;
                }
            }
        }
    }
}
