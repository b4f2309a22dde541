/*
 * Exposes the packaging, pick-order and outgoing-email parts of the company settings editor as
 * view-model members over the CompanySettingsDto held in Model. For outgoing emails,
 * InitViewParamsInternal may record a requested document type. InitializeOutgoingEmailSettings
 * then builds one editable row per supported type and selects the requested row, or else the first
 * row. ApplyOutgoingEmailSettings writes the rows' DTOs back through normalization, and the
 * requested type is honoured only if InitViewParamsInternal ran before
 * InitializeOutgoingEmailSettings. The search methods page lookup lists: a Skip of 0 replaces the
 * list, any other Skip appends, and the result says whether the page had items.
 * SetPackagingToModel copies the Ids of the selected unit objects into the Model's Id fields.
 */
using MireDex.Client.Commands;
using OMS.Core.Managers;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Settings.Helpers;
using OMS.Remote.Services.Item;
using OMS.Resources;
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.FreightPacking;
using OMS.Shared.Common.Enums.PickOrder;
using OMS.Shared.Common.Extensions;
using OMS.UnitOfMeasure.Models.Enums;
using OMS.Utils;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Settings.OutgoingEmails.Models;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Settings;
using Dictionary = OMS.Resources.Dictionary;

public partial class CompanySettingsEditViewModel : EditViewModel<CompanySettingsDto>
{
    public OutboundHandlingUnitType OutboundHandlingUnitType => Model.OutboundHandlingUnitType;

    /// <summary>
    /// Runs after base initialization and reads the optional "OutgoingEmailDocumentType" view
    /// parameter. When the parameter is present, it stores the type and sets the backing field
    /// _selectedIndex directly, so the tab is preset without going through the SelectedIndex
    /// property.
    /// </summary>
    protected override void InitViewParamsInternal()
    {
        base.InitViewParamsInternal();

        var outgoingEmailDocType = ViewParams.Get<BusinessObjectType?>("OutgoingEmailDocumentType");
        // With no parameter, both the pending document type and the selected tab keep whatever
        // values they already had.
        if (outgoingEmailDocType == null) return;
        _initialOutgoingEmailDocumentType = outgoingEmailDocType;
        _selectedIndex = OutgoingEmailsTabIndex;
    }



    /// <summary>
    /// Rebuilds the outgoing-email rows from the Model. A saved DTO is reused as the row's Model,
    /// so edits made on the row change that DTO.
    /// </summary>
    public void InitializeOutgoingEmailSettings()
    {
        // A null saved list is treated as empty, so every supported type then gets a fresh DTO.
        var savedRows = Model.OutgoingEmailDocumentSettings ?? new System.Collections.Generic.List<OutgoingEmailDocumentSettingDto>();

		// Produces exactly one row per entry in SupportedDocumentTypes, in that order. A saved
		// setting whose type is not in that list gets no row, so it is not among the DTOs that
		// ApplyOutgoingEmailSettings passes on.
		var allTypeRows = OutgoingEmailConstants.SupportedDocumentTypes
	        .Select(documentType =>
	        {
		        // A null result means nothing is saved for this type, and the ?? below then seeds
		        // a new DTO carrying only the DocumentType.
		        var savedRow = OutgoingEmailSenderHelper.FindRow(savedRows, documentType);

		        var rowModel = new OutgoingEmailDocumentSettingRowModel
		        {
			        ParentViewModel = this,
			        DocumentType    = documentType,
			        DisplayName     = GetOutgoingEmailDocumentTypeDisplayName(documentType),
			        Model = savedRow ?? new OutgoingEmailDocumentSettingDto
			        {
				        DocumentType = documentType
			        }
		        };
		
		        // The BCC list is copied into a separate observable collection for editing.
		        // Changes to it reach the DTO through the row's collection-changed handler.
		        rowModel.BccEmails = new ObservableCollection<string>(rowModel.Model.BccEmails ?? new System.Collections.Generic.List<string>());

		        return rowModel;
	        })
	        .ToList();
		
        // Replaces the whole collection, so rows from an earlier call and any edits held only in
        // them are dropped.
        OutgoingEmailRows = new ObservableCollection<OutgoingEmailDocumentSettingRowModel>(allTypeRows);

        // If the requested type has no row, the selection falls back to the first row. With no
        // supported types at all, the selection is null.
        if (_initialOutgoingEmailDocumentType.HasValue)
        {
            SelectedOutgoingEmailRow = OutgoingEmailRows.FirstOrDefault(r => r.DocumentType == _initialOutgoingEmailDocumentType.Value)
                                        ?? OutgoingEmailRows.FirstOrDefault();
            // Unlike the field assignment in InitViewParamsInternal, this goes through the
            // SelectedIndex property.
            SelectedIndex = OutgoingEmailsTabIndex;
        }
        else
        {
            SelectedOutgoingEmailRow = OutgoingEmailRows.FirstOrDefault();
        }

        // The requested type is used once and then cleared, so calling this again selects the
        // first row and leaves the tab unchanged.
        _initialOutgoingEmailDocumentType = null;
    }

    /// <summary>
    /// Sale orders, customer payments and vendor payments get localized labels. Any other supported
    /// type falls back to the text from GetEnumName.
    /// </summary>
    private string GetOutgoingEmailDocumentTypeDisplayName(BusinessObjectType documentType)
    {
        return documentType switch
        {
            BusinessObjectType.SaleOrder => Dictionary.l_outgoingEmailDocSaleOrder,
            BusinessObjectType.Payment => Dictionary.l_outgoingEmailDocPayment,
            BusinessObjectType.VendorPayment => Dictionary.l_outgoingEmailDocVendorPayment,
            _ => documentType.GetEnumName()
        };
    }
	
    /// <summary>
    /// Collects the DTO of every row in row order and stores the normalized list on the Model. If
    /// the rows were never built (_outgoingEmailRows is null), an empty sequence is normalized
    /// instead, which replaces the saved settings with that result.
    /// </summary>
    public void ApplyOutgoingEmailSettings()
    {
        var normalized = _outgoingEmailRows?.Select(r => r.Model) ?? Enumerable.Empty<OutgoingEmailDocumentSettingDto>();
        Model.OutgoingEmailDocumentSettings = OutgoingEmailSenderHelper.NormalizeDocumentSettings(normalized);
    }
    
    /// <summary>
    /// Each command wraps one of the paged search methods below. The command is obtained through
    /// GetAsyncCommand, keyed by its own property expression, and the Task&lt;bool&gt; result
    /// reports whether the requested page returned any items.
    /// </summary>
    public AsyncDelegateCommand<SearchFilterModel> SearchSizeSetMeasuresCommand => GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>,SearchFilterModel>(()=>SearchSizeSetMeasuresCommand,SearchSizeSetMeasures);
    public AsyncDelegateCommand<SearchFilterModel> SearchWeightSetMeasuresCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>,SearchFilterModel>(()=>SearchWeightSetMeasuresCommand,SearchWeightSetMeasures);
    public AsyncDelegateCommand<SearchFilterModel> SearchSizeUnitOfMeasuresCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>,SearchFilterModel>(()=>SearchSizeUnitOfMeasuresCommand,SearchSizeUnitOfMeasures);
    public AsyncDelegateCommand<SearchFilterModel> SearchWeightUnitOfMeasuresCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>,SearchFilterModel>(()=>SearchWeightUnitOfMeasuresCommand,SearchWeightUnitOfMeasures);

    public AsyncDelegateCommand<SearchFilterModel> SearchPackagesByNameCommand =>
        GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>,SearchFilterModel>(()=>SearchPackagesByNameCommand,SearchPackagesByName);

    public bool                                            ItemUseCasesOnMobile                        => Model.ItemUseCasesOnMobile;

    public bool                                            OrderDateSameAsPaymentDatePos               => Model.OrderDateSameAsPaymentDatePos;
    
    /// <summary>
    /// The negation of UsePackaging. The RequiredRule attributes below name it as their disabling
    /// property, so the unit fields are required only while packaging is on.
    /// </summary>
    public bool                                            NotUsePackaging                             => !UsePackaging;
    public bool                                            UsePackaging                                => Model.UsePackaging;
    public bool                                            CopyPackageRuleToAllTransferPurchaseSelling => Model.CopyPackageRuleToAllTransferPurchaseSelling;
    public bool                                            ItemAutomaticallyLinkRuleAfterSavingOrder   => Model.ItemAutomaticallyLinkRuleAfterSavingOrder;
    

    
    public bool PurchaseOrderPaymentTermsRequired => Model.PurchaseOrderPaymentTermsRequired;
    
    /// <summary>
    /// The getter and setter work on the Model's object reference through SetProperty. The matching
    /// Id field on the Model is set separately in SetPackagingToModel.
    /// </summary>
    [RequiredRule(IsDisableValidationProperty = nameof(NotUsePackaging))]
    public OMS.UnitOfMeasure.Models.UnitOfMeasureSetShortDto SizeUnitOfMeasureSet { get => Model.PackageSizeUnitOfMeasureSet; set => SetProperty(() => SizeUnitOfMeasureSet, () => Model.PackageSizeUnitOfMeasureSet, Model, value); }
    
    [RequiredRule(IsDisableValidationProperty = nameof(NotUsePackaging))]
    public OMS.UnitOfMeasure.Models.UnitOfMeasureSetShortDto WeightUnitOfMeasureSet { get => Model.PackageWeightUnitOfMeasureSet; set => SetProperty(() => WeightUnitOfMeasureSet, () => Model.PackageWeightUnitOfMeasureSet, Model, value); }
    
    
    /// <summary>
    /// The item, purchase, selling and meter size units follow the same pattern. Each one is
    /// required only when UsePackaging is true.
    /// </summary>
    [RequiredRule(IsDisableValidationProperty = nameof(NotUsePackaging))]
    public OMS.UnitOfMeasure.Models.UnitOfMeasureDto ItemSizeUnitOfMeasure { get => Model.ItemSizeUnitOfMeasure; set => SetProperty(() => ItemSizeUnitOfMeasure, () => Model.ItemSizeUnitOfMeasure, Model, value); }
    
    [RequiredRule(IsDisableValidationProperty = nameof(NotUsePackaging))]
    public OMS.UnitOfMeasure.Models.UnitOfMeasureDto PurchaseSizeUnitOfMeasure { get => Model.PurchaseSizeUnitOfMeasure; set => SetProperty(() => PurchaseSizeUnitOfMeasure, () => Model.PurchaseSizeUnitOfMeasure, Model, value); }

    [RequiredRule(IsDisableValidationProperty = nameof(NotUsePackaging))]
    public OMS.UnitOfMeasure.Models.UnitOfMeasureDto SellingSizeUnitOfMeasure { get => Model.SellingSizeUnitOfMeasure; set => SetProperty(() => SellingSizeUnitOfMeasure, () => Model.SellingSizeUnitOfMeasure, Model, value); }

    [RequiredRule(IsDisableValidationProperty = nameof(NotUsePackaging))]
    public OMS.UnitOfMeasure.Models.UnitOfMeasureDto MeterSizeUnitOfMeasure { get => Model.MeterSizeUnitOfMeasure; set => SetProperty(() => MeterSizeUnitOfMeasure, () => Model.MeterSizeUnitOfMeasure, Model, value); }

    
    /// <summary>
    /// Backed by the Model's PackageWeightUnitOfMeasure, and its Id goes to
    /// PackageWeightUnitOfMeasureId in SetPackagingToModel.
    /// </summary>
    [RequiredRule(IsDisableValidationProperty = nameof(NotUsePackaging))]
    public OMS.UnitOfMeasure.Models.UnitOfMeasureDto WeightUnitOfMeasure
    {
        get => Model.PackageWeightUnitOfMeasure;
        set => SetProperty(() => WeightUnitOfMeasure, () => Model.PackageWeightUnitOfMeasure, Model, value);
    }

    public bool ByDefaultShipAllPalletsFromShipOrder => Model.ByDefaultShipAllPalletsFromShipOrder;

    public OMS.Models.Shared.Item.Packaging.PackageItemDto DefaultPalletPackageItem => Model.DefaultPalletPackageItem;
     

    /// <summary>
    /// Searches unit-of-measure sets of type Volume by name, using the caller's paging. For
    /// example, Skip 0 with Take 20 replaces SizeUnitOfMeasureSets with the first 20 matches, and a
    /// later call with Skip 20 appends the next 20.
    /// </summary>
    private async Task<bool> SearchSizeSetMeasures(SearchFilterModel filter)
    {
        var filterModel = new UnitOfMeasureSetFilter
        {
            Type = UnitOfMeasureType.Volume,
            Name = filter.Search,
            Take = filter.Take,
            Skip = filter.Skip
        };

        var measures = await _unitOfMeasureManager.SearchSets(filterModel);

        if (filter.Skip == 0)
            SizeUnitOfMeasureSets = new ObservableRangeCollection<OMS.UnitOfMeasure.Models.UnitOfMeasureSetShortDto>(measures);
        else
            SizeUnitOfMeasureSets.AddRange(measures);

        // A null result counts the same as an empty page, so the method returns false.
        return (measures?.Any() ?? false);
    }
    
    /// <summary>
    /// Works like the volume set search, but for Weight sets, and fills WeightUnitOfMeasureSets.
    /// </summary>
    private async Task<bool> SearchWeightSetMeasures(SearchFilterModel filter)
    {
        var filterModel = new UnitOfMeasureSetFilter
        {
            Type = UnitOfMeasureType.Weight,
            Name = filter.Search,
            Take = filter.Take,
            Skip = filter.Skip
        };

        var measures = await _unitOfMeasureManager.SearchSets(filterModel);

        if (filter.Skip == 0)
            WeightUnitOfMeasureSets = new ObservableRangeCollection<OMS.UnitOfMeasure.Models.UnitOfMeasureSetShortDto>(measures);
        else
            WeightUnitOfMeasureSets.AddRange(measures);
        
        return (measures?.Any() ?? false);
    }
    
    /// <summary>
    /// Limits the search to the currently selected size set by passing its Id. When no set is
    /// selected, a null set Id is passed.
    /// </summary>
    private async Task<bool> SearchSizeUnitOfMeasures(SearchFilterModel filter)
    {
        var filterModel = new UnitOfMeasureFilter
        {
            UnitOfMeasureSetId = SizeUnitOfMeasureSet?.Id,
            Name               = filter.Search,
            Skip               = filter.Skip,
            Take               = filter.Take
        };

        // Skip 0 starts a new list; any other Skip appends to the units already loaded.
        var measures = await _unitOfMeasureManager.SearchBySetIdWithoutCustom(filterModel);

        if (filter.Skip == 0)
            SizeUnitOfMeasures = new ObservableRangeCollection<OMS.UnitOfMeasure.Models.UnitOfMeasureDto>(measures);
        else
            SizeUnitOfMeasures.AddRange(measures);
   
        return measures.Any();
    }
    
    /// <summary>
    /// The weight counterpart of SearchSizeUnitOfMeasures. It is limited to
    /// WeightUnitOfMeasureSet's Id and fills WeightUnitOfMeasures.
    /// </summary>
    private async Task<bool>  SearchWeightUnitOfMeasures(SearchFilterModel filter)
    {
        var filterModel = new UnitOfMeasureFilter
        {
            UnitOfMeasureSetId = WeightUnitOfMeasureSet?.Id,
            Name               = filter.Search,
            Skip               = filter.Skip,
            Take               = filter.Take
        };

        var measures = await _unitOfMeasureManager.SearchBySetIdWithoutCustom(filterModel);

        if (filter.Skip == 0)
            WeightUnitOfMeasures = new ObservableRangeCollection<OMS.UnitOfMeasure.Models.UnitOfMeasureDto>(measures);
        else
            WeightUnitOfMeasures.AddRange(measures);

        return measures.Any();
    }

    private void SetDefaultSizeUnitOfMeasure()
    {
    }

    private async Task SetDefaultWeightUnitOfMeasure()
    {
    }

    /// <summary>
    /// Copies each selected object's Id into the matching Model Id field. A null selection sets
    /// that Id to null, so clearing a picker also clears its stored Id.
    /// </summary>
    private void SetPackagingToModel()
    {
        Model.PackageSizeUnitOfMeasureSetId       = SizeUnitOfMeasureSet?.Id;
        Model.ItemSizeUnitOfMeasureId             = ItemSizeUnitOfMeasure?.Id;
        Model.PurchaseSizeUnitOfMeasureId         = PurchaseSizeUnitOfMeasure?.Id;
        Model.SellingSizeUnitOfMeasureId          = SellingSizeUnitOfMeasure?.Id;
        Model.MeterSizeUnitOfMeasureId            = MeterSizeUnitOfMeasure?.Id;
        Model.PackageWeightUnitOfMeasureSetId     = WeightUnitOfMeasureSet?.Id;
        Model.PackageWeightUnitOfMeasureId        = WeightUnitOfMeasure?.Id;
    }

    /// <summary>
    /// Takes the name filter built from the search model by GetNameFilter. It uses the same
    /// replace-on-Skip-0, append-otherwise paging and returns whether the page was non-empty.
    /// </summary>
    private async Task<bool> SearchPackagesByName(SearchFilterModel filter)
    {
        var packages = await _itemService.SearchPackageItems(filter.GetNameFilter());

        if (filter.Skip == 0)
            Packages = new ObservableRangeCollection<OMS.Models.Shared.Item.Packaging.PackageItemDto>(packages);
        else
            Packages.AddRange(packages);

        return packages.Any();
    }
    
    /// <summary>
    /// Read-only passthroughs of pick-order settings. Each getter reads the current Model value on
    /// every access and stores nothing of its own.
    /// </summary>
    public bool PickOrderAskOpenRelatedShipOrdersAfterPick => Model.PickOrderAskOpenRelatedShipOrdersAfterPick;
    public bool PickOrderViewItemsAutoFillZeroQty  => Model.PickOrderViewItemsAutoFillZeroQty;
    public bool PickOrderGenerateInvCountRequestOnIncreaseOrDecrease => Model.PickOrderGenerateInvCountRequestOnIncreaseOrDecrease;
    public bool CreateOnePickOrderAndGroupByItems => Model.CreateOnePickOrderAndGroupByItems;
    public bool CreatePickOrderForEachShipOrder => Model.CreatePickOrderForEachShipOrder;
    public bool PickOrderHideMergeButton => Model.PickOrderHideMergeButton;
    public bool PickOrderHideScanAndPrintLabelButton => Model.PickOrderHideScanAndPrintLabelButton;
    public bool PickOrderHideCaseAndLooseSwitch => Model.PickOrderHideCaseAndLooseSwitch;
    public bool PickOrderHideGroupByItemsOption => Model.PickOrderHideGroupByItemsOption;
    public bool PickOrderSortByItemLocationAndQty => Model.PickOrderSortByItemLocationAndQty;
    public bool PickOrderSortAsShipOrder => Model.PickOrderSortAsShipOrder;
    public bool SendToPickSentTrackingNumberBeforePickOrder => Model.SendToPickSentTrackingNumberBeforePickOrder;
    public bool SendToPickSentTrackingNumberAfterPickOrder => Model.SendToPickSentTrackingNumberAfterPickOrder;
    public bool PickOrderEnableCases => Model.PickOrderEnableCases;
    public bool EnablePickOrderQCVerification => Model.EnablePickOrderQCVerification;
    public bool DisableQcFlowForSplitDocuments => Model.DisableQcFlowForSplitDocuments;
    public bool EnableEnhancedPickListStatusView => Model.EnableEnhancedPickListStatusView;
    public bool EnablePickOrderCategorySort => Model.EnablePickOrderCategorySort;
    public bool GroupPickOrderItems => Model.GroupPickOrderItems;
    public bool PickOrderShowServiceItemPdf => Model.PickOrderShowServiceItemPdf;
    public bool PickOrderAddNotProcessedShipOrderItems => Model.PickOrderAddNotProcessedShipOrderItems;
    public bool PickOrderAddPendingPoShipOrderItems => Model.PickOrderAddPendingPoShipOrderItems;
    public bool CreatePickOrderBasedOnCaseAndLoose => Model.CreatePickOrderBasedOnCaseAndLoose;
    public bool AlwaysDisplayDefaultPickLocationFromItem => Model.AlwaysDisplayDefaultPickLocationFromItem;
    /// <summary>
    /// The modes for creating pick orders from sale orders and from the POS are separate Model
    /// values of the same enum type.
    /// </summary>
    public CompanySettingsCreatePickOrderMode CreatePickOrderModeOnSaleOrder => Model.CreatePickOrderModeOnSaleOrder;
    public bool AllowSaveAndSentToPickOnTheSalesOrder => Model.AllowSaveAndSentToPickOnTheSalesOrder;
    public CompanySettingsCreatePickOrderMode CreatePickOrderModeOnPos => Model.CreatePickOrderModeOnPos;
    public bool PickOrderAutoFillPickOrderQty => Model.PickOrderAutoFillPickOrderQty;
    public bool PickOrderAllowPickMoreThanOrderQty => Model.PickOrderAllowPickMoreThanOrderQty;
    public bool PickOrderSuggestSplitOrderedQtyForOverPicking => Model.PickOrderSuggestSplitOrderedQtyForOverPicking;
    public bool CreatePickOrderAfterPartialPickForRemainingQty => Model.CreatePickOrderAfterPartialPickForRemainingQty;
    public string PrintStationIdForSplitPickOrders => Model.PrintStationIdForSplitPickOrders;
    public bool ShowWarningIfPickerNotAssigned => Model.ShowWarningIfPickerNotAssigned;
    public bool AutoCloseThePickOrderIfSHOWasShipped => Model.AutoCloseThePickOrderIfSHOWasShipped;
    public bool UnlinkItemFromPickOrderOnSHOSplit => Model.UnlinkItemFromPickOrderOnSHOSplit;
    public bool PrefillSplitQtyBasedOnPickedQtyByDefault => Model.PrefillSplitQtyBasedOnPickedQtyByDefault;
}
