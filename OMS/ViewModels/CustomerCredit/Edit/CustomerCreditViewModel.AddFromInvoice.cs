namespace OMS.ViewModels.CustomerCredit.Edit;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.CustomerCredit;
using OMS.Domain.Models.DocumentTags;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Report;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CustomerCredit.InvoiceReturn;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Resources;
using OMS.Shared.Common.Discount.Interfaces.Models;
using OMS.Shared.Common.Discount.Interfaces.Models.Order;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Item.DetailedPanels.List;
using ViewModels.Core.Base.Order;

public partial class CustomerCreditViewModel : BaseOrderWithCustomDataViewModel<CustomerCreditModel, CustomerCreditItemModel, CustomerCreditItemViewModel>,
  IDiscountableOrderModel,
  IDiscountableOrder,
  IDiscountable,
  ISyncEntityViewModel,
  IIdModel,
  IHandleEscOrder,
  IAskAndQuickSaveViewModel<CustomerCreditModel>
{
  public bool HasLinkTargetBanner => HasSalesHistoryLinkTarget;

  public IList<NumberDto> GetLinkedSourceInvoices()
  {
    return _invoiceReturnRestrictionHelper.GetLinkedSourceInvoices(OrderItems?.Select(x => x.Model));
  }

  public async Task<IList<CustomerCreditItemViewModel>> AddFromInvoice(IList<InvoiceReturnItemToAddDto> items, IList<SellingItemModel> sellingItems)
  {
    if (items == null || items.Count == 0)
    {
      return [];
    }

    Wait(true);

    var viewModels = new List<CustomerCreditItemViewModel>();
    // Tax lookups are loaded once for the whole batch before any row is mapped, so each row reads
    // from the shared dictionaries instead of calling the services per line.
    var lookups = await PrefetchInvoiceReturnLookups(items);

    foreach (var item in items)
    {
      // An item whose selling item is not in the supplied list is skipped silently and gets no
      // row; a null sellingItems list skips every item.
      var sellingItem = sellingItems?.FirstOrDefault(x => x.Id == item.ItemId);
      if (sellingItem == null)
      {
        continue;
      }

      // Items with children become a header, sub-item and footer block; all others become a single
      // plain row.
      if (item.ChildItems != null && item.ChildItems.Count > 0)
      {
        var groupVms = await BuildGroupFromInvoiceReturn(item, sellingItem, sellingItems, lookups);
        viewModels.AddRange(groupVms);
      }
      else
      {
        var viewModel = AddNewEmptyOrderItem(false);
        viewModel.IsEmptyItem = false;
        await viewModel.MapByInvoiceReturnInfo(item, sellingItem, lookups);
        // Each view model is kept only once in the returned list, which is also the list inserted
        // into OrderItems.
        if (!viewModels.Contains(viewModel))
        {
          viewModels.Add(viewModel);
        }
      }
    }

    // New rows go in front of the first empty entry row, so that blank row stays below the added
    // items; with no empty row they are appended at the end.
    var emptyVm = OrderItems.FirstOrDefault(x => x.IsEmptyItem);
    if (emptyVm != null)
    {
      var index = OrderItems.IndexOf(emptyVm);
      OrderItems.InsertRange(viewModels, index);
    }
    else
    {
      OrderItems.AddRange(viewModels);
    }

    // The flag is only ever set here, never cleared; it turns on only when at least one row was
    // actually built.
    if (viewModels.Count > 0)
    {
      HasLinkedInvoiceItems = true;
    }

    // Row numbers are renumbered after the insert so they follow the new positions; totals and
    // units are recalculated afterward.
    UpdateRowNumbers();
    OrderItemsView.Refresh();
    UpdateUom();
    UpdateTotal();

    Wait(false);

    return viewModels;
  }

  public void ClearSalesHistoryLinkTarget()
  {
    SetSalesHistoryLinkTarget(null);
    AddFromInvoiceDetailedPanelViewModel.SetLinkTarget(null);
  }

  void BuildLinkedInvoicesSummaryText()
  {
    var invoices = GetLinkedSourceInvoices();
    // The summary stays null rather than an empty string when no source invoices are linked.
    _linkedInvoicesSummaryText = invoices.Count > 0
      ? string.Format(Resources.Dictionary.l_linkedInvoicesFormat, string.Join(", ", invoices.Select(x => x.Number)))
      : null;
  }

  void RemoveInvoiceLinkedItems()
  {
    var itemsToRemove = new List<CustomerCreditItemViewModel>();

    // ToList takes a snapshot so the loop does not enumerate OrderItems while rows are being
    // gathered for removal.
    foreach (var row in OrderItems.Where(x => x.Model.InvoiceItemId.HasValue).ToList())
    {
      itemsToRemove.Add(row);
      if (row is CustomerCreditGroupItemViewModel groupItem)
      {
        if (groupItem.FooterItem != null)
        {
          itemsToRemove.Add(groupItem.FooterItem);
        }

        if (groupItem.GroupItems != null)
        {
          itemsToRemove.AddRange(groupItem.GroupItems);
        }
      }
    }

    // With no invoice-linked rows nothing changes: HasLinkedInvoiceItems and the totals are left
    // as they are.
    if (itemsToRemove.Count == 0)
    {
      return;
    }

    // Distinct is needed because a group's footer or child rows can also match the InvoiceItemId
    // filter on their own and be collected twice, once directly and once through their header.
    OrderItems.RemoveRange(itemsToRemove.Distinct().ToList());
    HasLinkedInvoiceItems = false;
    UpdateRowNumbers();
    UpdateUom();
    UpdateTotal();
  }

  async Task<IList<CustomerCreditItemViewModel>> BuildGroupFromInvoiceReturn(
    InvoiceReturnItemToAddDto headerDto,
    SellingItemModel headerSellingItem,
    IList<SellingItemModel> sellingItems,
    AddFromInvoice.Models.InvoiceReturnItemLookups lookups)
  {
    var result = new List<CustomerCreditItemViewModel>();

    var headerVm = DependencyContainer.Resolve<CustomerCreditGroupItemViewModel>();
    headerVm.ParentViewModel = this;
    headerVm.IsEmptyItem = false;
    await headerVm.Initialize();
    await headerVm.MapGroupHeaderByInvoiceReturnInfo(headerDto, headerSellingItem);
    result.Add(headerVm);

    // A child whose selling item cannot be found is dropped, but the header and footer are still
    // built, so a group may end up with no sub-items.
    foreach (var childDto in headerDto.ChildItems)
    {
      var childSellingItem = sellingItems?.FirstOrDefault(x => x.Id == childDto.ItemId);
      if (childSellingItem == null)
      {
        continue;
      }

      var childVm = DependencyContainer.Resolve<CustomerCreditGroupSubItemViewModel>();
      childVm.ParentViewModel = this;
      await childVm.Initialize();
      childVm.IsEmptyItem = false;
      await childVm.MapByInvoiceReturnInfo(childDto, childSellingItem, lookups);
      childVm.OrderedInGroup = childDto.OrderedInGroup;
      childVm.HeaderItem = headerVm;
      headerVm.GroupItems.Add(childVm);
      result.Add(childVm);
    }

    // The footer is linked to its header and given its flags before Initialize runs, so Initialize
    // sees them already in place.
    var footer = DependencyContainer.Resolve<CustomerCreditGroupFooterItemViewModel>();
    footer.ParentViewModel = this;
    headerVm.FooterItem = footer;
    footer.HeaderItem = headerVm;
    footer.NotNeedAmount = true;
    footer.NotNeedRate = true;
    await footer.Initialize();
    result.Add(footer);

    // Header and footer amounts are computed only after every child has been added, so they cover
    // the whole group.
    headerVm.UpdateFooterAndHeaderAmount(false);
    return result;
  }

  /// <summary>
  /// The focused line when it is a real credit line that can be linked to an invoice line (not
  /// an empty row or a group footer); otherwise null.
  /// </summary>
  CustomerCreditItemViewModel GetLinkableFocusedRow()
  {
    return SelectedOrderItem is { IsEmptyItem: false } row && row is not CustomerCreditGroupFooterItemViewModel
      ? row
      : null;
  }

  void CaptureSalesHistoryLinkTarget()
  {
    // The focused row becomes the link target and the add-from-invoice panel is given the same
    // row, keeping both in step.
    SetSalesHistoryLinkTarget(GetLinkableFocusedRow());
    AddFromInvoiceDetailedPanelViewModel.SetLinkTarget(
      _salesHistoryLinkTarget);
  }

  void SetSalesHistoryLinkTarget(CustomerCreditItemViewModel target)
  {
    // Setting the same instance again is a no-op, which avoids raising the five change
    // notifications for nothing.
    if (ReferenceEquals(_salesHistoryLinkTarget, target))
    {
      return;
    }

    // Every property derived from the link target is notified so the banner, label, name and
    // quantity refresh together.
    _salesHistoryLinkTarget = target;
    RaisePropertyChanged(() => HasSalesHistoryLinkTarget);
    RaisePropertyChanged(() => ReturnActionLabel);
    RaisePropertyChanged(() => LinkTargetItemName);
    RaisePropertyChanged(() => LinkTargetQty);
    RaisePropertyChanged(() => HasLinkTargetBanner);
  }

  async Task<bool> OpenSourceInvoice(CustomerCreditItemViewModel row)
  {
    // Nothing is applied when the row or its model is null, it has no source invoice or no link
    // target is set; the caller gets false.
    if (row?.Model?.SourceInvoiceId == null || !HasSalesHistoryLinkTarget)
    {
      return false;
    }

    // The add-from-invoice panel opens on the row's source invoice with its invoice line
    // preselected for the link target.
    return await AddFromInvoiceDetailedPanelViewModel.ShowForInvoiceAsync(Model.Id, CustomerId,
      row.Model.SourceInvoiceId.Value, row.Model.SourceInvoiceNumber, row.Model.InvoiceItemId);
  }

  async Task<bool> ReturnInvoice(InvoiceItemListHistoryModel row)
  {
    // As above, a null history row or a missing link target returns false without applying
    // anything.
    if (row?.Id == null || row.BusinessObjectType != BusinessObjectType.Invoice || !HasSalesHistoryLinkTarget)
    {
      return false;
    }

    // The add-from-invoice panel opens on the history row's invoice for the link target.
    return await AddFromInvoiceDetailedPanelViewModel.ShowForInvoiceAsync(Model.Id, CustomerId, row.Id.Value, row.Name);
  }

  async Task<AddFromInvoice.Models.InvoiceReturnItemLookups> PrefetchInvoiceReturnLookups(IList<InvoiceReturnItemToAddDto> items)
  {
    // Headers and their child items are flattened into one list so a single batch load per lookup
    // type covers every line, group children included.
    var all = items.Concat(items.Where(x => x.ChildItems != null).SelectMany(x => x.ChildItems)).ToList();

    var lookups = new AddFromInvoice.Models.InvoiceReturnItemLookups();

    var taxCodeIds = all.Where(x => x.TaxCodeId.HasValue).Select(x => x.TaxCodeId.Value).Distinct().ToList();
    // Tax codes are requested only when at least one item carries a tax code id.
    if (taxCodeIds.Count > 0)
    {
      var taxCodes = await _taxCodeService.Load(taxCodeIds);
      foreach (var tc in taxCodes)
      {
        // Entries without an Id are skipped; if an Id repeats, the later entry overwrites the
        // earlier one in the dictionary.
        if (tc?.Id != null)
        {
          lookups.TaxCodes[tc.Id.Value] = tc;
        }
      }
    }

    var taxItemIds = all.Where(x => x.TaxItemId.HasValue).Select(x => x.TaxItemId.Value).Distinct().ToList();
    var taxItems = await _taxItemService.Load(taxItemIds);
    foreach (var ti in taxItems)
    {
      if (ti.Id != null)
      {
        lookups.TaxItems[ti.Id.Value] = ti;
      }
    }

    return lookups;
  }

  #region Context menu commands

  public AsyncDelegateCommand<BaseChildControl> EmailReportCommand
  {
    get
    {
      return GetAsyncCommand(() => EmailReportCommand, EmailReport, CanEmail);
    }
  }

  public AsyncDelegateCommand<BaseChildControl> EmailCurrencyReportCommand
  {
    get
    {
      return GetAsyncCommand(() => EmailCurrencyReportCommand, EmailCurrencyReport, CanEmail);
    }
  }

  #endregion

  void PrintReport(BaseChildControl window)
  {
    PrintReportInternal(window, false).Forget();
  }

  void QuickPrintReport(BaseChildControl window)
  {
    PrintReportInternal(window, false, true).Forget();
  }

  void PrintCurrencyReport(BaseChildControl window)
  {
    PrintReportInternal(window, true).Forget();
  }

  /// <summary>
  /// Prints a report.
  /// </summary>
  /// <param name="window">Parameter window.</param>
  /// <param name="printCurrency">UseExchangeRate report.</param>
  async Task PrintReportInternal(BaseChildControl window, bool printCurrency, bool quickPrint = false)
  {
    // The document is saved before printing so the report is built from stored data under
    // Model.Id; if the save fails nothing is printed.
    if (!await SaveBeforeReport())
    {
      return;
    }

    var param = GetReportParamModel(printCurrency, quickPrint);
    await _customerCreditPrintService.PrintReport(window, param.Model, param.Items, printCurrency, quickPrint);
  }

  void SaveReport(BaseChildControl window)
  {
    SaveReportInternal(false).Forget();
  }

  void QuickSaveReport(BaseChildControl window)
  {
    SaveReportInternal(false, true).Forget();
  }

  void SaveCurrencyReport(BaseChildControl window)
  {
    SaveReportInternal(true).Forget();
  }

  /// <summary>
  /// Saves the report of the stored credit as a PDF file; true when a file was written.
  /// </summary>
  async Task<bool> SaveReportInternal(bool printCurrency, bool quickSave = false)
  {
    if (!await SaveBeforeReport())
    {
      return false;
    }

    var path = await _customerCreditPrintService.CreateReport($"Customer Credit {Number}", null, GetReportParamModel(printCurrency, quickSave));
    return path != null;
  }

  Task<bool> EmailReport(BaseChildControl window)
  {
    return EmailReportInternal(false);
  }

  Task<bool> EmailCurrencyReport(BaseChildControl window)
  {
    return EmailReportInternal(true);
  }

  /// <summary>
  /// The e-mail report also requires a successful save first, so the attached PDF matches the
  /// stored document; the print service builds the report and opens the e-mail with it attached.
  /// </summary>
  async Task<bool> EmailReportInternal(bool printCurrency)
  {
    if (!await SaveBeforeReport())
    {
      return false;
    }

    return await _customerCreditPrintService.EmailReport(GetReportParamModel(printCurrency));
  }

  /// <summary>
  /// A new or changed credit is saved (after asking) before a report is made of it.
  /// </summary>
  async Task<bool> SaveBeforeReport()
  {
    if (Changed || Model.Id == null)
    {
      return await CheckChangedAndQuickSave(null, true);
    }

    return true;
  }

  /// <summary>
  /// The report input: the credit and its non-empty lines (group footers left out).
  /// </summary>
  BaseOrderReportParam<CustomerCreditModel, CustomerCreditItemModel> GetReportParamModel(bool printCurrency = false, bool quickSave = false)
  {
    var notEmptyItems = OrderItems.Where(x => !x.IsEmptyItem && x is not CustomerCreditGroupFooterItemViewModel).ToList();

    return new BaseOrderReportParam<CustomerCreditModel, CustomerCreditItemModel>
    {
      Model = Model,
      Items = GetItems(notEmptyItems),
      PrintCurrency = printCurrency,
      QuickSave = quickSave
    };
  }

  bool CanEmail(BaseChildControl window)
  {
    // Emailing is allowed under the same conditions as saving, since it saves first.
    return CanSave(window);
  }

  #region Attention Needed

  async Task<bool> MarkItemAttentionNeeded(CustomerCreditItemViewModel row)
  {
    // A null row passes a null id and reason straight to the controller.
    return await MarkLineAttentionNeeded(row?.Model?.Id, BusinessObjectType.CustomerCreditItem, row?.AttentionNeededReason);
  }

  async Task<bool> RemoveItemAttentionNeeded(CustomerCreditItemViewModel row)
  {
    return await RemoveLineAttentionNeeded(row?.Model?.Id, BusinessObjectType.CustomerCreditItem);
  }

  async Task<bool> RemoveLineAttentionNeeded(long? entityId, BusinessObjectType itemType)
  {
    // An unsaved line has nothing stored on the server.
    if (entityId == null)
    {
      return false;
    }

    var result = await _tagAttentionController.RemoveItemAttentionNeeded(itemType, entityId.Value, Wait);
    // A false result from the controller means nothing was removed; the lines are then left
    // unchanged.
    if (!result)
    {
      return false;
    }

    // The line's flag is cleared only after a successful removal, so the count reflects the lines
    // still flagged.
    ClearLocalAttentionNeeded(entityId);
    RaiseAttentionEntriesCountChanged();

    return true;
  }

  /// <summary>
  /// Flags a line as needing attention with the reason chosen in the controller's dialog (the
  /// existing reason preselected); the credit is reloaded when a reason was set.
  /// </summary>
  async Task<bool> MarkLineAttentionNeeded(long? entityId, BusinessObjectType itemType, AttentionNeededReasonDto existingReason)
  {
    if (!entityId.HasValue)
    {
      return false;
    }

    // A null result means nothing changed, so there is no notification or refresh.
    if (await _tagAttentionController.MarkItemAttentionNeeded(itemType, BusinessObjectType.CustomerCredit, entityId.Value, existingReason) == null)
    {
      return true;
    }

    _tagAttentionController.NotifyModelChanged(EventMessageTypes.ShowActiveAttentionChanged, Model);
    await RefreshData();
    return true;
  }

  void ClearLocalAttentionNeeded(long? entityId)
  {
    var line = OrderItems.FirstOrDefault(x => x.Model?.Id == entityId);
    if (line != null)
    {
      line.Model.AttentionNeededReason = null;
      line.RaisePropertiesChanged();
    }
  }

  /// <summary>
  /// The entries of the attention dialog: the credit's own reason (when set) and one entry per
  /// flagged stored line, numbered by the line's position among the filled rows.
  /// </summary>
  List<AttentionNeededEntryModel> BuildAttentionEntries()
  {
    var documentAttentionItemViewModels = new List<AttentionNeededLineInput>();
    var itemLineNumber = 0;
    foreach (var c in OrderItems.Where(x => !x.IsEmptyItem))
    {
      itemLineNumber += 1;

      if (c.HasAttentionNeeded && c.Model?.Id != null)
      {
        documentAttentionItemViewModels.Add(new AttentionNeededLineInput
        {
          BillItemId = c.Model.Id.Value,
          ReasonName = c.AttentionNeededReason?.Name,
          ReasonDescription = c.AttentionNeededReason?.Description,
          LineNumber = itemLineNumber,
          ItemName = c.SelectedItem?.Name
        });
      }
    }

    return AttentionNeededEntryBuilder.Build(
      TagAttention.HasAttentionNeededReason,
      Model.Id,
      Model.AttentionNeededReasonName,
      Model.AttentionNeededReasonDescription,
      Model.AttentionNeededCreatedDate,
      Model.AttentionNeededUserName,
      documentAttentionItemViewModels,
      BusinessObjectType.CustomerCredit,
      BusinessObjectType.CustomerCreditItem,
      null,
      Model.CreatedFromShippingRouteNumber,
      Model.CreatedFromShippingRouteId);
  }

  /// <summary>
  /// Applies the entries the attention dialog removed: a whole-document entry clears the header
  /// reason, a line entry clears the matching line.
  /// </summary>
  void ApplyRemovedAttentionEntries(IList<AttentionNeededEntryModel> removed)
  {
    foreach (var entry in removed)
    {
      if (entry.IsWholeBill)
      {
        Model.AttentionNeededReasonId = null;
        Model.AttentionNeededReasonName = null;
        Model.AttentionNeededReasonDescription = null;
        TagAttention.ClearHeaderAttention();
      }
      else
      {
        ClearLocalAttentionNeeded(entry.EntityId);
      }
    }

    RaiseAttentionEntriesCountChanged();
    _tagAttentionController.NotifyModelChanged(EventMessageTypes.ShowActiveAttentionChanged, Model);
  }

  private async Task OpenAttentionNeededDialog()
  {
    var result = await _tagAttentionController.OpenAttentionNeededDialog(BuildAttentionEntries(), BusinessObjectType.CustomerCredit);
    // A null or empty result means no entries were removed in the dialog, so nothing is applied.
    if (result == null || result.Count == 0)
    {
      return;
    }

    ApplyRemovedAttentionEntries(result);
  }

  #endregion

  #region IIdModel Implementation

  long? IIdModel.Id { get => Id; set => Id = value; }

  #endregion

  #region Visibility

  private void RaiseAttentionEntriesCountChanged()
  {
    RaisePropertyChanged(() => AttentionEntriesCount);
  }

  #endregion
  /// <summary>
  /// The pickup date requested for the credit's goods, as the route tag dialog sets it.
  /// </summary>
  public DateTime? RequestedPickupDate
  {
    get => Model.RequestedPickupDate;
    set => SetProperty(() => RequestedPickupDate, () => Model.RequestedPickupDate, Model, value);
  }

  private void SetRequestedPickupDate(DateTime? date)
  {
    RequestedPickupDate = date;
  }
}
