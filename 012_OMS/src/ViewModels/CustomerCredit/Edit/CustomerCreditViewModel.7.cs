namespace OMS.ViewModels.CustomerCredit.Edit;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.CustomerCredit;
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
    headerVm.MapGroupHeaderByInvoiceReturnInfo(headerDto, headerSellingItem);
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
    // Nothing is applied when the row or its model is null or no link target is set; the caller
    // gets false.
    if (row?.Model == null || !HasSalesHistoryLinkTarget)
    {
      return false;
    }

    return await TryApplyInvoiceMetaForSalesHistoryLink(row.Model.ItemId, false);
  }

  async Task<bool> ReturnInvoice(InvoiceItemListHistoryModel row)
  {
    // As above, a null history row or a missing link target returns false without applying
    // anything.
    if (row == null || !HasSalesHistoryLinkTarget)
    {
      return false;
    }

    return await TryApplyInvoiceMetaForSalesHistoryLink(row.ItemId, true);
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
      return GetAsyncCommand(() => EmailReportCommand, EmailCurrencyReport, CanEmail);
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
    using var operation = MessageService.StartAsyncOperation(Messages.m_printing);

    // The document is saved before printing so the report is built from stored data under
    // Model.Id; if the save fails nothing is printed.
    var result = await SaveData(window, true);
    if (!result)
    {
      MessageService.EndAsyncOperationWithError(operation, Messages.m_printFailed);
      return;
    }

    // Quick print sends the job to the default printer from settings; otherwise a null printer is
    // passed to the reporting service.
    var printer = quickPrint ? Context.Settings.Printing.DefaultPrinter : null;
    if (!await ApplicationService.Instance.ReportingService.PrintCustomerCreditReport(
      Context.GetCompany(),
      Model.Id,
      printCurrency,
      printer: printer))
    {
      MessageService.EndAsyncOperationWithError(operation, Messages.m_printFailed);
      return;
    }

    MessageService.EndAsyncOperation(operation);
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

  async Task<bool> EmailReport(BaseChildControl window)
  {
    using var operaton = MessageService.StartAsyncOperation(Messages.m_printing);

    // The email report also requires a successful save first, so the attached PDF matches the
    // stored document.
    var result = await SaveData(window, true);
    if (!result)
    {
      MessageService.EndAsyncOperationWithError(operaton, Messages.m_printFailed);
      return false;
    }

    // The previous attachment stream is released before a new one is requested; the new stream is
    // kept in the field after this method returns.
    _emailFileStream?.Dispose();
    _emailFileStream = null;

    var stream = await ApplicationService.Instance.ReportingService.GetCustomerCreditStream(
      Context.User.Company, Model.Id, StreamType.Pdf);
    if (stream == null)
    {
      MessageService.ShowError("Failed to create a report.");
      return false;
    }

    _emailFileStream = stream;

    OrderEmailEntity.NoteBillTo = false;
    OrderEmailEntity.NoteShipTo = false;
    OrderEmailEntity.SignName = Context.User == null ? Context.Settings.General.SignName : Context.User.UserName;
    OrderEmailEntity.SignTitle = Context.Settings.General.SignTitle;
    // A missing order date is sent as an empty string rather than null.
    OrderEmailEntity.OrderDate = Model.OrderDate == null ? "" : Model.OrderDate.Value.ToShortDateString();
    OrderEmailEntity.PoNumber = Model.CustomerPoNumber;
    OrderEmailEntity.CompanyName = Context.GetCompany().Name;
    OrderEmailEntity.CompanyPhoneNumber = Context.GetCompany().PhoneNumber;
    OrderEmailEntity.CompanyFaxNumber = Context.GetCompany().FaxNumber;
    OrderEmailEntity.CompanyEmail = Context.GetCompany().Email;

    var emailSuccess = false;

    // show print preview (and error message) until!!!! email was send successfully or email action was cancelled
    while (!emailSuccess)
    {
      // The preview is opened only when no dialog is already active, so a retry after a send error
      // does not open a second preview.
      if (OrderService.ActiveDialog() == null)
      {
        // show print report preview
        ApplicationService.Instance.ReportingService.PreviewCustomerCreditReport(Context.User.Company, stream);
      }

      var customerFields = CreateCustomerExtendedFields(Model.BilledCustomer);
      // show dialog for adding email address and message
      var (dialogResult, notesUsedInEmail) = OrderService.ShowEmailDialog(customerFields, true, true, true, OrderEmailEntity, false, Model.Number);
      OrderService.CloseActiveDialog(ComponentModel.Shared.WindowDialogResult.None);
      // Closing or cancelling the email dialog ends the operation with an error message and
      // returns false.
      if (!dialogResult.HasValue || !dialogResult.Value)
      {
        MessageService.EndAsyncOperationWithError(operaton, Messages.m_printFailed);

        return false;
      }

      // send an email
      var saveEmailResult = await ApplicationService.Instance.ReportingService.SendCustomerCreditEmail(
        Context.User.Company,
        stream,
        OrderEmailEntity,
        DebugService.InfoTrackingActive);

      // On send errors the loop goes back to the preview and email dialog with the same
      // OrderEmailEntity, so what the user entered is kept for the retry.
      if (await CheckShowErrorMessageWithParameter(saveEmailResult.Errors))
      {
        // show error message until email was send correctly
        continue;
      }

      // A null notes flag from the dialog is stored as false.
      OrderEmailEntity.NotesUsedInEmail = notesUsedInEmail ?? false;

      // save values to customer data
      if (SaveToCustomerData)
      {
        var companySettings = Context.GetCompanySettings();

        // Save E-mail
        switch (GeneralSettings.BilledOrdersEmailLastUsed)
        {
          case 0:
            // Save Email
            Model.Company = Context.GetCompany();
            Model.SignName = Context.User == null ? Context.Settings.General.SignName : Context.User.UserName;
            Model.SignTitle = Context.Settings.General.SignTitle;
            Model.EmailAddress = SaveData(
              false, Model.BilledCustomer.EmailAddress,
              companySettings.UpdateBilledCustomerToOrders, Model.CustomerEmailAddress,
              true);

            // When this setting is on, the billed customer's address replaces the value returned
            // by SaveData just above.
            if (companySettings.UpdateBilledCustomerEmailToOrderEmail)
            {
              Model.EmailAddress = Model.BilledCustomer.EmailAddress;
              EmailCCList = EmailCCList.Trim();
            }

            Model.EmailAdditionalNotes = OrderEmailEntity.AdditionalNotes;
            Model.EmailCcList = EmailCCList;

            break;
          case 1:
            // Save Email to Project
            var project = Model.Job;
            project.Company = Context.GetCompany();
            project.SignName = Context.User == null ? Context.Settings.General.SignName : Context.User.UserName;
            project.SignTitle = Context.Settings.General.SignTitle;
            project.EmailAddress = SaveData(false, project.EmailAddress, companySettings.UpdateBilledCustomerToOrders, Model.CustomerEmailAddress);
            project.EmailAdditionalNotes = OrderEmailEntity.AdditionalNotes;
            project.EmailCcList = EmailCCList;
            break;
          case 2:
            // Save Email to Contact item
            if (ItemChildOrderContactVM?.Model == null)
            {
              break;
            }

            var itemChildOrderContactModel = ItemChildOrderContactVM.Model;

            itemChildOrderContactModel.Company = Context.GetCompany();
            itemChildOrderContactModel.SignName = Context.User == null ? Context.Settings.General.SignName : Context.User.UserName;
            itemChildOrderContactModel.SignTitle = Context.Settings.General.SignTitle;
            itemChildOrderContactModel.EmailAddress = SaveData(false, itemChildOrderContactModel.EmailAddress, companySettings.UpdateBilledCustomerToOrders, Model.CustomerEmailAddress);
            itemChildOrderContactModel.EmailAdditionalNotes = OrderEmailEntity.AdditionalNotes;
            itemChildOrderContactModel.EmailCcList = EmailCCList;
            break;
        }

        // Bill-to fields are copied back to the billed customer only when updating is enabled and
        // the user chose to use the notes in the email.
        if (companySettings.UpdateBilledCustomerToOrders && dialogResult.HasValue && dialogResult.Value &&
            notesUsedInEmail.HasValue && notesUsedInEmail.Value)
        {
          // Empty strings from the dialog are stored as null on the customer.
          Model.BilledCustomer.BillTo = OrderEmailEntity.BillTo == string.Empty ? null : OrderEmailEntity.BillTo;
          Model.BilledCustomer.BillToStreet = OrderEmailEntity.BillToStreet == string.Empty ? null : OrderEmailEntity.BillToStreet;
          Model.BilledCustomer.BillToCity = OrderEmailEntity.BillToCity == string.Empty ? null : OrderEmailEntity.BillToCity;
          Model.BilledCustomer.BillToState = OrderEmailEntity.BillToState == string.Empty ? null : OrderEmailEntity.BillToState;
          Model.BilledCustomer.BillToZip = OrderEmailEntity.BillToZip == string.Empty ? null : OrderEmailEntity.BillToZip;
        }
      }

      MessageService.EndAsyncOperation(operaton);
      MessageService.ShowMessage(Messages.m_serverCommSuccess, Messages.m_mailSent);

      return true;
    }

    return false;
  }

  async Task<bool> EmailCurrencyReport(BaseChildControl window)
  {
    using var operaton = MessageService.StartAsyncOperation(Messages.m_printing);

    var result = await SaveData(window, true);

    if (!result)
    {
      MessageService.EndAsyncOperationWithError(operaton, Messages.m_printFailed);
      return false;
    }

    _emailFileStream?.Dispose();
    _emailFileStream = null;

    var stream = await ApplicationService.Instance.ReportingService.GetCustomerCreditStream(
      Context.User.Company, Model.Id, StreamType.Pdf, true);
    if (stream == null)
    {
      MessageService.ShowError("Failed to create a report.");
      return false;
    }

    _emailFileStream = stream;

    OrderEmailEntity.NoteBillTo = false;
    OrderEmailEntity.NoteShipTo = false;
    OrderEmailEntity.SignName = Context.User == null ? Context.Settings.General.SignName : Context.User.UserName;
    OrderEmailEntity.SignTitle = Context.Settings.General.SignTitle;
    OrderEmailEntity.OrderDate = Model.OrderDate == null ? "" : Model.OrderDate.Value.ToShortDateString();
    OrderEmailEntity.PoNumber = Model.CustomerPoNumber;
    OrderEmailEntity.CompanyName = Context.GetCompany().Name;
    OrderEmailEntity.CompanyPhoneNumber = Context.GetCompany().PhoneNumber;
    OrderEmailEntity.CompanyFaxNumber = Context.GetCompany().FaxNumber;
    OrderEmailEntity.CompanyEmail = Context.GetCompany().Email;

    // include client currency email address
    OrderEmailEntity.EmailAddress = Model.EmailAddress;

    var emailSuccess = false;

    // show print preview (and error message) until!!!! email was send successfully or email action was cancelled
    while (!emailSuccess)
    {
      if (OrderService.ActiveDialog() == null)
      {
        // show print report preview
        ApplicationService.Instance.ReportingService.PreviewCustomerCreditReport(Context.User.Company, stream);
      }

      var customerFields = CreateCustomerExtendedFields(Model.BilledCustomer);
      // show dialog for adding email address and message
      var (dialogResult, notesUsedInEmail) = OrderService.ShowEmailDialog(customerFields, true, true, true, OrderEmailEntity, false, Model.Number);
      OrderService.CloseActiveDialog(ComponentModel.Shared.WindowDialogResult.None);
      if (!dialogResult.HasValue || !dialogResult.Value)
      {
        MessageService.EndAsyncOperationWithError(operaton, Messages.m_printFailed);
        return false;
      }

      // send an email
      var saveEmailResult = await ApplicationService.Instance.ReportingService.SendCustomerCreditEmail(
        Context.User.Company,
        stream,
        OrderEmailEntity,
        DebugService.InfoTrackingActive);

      if (await CheckShowErrorMessageWithParameter(saveEmailResult.Errors))
      {
        // show error message until email was send correctly
        continue;
      }

      OrderEmailEntity.NotesUsedInEmail = notesUsedInEmail ?? false;

      // save values to customer data
      if (SaveToCustomerData)
      {
        var companySettings = Context.GetCompanySettings();

        // Save E-mail
        switch (GeneralSettings.BilledOrdersEmailLastUsed)
        {
          case 0:
            // Save Email
            Model.Company = Context.GetCompany();
            Model.SignName = Context.User == null ? Context.Settings.General.SignName : Context.User.UserName;
            Model.SignTitle = Context.Settings.General.SignTitle;
            Model.EmailAddress = SaveData(
              false, Model.BilledCustomer.EmailAddress,
              companySettings.UpdateBilledCustomerToOrders, Model.CustomerEmailAddress,
              true);

            if (companySettings.UpdateBilledCustomerEmailToOrderEmail)
            {
              Model.EmailAddress = Model.BilledCustomer.EmailAddress;
              EmailCCList = EmailCCList.Trim();
            }

            Model.EmailAdditionalNotes = OrderEmailEntity.AdditionalNotes;
            Model.EmailCcList = EmailCCList;

            break;
          case 1:
            // Save Email to Project
            var project = Model.Job;
            project.Company = Context.GetCompany();
            project.SignName = Context.User == null ? Context.Settings.General.SignName : Context.User.UserName;
            project.SignTitle = Context.Settings.General.SignTitle;
            project.EmailAddress = SaveData(false, project.EmailAddress, companySettings.UpdateBilledCustomerToOrders, Model.CustomerEmailAddress);
            project.EmailAdditionalNotes = OrderEmailEntity.AdditionalNotes;
            project.EmailCcList = EmailCCList;
            break;
          case 2:
            // Save Email to Contact item
            if (ItemChildOrderContactVM?.Model == null)
            {
              break;
            }

            var itemChildOrderContactModel = ItemChildOrderContactVM.Model;

            itemChildOrderContactModel.Company = Context.GetCompany();
            itemChildOrderContactModel.SignName = Context.User == null ? Context.Settings.General.SignName : Context.User.UserName;
            itemChildOrderContactModel.SignTitle = Context.Settings.General.SignTitle;
            itemChildOrderContactModel.EmailAddress = SaveData(false, itemChildOrderContactModel.EmailAddress, companySettings.UpdateBilledCustomerToOrders, Model.CustomerEmailAddress);
            itemChildOrderContactModel.EmailAdditionalNotes = OrderEmailEntity.AdditionalNotes;
            itemChildOrderContactModel.EmailCcList = EmailCCList;
            break;
        }

        if (companySettings.UpdateBilledCustomerToOrders && dialogResult.HasValue && dialogResult.Value &&
            notesUsedInEmail.HasValue && notesUsedInEmail.Value)
        {
          Model.BilledCustomer.BillTo = OrderEmailEntity.BillTo == string.Empty ? null : OrderEmailEntity.BillTo;
          Model.BilledCustomer.BillToStreet = OrderEmailEntity.BillToStreet == string.Empty ? null : OrderEmailEntity.BillToStreet;
          Model.BilledCustomer.BillToCity = OrderEmailEntity.BillToCity == string.Empty ? null : OrderEmailEntity.BillToCity;
          Model.BilledCustomer.BillToState = OrderEmailEntity.BillToState == string.Empty ? null : OrderEmailEntity.BillToState;
          Model.BilledCustomer.BillToZip = OrderEmailEntity.BillToZip == string.Empty ? null : OrderEmailEntity.BillToZip;
        }
      }

      MessageService.EndAsyncOperation(operaton);
      MessageService.ShowMessage(Messages.m_serverCommSuccess, Messages.m_mailSent);
      return true;
    }

    return false;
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
    var result = await _tagAttentionController.RemoveLineAttentionNeeded(entityId, itemType);
    // A null result from the controller means nothing was removed; the attention visibility is
    // then left unchanged.
    if (result == null)
    {
      return false;
    }

    // Document-level attention visibility is reloaded only after a successful removal, so it
    // reflects the lines still flagged.
    Model.AttentionItemsVisibility =
      await _tagAttentionController.GetItemsVisibility(Model.Id, BusinessObjectType.CustomerCredit);

    return true;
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
  private void SetRequestedPickupDate(DateTime? date)
  {
    RequestedPickupDate = date;
  }
}
