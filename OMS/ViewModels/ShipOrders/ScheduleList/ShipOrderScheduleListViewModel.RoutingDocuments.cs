using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.ViewModels;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Schedule.Common.Filters;
using OMS.Models.Schedule.Shipping;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Settings;
using OMS.Resources;
using OMS.Schedule.Shipping.Services;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ShipOrders;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.ShipOrders.ScheduleList.Models;

namespace OMS.ViewModels.ShipOrders.ScheduleList;
using Dictionary = OMS.Resources.Dictionary;

public partial class ShipOrderScheduleListViewModel :
    SelectableListViewModel<ShipOrderScheduleListItemModel, ShippingScheduleFilter, ShipOrderScheduleListItemViewModel>,
    IListViewModelWithStatuses
{
    private SelectableViewModel<DocumentTagCounterDto> NoRoutingTagRow()
    {
        // A placeholder row with Id 0 and stage value 0. IsNotNeedRefresh marks it so that
        // toggling it is kept apart from the server-backed rows.
        return
            new SelectableViewModel<DocumentTagCounterDto>
            {
                Value =
                    new DocumentTagCounterDto
                    {
                        Id = 0,
                        Name = Dictionary.l_noRoutingTag,
                        Kind = TagKind.RoutePickup,
                        RoutePickupStageValue = 0,
                    },
                IsNotNeedRefresh = true,
            };
    }

    // Updates the Counter of the known rows from the server payload.
    // If the parameter is null, the rows keep their current values.
    private void RefreshRoutingTagCounters(IList<DocumentTagCounterDto> counters)
    {
        if (RoutingTags == null || counters == null)
        {
            return;
        }

        foreach (var routingTag in RoutingTags)
        {
            // Matched by stage value rather than Id. The no-routing-tag row uses stage 0, so it
            // picks up the payload's stage-0 counter if there is one.
            var counter =
                counters
                    .FirstOrDefault(
                        c =>
                            c.Kind == TagKind.RoutePickup &&
                            c.RoutePickupStageValue == routingTag.Value.RoutePickupStageValue);
            // A row that the payload does not mention drops to 0 instead of keeping a stale count.
            routingTag.Counter = counter?.Count ?? 0;

            // A non-blank name from the payload replaces the row's default.
            if (!string.IsNullOrWhiteSpace(counter?.Name))
            {
                routingTag.Value.Name = counter.Name;
                // Name is changed on the nested value, so the row gets no notification unless
                // Value is raised explicitly.
                routingTag.RaisePropertyChanged(() => routingTag.Value);
            }
        }
    }

    // Re-applies the company-setting availability and clamps the checkbox state when a
    // mode goes away.
    // Returns true when this call actually changed either underlying value.
    private bool UpdateRoutingDocumentAvailability(CompanySettingsDto settings)
    {
        CanIncludePickups =
            settings.EnableCustomerCreditRoutePickupWorkflow ||
            settings.EnablePurchaseOrderRoutePickupWorkflow;
        CanIncludeDropOffs = settings.EnableVendorCreditRoutePickupWorkflow;

        // Both modes are applied before the combined check below, so a stage selection is cleared
        // only when neither mode is left.
        var pickupsChanged =
            ApplyRoutingInclusion(
                ref _includePickups,
                ref _includePickupsUserChoice,
                CanIncludePickups);
        // Raised even when the value did not change, because the field was written through ref and
        // its setter was skipped.
        RaisePropertyChanged(() => IncludePickups);

        var dropOffsChanged =
            ApplyRoutingInclusion(
                ref _includeDropOffs,
                ref _includeDropOffsUserChoice,
                CanIncludeDropOffs);
        RaisePropertyChanged(() => IncludeDropOffs);

        if (!IncludePickups && !IncludeDropOffs)
        {
            ClearRoutingDocumentStageSelection();
        }

        RaisePropertyChanged(() => CanIncludeRoutingDocuments);

        return pickupsChanged || dropOffsChanged;
    }

    /// <summary>
    /// Keeps the shown value in step with the company capability. Before the user has chosen, the
    /// value follows the capability. After a choice, it is left alone unless the capability is
    /// gone.
    /// </summary>
    private bool ApplyRoutingInclusion(ref bool include, ref bool userChoice, bool capable)
    {
        var incomingValue = include;

        if (userChoice == false)
        {
            include = capable;
        }
        else if (capable == false)
        {
            // Clamp and forget: the user's choice no longer applies once the capability
            // goes away. Re-enabling it later will then auto-merge again until the user
            // picks again.
            include = false;
            userChoice = false;
        }

        // Compares with the value on entry, so the caller learns whether this call actually moved
        // the checkbox.
        return include != incomingValue;
    }

    // With both modes off the stage selection is cleared; the data is always refreshed.
    private void OnRoutingInclusionChanged()
    {
        if (!IncludePickups && !IncludeDropOffs)
        {
            ClearRoutingDocumentStageSelection();
        }

        RefreshData().Forget();
    }

    private void ClearRoutingTagSelection()
    {
        SetRoutingTagSelection(r => true);
    }

    // Only the pickup/drop-off stage rows are cleared.
    private void ClearRoutingDocumentStageSelection()
    {
        SetRoutingTagSelection(r => r.Value.Kind == TagKind.RoutePickup);
    }

    private void SetRoutingTagSelection(Func<SelectableViewModel<DocumentTagCounterDto>, bool> shouldClear)
    {
        if (RoutingTags == null)
        {
            return;
        }

        foreach (var routingTag in RoutingTags.Where(shouldClear))
        {
            // Must not pass through the row's selection setter, which would notify the
            // list and kick off a data refresh.
            routingTag.SetSelectionInternal(false);
        }
    }

    private void ApplyRoutingDocumentParams()
    {
        // Pickup and drop-off documents are requested only when the selected bucket can hold
        // routing rows. The Can* flags are checked as well, in case a remembered Include value
        // outlives the capability.
        var includeRoutingRows =
            _shippingScheduleRoutingBucketRule.CanContainRoutingRows(SelectedBucket);
        Filter.IncludePickupDocuments = includeRoutingRows && IncludePickups && CanIncludePickups;
        Filter.IncludeDropOffDocuments = includeRoutingRows && IncludeDropOffs && CanIncludeDropOffs;
        // Assumes every selected stage row has a RoutePickupStage. A row without one would throw
        // here.
        Filter.RoutePickupStages =
            RoutingTags?
                .Where(r => r.Selected && r.Value.Kind == TagKind.RoutePickup)
                .Select(r => r.Value.RoutePickupStage!.Value)
                .ToList();
    }

    // Forgets the user's explicit choices, restores the capability defaults and clears
    // the tag selection.
    private void ClearRoutingDocumentFilter()
    {
        // Resetting the user-choice flags first lets later capability changes drive the checkboxes
        // again.
        _includePickupsUserChoice = false;
        _includeDropOffsUserChoice = false;
        // Backing fields are set directly so that the property setters cannot start a refresh.
        // That is also why the notifications are raised by hand.
        _includePickups = CanIncludePickups;
        _includeDropOffs = CanIncludeDropOffs;
        RaisePropertyChanged(() => IncludePickups);
        RaisePropertyChanged(() => IncludeDropOffs);
        ClearRoutingTagSelection();
    }

    // Copies the current schedule filter and limits it to the selected documents.
    // Empty input leaves the copy without a document restriction.
    private ShippingScheduleFilter GetMixedDocumentReportFilter(IList<IdTypeModel>? selectedDocuments)
    {
        // The three assignments below reuse the live values on the clone instead of the cloned
        // copies, so these members are shared with the screen's filter.
        var reportFilter = Filter.DeepClone();
        reportFilter.ShipOrderNumbers = Filter.ShipOrderNumbers;
        reportFilter.UserId = Filter.UserId;
        reportFilter.MergedAccountStatuses = Filter.MergedAccountStatuses;
        // An empty list is turned into null. This means "no restriction", not "match nothing".
        reportFilter.DocumentIds = selectedDocuments != null && selectedDocuments.Count > 0 ? selectedDocuments : null;
        return reportFilter;
    }

    private async Task<List<IdTypeModel>> ResolveSelectedDocumentsAsync()
    {
        return (await ResolveSelectionAsync()).AllDocuments();
    }

    // Copies the current schedule filter without pickup/drop-off documents and without
    // routing stages.
    private ShippingScheduleFilter GetShipOrderOnlyReportFilter()
    {
        var reportFilter = Filter.DeepClone();
        reportFilter.ShipOrderNumbers = Filter.ShipOrderNumbers;
        reportFilter.UserId = Filter.UserId;
        reportFilter.MergedAccountStatuses = Filter.MergedAccountStatuses;
        // Pickup and drop-off rows are removed so that a ship-order-only report can never include
        // them.
        reportFilter.IncludePickupDocuments = false;
        reportFilter.IncludeDropOffDocuments = false;
        reportFilter.RoutePickupStages = null;
        return reportFilter;
    }

    // The selected models that are ship order rows.
    public List<ShipOrderScheduleListItemModel> GetApplicableShipOrderModels()
    {
        return
            GetSelectedModelsInternal()
                .Where(x => x is { IsShipOrderRow: true })
                .ToList();
    }

    // Returns just the ids of the selected ship order rows.
    public List<long> GetApplicableShipOrderIds()
    {
        return
            GetApplicableShipOrderModels()
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id!.Value)
                .ToList();
    }

    private bool HasApplicableShipOrders()
    {
        // With Select All, the loaded rows may be only part of the result, so ship orders are
        // assumed to be present without checking.
        if (AllSelected)
        {
            return true;
        }

        return GetApplicableShipOrderModels().Any();
    }

    private int SelectedRoutingDocumentCount()
    {
        // Counts only the loaded, explicitly selected non-ship-order rows. Under Select All the
        // server-side total may be higher.
        return GetSelectedModelsInternal().Count(m => m is { IsShipOrderRow: false });
    }

    // Returns null when the selection has no pickup/return rows.
    private string? BuildSkippedRoutingDocumentsNote(int shipOrderCount)
    {
        var skippedCount = SelectedRoutingDocumentCount();
        // The ship order count is passed alongside the skipped count for the localized message.
        // For example, 3 ship orders and 2 documents give a note built from (3, 2).
        return
            skippedCount == 0
                ? null
                : string.Format(Dictionary.m_shippingScheduleRoutingDocumentsSkipped, shipOrderCount, skippedCount);
    }

    // Appends the skipped-documents note to the message, if there is one.
    private string AppendSkippedRoutingDocumentsNote(string message, int? shipOrderCount = null)
    {
        var note =
            BuildSkippedRoutingDocumentsNote(
                shipOrderCount ?? GetApplicableShipOrderModels().Count);
        return
            note == null
                ? message
                : $"{message}{Environment.NewLine}{Environment.NewLine}{note}";
    }

    // OK/Cancel confirmation shown before a selection containing routing documents is
    // processed, so the user sees what will be skipped and may back out. Returns true
    // when nothing will be skipped.
    private bool ConfirmSkippedRoutingDocuments(int shipOrderCount)
    {
        var note = BuildSkippedRoutingDocumentsNote(shipOrderCount);

        // Short-circuits so that no dialog appears when nothing is skipped. Cancel, or closing the
        // dialog, returns false.
        return note == null ||
               _messageDialog.Show(note, MessageType.Question, MessageBoxButton.OKCancel) == MessageBoxResult.OK;
    }

    // Whether the selection may hold pickup/return rows.
    public bool SelectionMayContainRoutingDocuments
    {
        get
        {
            // Under Select All, the filter decides whether routing documents can appear, whatever
            // rows are loaded.
            if (AllSelected &&
                (Filter.IncludePickupDocuments || Filter.IncludeDropOffDocuments))
            {
                return true;
            }

            return GetSelectedModelsInternal().Any(m => m is { IsShipOrderRow: false });
        }
    }

    // Whether all selected rows belong to types that the shared document actions support.
    public bool IsSharedDocumentActionSelection()
    {
        if (!HasAnySelectedRows())
        {
            return false;
        }

        // Select All is accepted without checking types, because the unloaded rows cannot be
        // inspected here.
        if (AllSelected)
        {
            return true;
        }

        return GetSelectedModelsInternal()
            .Where(x => x is not null)
            .All(x => SupportsSharedDocumentActions(x.DocumentType));
    }

    private bool SupportsSharedDocumentActions(BusinessObjectType documentType)
    {
        return documentType switch
        {
            BusinessObjectType.SalesCredit or
                BusinessObjectType.ShipOrder or
                BusinessObjectType.PurchaseCredit or
                BusinessObjectType.TransferPackage => true,
            _ => false,
        };
    }

    public async Task<List<IdTypeModel>> ResolveSharedActionDocumentsAsync()
    {
        return (await ResolveSelectionAsync()).AllDocuments();
    }

    // Returns both the ship order ids and the routing document ids of the selection.
    // With Select All these are resolved from the current filter on the server.
    public async Task<ScheduleSelection> ResolveSelectionAsync()
    {
        if (!AllSelected)
        {
            return GetSelection();
        }

        var selection = new ScheduleSelection();

        // When the filter excludes routing documents, the cheaper ship-order id lookup is enough.
        if (!Filter.IncludePickupDocuments && !Filter.IncludeDropOffDocuments)
        {
            selection.ShipOrderIds.AddRange(await _shippingScheduleService.ResolveIds(Filter));
            return selection;
        }

        // Route each resolved document into its bucket by type.
        var documents = await _shippingScheduleService.ResolveDocumentIds(Filter);

        // Every non-ship-order document lands in RoutingDocuments, whatever its other type.
        foreach (var document in documents)
        {
            if (document.BusinessObjectType == BusinessObjectType.ShipOrder)
            {
                selection.ShipOrderIds.Add(document.Id);
            }
            else
            {
                selection.RoutingDocuments.Add(document);
            }
        }

        return selection;
    }
}
