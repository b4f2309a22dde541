/*
 * Keeps the open sale order's tag, attention-needed reason and attention-needed entries in step
 * with its Model, and adds a freight line, applies a contract lock and runs a save started from
 * outside the window. Each tag or reason change writes the Model fields first, raises change
 * notifications for the bound properties, then syncs the matching Selected property. That sync
 * sets a suppress flag around the assignment and clears it in a finally block. Attention entries
 * are kept in one list, where an entry is identified by its source, entity id and entity type.
 */
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Models.DocumentTags;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.SaleOrder.ContractLock.Models;
using OMS.Quoting.Models.Enums;
using OMS.Models.Shared.Filter;
using System.Collections.Generic;

namespace OMS.ViewModels.SaleOrder.Edit;

public partial class SaleOrderViewModel
{
    /// <summary>
    /// After a GetPrice or GetPriceAndCost choice in the price and cost check, the order is
    /// refreshed and its vendor quotes are opened; other choices close the window.
    /// </summary>
    private bool refreshSoAndOpenQuotes =>
        SaveModel?.CheckPriceCostType is CheckPriceCostType.GetPrice or CheckPriceCostType.GetPriceAndCost;

    /// <summary>
    /// Returns true even when the save fails. Only a successful save goes on to either refresh the
    /// order and open its vendor quotes, or close the window.
    /// </summary>
    public async Task<bool> _askAndQuickSaveWindowFromOutside()
    {
        var isSaved = await _saleOrderSaveManager.SaveAndCloseAsync();

        if (isSaved)
        {
            if (refreshSoAndOpenQuotes)
            {
                await RefreshAsync();
                // Model.TenderOrderId must have a value here, or Value throws. Each returned quote
                // opens in its own transaction window.
                var quotes = await _quotingService.LoadVendorQuotesByTenderOrder(Model.TenderOrderId!.Value);

                foreach (var quote in quotes)
                {
                    _transactionNavigationHelper.OpenTransaction(BusinessObjectType.VendorQuote, quote.Id);
                }
            }
            else
            {
                OnWindowClosing();
            }
        }

        return true;
    }

    /// <summary>
    /// Notifies HasTag as well, since it follows from the Model fields. A null tagId still clears
    /// the Model fields but leaves SelectedTag as it was.
    /// </summary>
    public void ApplyTagChange(long? tagId, string? tagName, string? tagColor)
    {
        Model.TagId = tagId;
        Model.TagName = tagName;
        Model.TagColor = tagColor;

        RaisePropertyChanged(() => TagId);
        RaisePropertyChanged(() => TagName);
        RaisePropertyChanged(() => TagColor);
        RaisePropertyChanged(() => HasTag);

        if (tagId is not null)
        {
            var tagDto = new DocumentTagDto
            {
                Id = tagId,
                Name = tagName,
                Color = tagColor
            };

            // Only an id that differs from the current selection is reassigned. Applying tag 7
            // twice keeps the first SelectedTag object, and the flag is reset even if the setter
            // throws.
            if (tagDto.Id != SelectedTag?.Id)
            {
                _suppressTagAssign = true;
                try { SelectedTag = tagDto; }
                finally { _suppressTagAssign = false; }
            }
        }
    }

    public void RemoveTag()
    {
        // Captured before the Model is cleared, so the selection can be compared against its
        // earlier state.
        var previous = SelectedTag;

        Model.TagId = null;
        Model.TagName = null;
        Model.TagColor = null;

        RaisePropertyChanged(() => TagId);
        RaisePropertyChanged(() => TagName);
        RaisePropertyChanged(() => TagColor);
        RaisePropertyChanged(() => HasTag);

        // The Model tag fields are cleared above whether or not a tag was selected; the selection
        // is cleared without opening the confirm dialog.
        if (previous is not null)
        {
            _suppressTagAssign = true;
            try { SelectedTag = null; } finally { _suppressTagAssign = false; }
        }
    }

    /// <summary>
    /// Sends the same message type as MarkAttentionNeededEntry, with the whole Model as payload.
    /// </summary>
    public void MarkFollowUp() => _tagAttentionController.NotifyModelChanged(EventMessageTypes.AttentionNeededReasonAssigned, Model);

    /// <summary>
    /// Also notifies AttentionEntriesCount. With reasonId 5 while reason 5 is already selected, the
    /// Model fields are updated but no new selection object is built.
    /// </summary>
    public void ApplyAttentionNeededReasonChange(long? reasonId, string? reasonName, string? reasonDescription)
    {
        Model.AttentionNeededReasonId = reasonId;
        Model.AttentionNeededReasonName = reasonName;
        Model.AttentionNeededReasonDescription = reasonDescription;

        RaisePropertyChanged(() => AttentionNeededReasonId);
        RaisePropertyChanged(() => AttentionNeededReasonName);
        RaisePropertyChanged(() => AttentionNeededReasonDescription);
        RaisePropertyChanged(() => HasAttentionNeededReason);
        RaisePropertyChanged(() => AttentionEntriesCount);

        if (reasonId is not null && reasonId != SelectedAttentionNeededReason?.Id)
        {
            _suppressAttentionNeededReasonAssign = true;
            try
            {
                // Built as an Entry business object, whatever the reason's original type.
                SelectedAttentionNeededReason = new AttentionNeededReasonListItemDto
                {
                    Id = reasonId,
                    Name = reasonName,
                    Description = reasonDescription,
                    BusinessObjectType = BusinessObjectType.Entry
                };
            }
            finally { _suppressAttentionNeededReasonAssign = false; }
        }
    }

    public void MarkAttentionNeededEntry()
    {
        _tagAttentionController.NotifyModelChanged(EventMessageTypes.AttentionNeededReasonAssigned, Model);
    }

    /// <summary>
    /// Unlike RemoveTag, this also notifies the controller, but only when a reason was selected
    /// beforehand.
    /// </summary>
    public void RemoveAttentionNeededReason()
    {
        var previous = SelectedAttentionNeededReason;

        Model.AttentionNeededReasonId = null;
        Model.AttentionNeededReasonName = null;
        Model.AttentionNeededReasonDescription = null;

        RaisePropertyChanged(() => AttentionNeededReasonId);
        RaisePropertyChanged(() => AttentionNeededReasonName);
        RaisePropertyChanged(() => AttentionNeededReasonDescription);
        RaisePropertyChanged(() => HasAttentionNeededReason);
        RaisePropertyChanged(() => AttentionEntriesCount);

        if (previous is not null)
        {
            _suppressAttentionNeededReasonAssign = true;
            try
            {
                SelectedAttentionNeededReason = null;
                // Called while the flag is still set, so the notification goes out before the
                // suppression ends.
                _tagAttentionController.NotifyModelChanged(
                    EventMessageTypes.AttentionNeededReasonAssigned,
                    Model);
            }
            finally { _suppressAttentionNeededReasonAssign = false; }
        }
    }

    /// <summary>
    /// Returns the matched entry after updating it, or null when the incoming entry was added as
    /// new, so callers can tell the two cases apart.
    /// </summary>
    public AttentionNeededEntryModel? UpsertAttentionNeededEntry(AttentionNeededEntryModel entry, UpsertSource upsertSource)
    {
        // A null or empty list is replaced with a fresh list before matching and adding.
        if (AttentionNeededEntries.IsNullOrEmpty())
        {
            AttentionNeededEntries = [];
        }

        // A match is updated in place; otherwise the incoming entry is added below.
        var existingAttentionNeededEntry = Find(entry, upsertSource);
        if (existingAttentionNeededEntry is not null)
        {
            Update(existingAttentionNeededEntry, entry, upsertSource);
        }

        // Set on the incoming entry in both cases, but that object is only stored when no match
        // was found.
        entry.UpsertSource = upsertSource;

        // Takes the description of the order line whose Model id equals the entry's EntityId. It
        // is null when no line matches.
        entry.MaterialIssueAttentionNeededItemNotes = OrderItems.FirstOrDefault(x => x.Model?.Id == entry.EntityId)?.Description;

        if (existingAttentionNeededEntry is null)
        {
            AttentionNeededEntries.Add(entry);
        }

        return existingAttentionNeededEntry;
    }

    /// <summary>
    /// Asks for at most one freight item. If the search returns nothing, the order is left
    /// unchanged.
    /// </summary>
    public async Task ApplyFreight()
    {
        var freightItems = await _itemService.Search(new SellingItemFilter
        {
            SearchFreightItem = true,
            UomType = UnitOfMeasureBusinessObjectType.Item,
            Skip = 0,
            Take = 1
        });

        var freightItemModel = freightItems.FirstOrDefault();
        if (freightItemModel is not null)
        {
            // Reuses the first empty line before creating a new one, so repeated calls fill a
            // blank row first.
            var orderItemVM = OrderItems.FirstOrDefault(x => x.IsEmptyItem)
                              ?? AddNewEmptyOrderItemInternal(true);
            await orderItemVM.SetItemAsync(freightItemModel);
        }
    }

    // Prompts the user for an optional comment and applies the current lock to this SO.
    public async Task ApplyContractLockInternal()
    {
        // The order Total is passed to the dialog through ViewParams under the InputParameter key.
        ViewParams["InputParameter"] = Total;
        var outputParam = _navigationExplorer.ShowContractLockApplyDialog();
        var result = outputParam?.GetOutputResult<ContractLockApplyResult>();

        // No output result means nothing is saved and no lock is requested.
        if (result is null)
        {
            return;
        }

        // The request needs Model.Id, so the order must be saved first; if that fails, the lock is
        // not applied.
        if (!await EnsureSavedForContractLock())
        {
            return;
        }

        // The service returns a row that is then applied back onto this view model.
        var row = await _contractLockService.ApplyContractLock(new Models.Shared.SaleOrder.ContractLock.ApplyContractLockRequest
        {
            SaleOrderId = Model.Id!.Value,
            Reason = result.Reason,
            InheritOnInvoices = result.InheritOnInvoices,
            Grants = StampSaleOrderId(result.Grants)
        });

        await ApplyContractLockResult(row);
    }

    /// <summary>
    /// Attention-needed entries raised on this order and its lines while it is open.
    /// </summary>
    public List<AttentionNeededEntryModel> AttentionNeededEntries { get; set; }

    // An entry matches when it was raised from the same source for the same entity.
    private AttentionNeededEntryModel? Find(AttentionNeededEntryModel entry, UpsertSource upsertSource)
    {
    // Returns null when the list is null or no entry matches all three keys. For example, the same
    // line raised from two sources gives two separate entries.
    return AttentionNeededEntries?.FirstOrDefault(x => x.UpsertSource == upsertSource
                                                        && x.EntityId == entry.EntityId
                                                        && x.EntityType == entry.EntityType);
    }

    /// <summary>
    /// EntityId and EntityType are left unchanged because they form the match key. Only the reason
    /// text, description, date, user name and source are copied.
    /// </summary>
    private static void Update(AttentionNeededEntryModel existing, AttentionNeededEntryModel entry, UpsertSource upsertSource)
    {
    existing.ReasonText = entry.ReasonText;
    existing.Description = entry.Description;
    existing.Date = entry.Date;
    existing.UserName = entry.UserName;
    existing.UpsertSource = upsertSource;
    }
}
