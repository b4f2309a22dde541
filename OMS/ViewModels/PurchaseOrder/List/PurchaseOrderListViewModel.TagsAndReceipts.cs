/*
 * Extends the purchase order list view model with several jobs: related-order tooltips for the
 * visible page, building row view models from search results, bulk email, tag and
 * attention-needed-reason counters, tag assignment, user tasks and item receipts. The methods
 * share the list's Items, Filter and SelectedModel, and most of them use the checked rows or fall
 * back to the focused one. Inputs for screens and dialogs go into ViewParams before the matching
 * _navigationExplorer call, so those keys must be written first. The tag and reason counter
 * refreshes return early on an empty list, so LoadPurchaseOrderTags and LoadAttentionNeededReasons
 * must have filled Tags and AttentionNeededReasons first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using Microsoft.VisualStudio.Threading;
using OMS.Controls.Helpers.HotKeys;
using OMS.Core.Base.Security;
using OMS.Domain.Models.PurchaseOrders;
using OMS.Domain.Models.UserTask;
using OMS.Helpers;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.AttentionNeededReason;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Filter.PurchaseOrder;
using OMS.Models.Shared.Messaging;
using OMS.Navigation;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.View.Email.Models;
using OMS.View.Email.ViewModels;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Item;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.PurchaseOrder;
using OMS.ViewModels.Core.Helpers;

namespace OMS.ViewModels.PurchaseOrder.List;
using Dictionary = OMS.Resources.Dictionary;

public partial class PurchaseOrderListViewModel : ListViewModel<PurchaseOrderListItemModel, PurchaseOrderFilter, PurchaseOrderListItemViewModel>, IListViewModelWithStatuses
{
  /// <summary>
  /// Sets RelatedOrderTooltip on the rows of the current page from related-order states loaded from
  /// the service; rows the service reports nothing for are left with a null tooltip.
  /// </summary>
  private async Task LoadRelatedOrderIndicators()
  {
    // The generation value is read before any await so it can be compared after the service call;
    // if the field has changed by then, the reply is dropped rather than written onto the rows.
    int generation = this._relatedOrderLoadGeneration;
    // The page is taken from Items using the filter's paging values, for example Skip 50 and Take
    // 25 give the 51st to 75th rows; rows without an Id are left out because the service is
    // queried by Id.
    List<PurchaseOrderListItemViewModel> pageRows = this.Items.Skip<PurchaseOrderListItemViewModel>((int) this.Filter.Skip).Take<PurchaseOrderListItemViewModel>((int) this.Filter.Take).Where<PurchaseOrderListItemViewModel>((Func<PurchaseOrderListItemViewModel, bool>) (x =>
    {
      long? id = x.Id;
      return id.HasValue;
    })).ToList<PurchaseOrderListItemViewModel>();
    if (pageRows.Count == 0)
      return;
    // Tooltips are cleared before the call, so a reply that is empty, null or out of date still
    // leaves no tooltip from an earlier load.
    foreach (PurchaseOrderListItemViewModel row in pageRows)
      row.RelatedOrderTooltip = (string) null;
    IList<OrderRelatedStateDto> states = await this._purchaseOrderService.LoadRelatedOrderStates((IList<long>) pageRows.Select<PurchaseOrderListItemViewModel, long>((Func<PurchaseOrderListItemViewModel, long>) (x =>
    {
      long? id = x.Id;
      return id.Value;
    })).ToList<long>());
    if (generation != this._relatedOrderLoadGeneration || states == null || states.Count == 0)
      return;
    // Grouping first keeps ToDictionary from throwing when two rows share an Id; only the first
    // row with that Id gets the tooltip.
    Dictionary<long, PurchaseOrderListItemViewModel> dictionary = pageRows.GroupBy<PurchaseOrderListItemViewModel, long>((Func<PurchaseOrderListItemViewModel, long>) (x =>
    {
      long? id = x.Id;
      return id.Value;
    })).ToDictionary<IGrouping<long, PurchaseOrderListItemViewModel>, long, PurchaseOrderListItemViewModel>((Func<IGrouping<long, PurchaseOrderListItemViewModel>, long>) (x => x.Key), (Func<IGrouping<long, PurchaseOrderListItemViewModel>, PurchaseOrderListItemViewModel>) (x => x.First<PurchaseOrderListItemViewModel>()));
    foreach (OrderRelatedStateDto state in (IEnumerable<OrderRelatedStateDto>) states)
    {
      PurchaseOrderListItemViewModel row;
      // States whose OrderId is not on this page are skipped.
      if (dictionary.TryGetValue(state.OrderId, out row))
        row.RelatedOrderTooltip = OMS.ViewModels.SaleOrder.Managers.RelatedOrderDecisions.ListIndicatorTooltip(state.RelatedOrderState, OMS.Resources.Dictionary.l_relatedSaleOrder);
    }
  }

  /// <summary>
  /// Lazy iterator: a new row view model is resolved for each model every time the sequence is
  /// enumerated. ParentViewModel is set before Model so the row already has its parent when its
  /// model is set.
  /// </summary>
  protected override IEnumerable<PurchaseOrderListItemViewModel> MapSearchResultToItems(
    IEnumerable<PurchaseOrderListItemModel> items)
  {
    foreach (PurchaseOrderListItemModel listItemModel in items)
    {
      PurchaseOrderListItemViewModel itemViewModel = DependencyLocatorBase.Resolve<PurchaseOrderListItemViewModel>();
      itemViewModel.ParentViewModel = this;
      itemViewModel.Model = listItemModel;
      yield return itemViewModel;
    }
  }

  /// <summary>
  /// Builds one email entry per checked order that has an Id; if none are checked, the focused row
  /// is used, and with neither a message is shown and no dialog opens.
  /// </summary>
  protected void ShowSendEmailsDialog()
  {
    List<BulkSendEmailOrderModel> list = this.Items.Where<PurchaseOrderListItemViewModel>((Func<PurchaseOrderListItemViewModel, bool>) (x =>
    {
      if (x.Selected)
      {
        long? id = x.Id;
        if (id.HasValue)
          return true;
      }
      return false;
    })).Select<PurchaseOrderListItemViewModel, BulkSendEmailOrderModel>((Func<PurchaseOrderListItemViewModel, BulkSendEmailOrderModel>) (x =>
    {
      long? vendorId = x.VendorId;
      string vendorName = x.VendorName;
      long? id = x.Id;
      long orderId = id.Value;
      return new BulkSendEmailOrderModel()
      {
        OwnerId = vendorId.Value,
        OwnerName = vendorName,
        OrderId = orderId,
        OrderNumber = x.PONumber,
        OrderIsInvalid = x.Model.HasValidationErrors
      };
    })).ToList<BulkSendEmailOrderModel>();
    long? selectedId;
    if (!list.Any<BulkSendEmailOrderModel>())
    {
      if (this.SelectedModel != null)
      {
        long? vendorId = this.SelectedModel.VendorId;
        string vendorName = this.SelectedModel.VendorName;
        selectedId = this.SelectedModel.Id;
        long orderId = selectedId.Value;
        BulkSendEmailOrderModel sendEmailOrderModel = new BulkSendEmailOrderModel();
        sendEmailOrderModel.OwnerId = vendorId.Value;
        sendEmailOrderModel.OwnerName = vendorName;
        sendEmailOrderModel.OrderId = orderId;
        sendEmailOrderModel.OrderNumber = this.SelectedModel.PONumber;
        sendEmailOrderModel.OrderIsInvalid = this.SelectedModel.Model.HasValidationErrors;
        list.Add(sendEmailOrderModel);
      }
      else
      {
        this._messageDialog.Show(Dictionary.m_atleastOnePOMustBeSelected);
        return;
      }
    }
    // The bucket picks the preset template: no bucket or any bucket other than All and Draft gives
    // POSent, Draft gives PORequest, and All gives null so no template action is preset.
    PurchaseOrderBucket? selectedBucket = this.SelectedBucket;
    EmailTemplateActionType? emailTemplateActionType;
    if (!selectedBucket.HasValue)
      emailTemplateActionType = EmailTemplateActionType.POSent;
    else if (selectedBucket.Value == PurchaseOrderBucket.All)
      emailTemplateActionType = null;
    else if (selectedBucket.Value == PurchaseOrderBucket.Draft)
      emailTemplateActionType = EmailTemplateActionType.PORequest;
    else
      emailTemplateActionType = EmailTemplateActionType.POSent;
    this.BulkSendEmailDialog.Show(new BulkSendEmailModel()
    {
      Orders = (IEnumerable<BulkSendEmailOrderModel>) list,
      ObjectType = BusinessObjectType.PurchaseOrder,
      EmailTemplateActionType = emailTemplateActionType
    });
  }

  /// <summary>
  /// The loaded counters are both stored in Counters and passed to MapCounters.
  /// </summary>
  protected override async Task RefreshCounters()
  {
    PurchaseOrderCounters purchaseOrderCounters = await this._purchaseOrderService.LoadCounters(this.Filter);
    this.Counters = purchaseOrderCounters;
    this.MapCounters(purchaseOrderCounters);
  }

  /// <summary>
  /// Builds the tag filter list from the active purchase order tags; a null service result counts
  /// as an empty list.
  /// </summary>
  private async Task LoadPurchaseOrderTags()
  {
    List<SelectableViewModel<DocumentTagDto>> list = ((IEnumerable<DocumentTagDto>) await this._documentTagService.GetAll(BusinessObjectType.PurchaseOrder) ?? (IEnumerable<DocumentTagDto>) new List<DocumentTagDto>()).Where<DocumentTagDto>((Func<DocumentTagDto, bool>) (t => !t.Inactive)).Select<DocumentTagDto, SelectableViewModel<DocumentTagDto>>((Func<DocumentTagDto, SelectableViewModel<DocumentTagDto>>) (t => new SelectableViewModel<DocumentTagDto>()
    {
      Value = t,
      IsNotNeedRefresh = true
    })).ToList<SelectableViewModel<DocumentTagDto>>();
    // A "no tag" entry with Id -1 is always appended last, so Tags has at least one item even when
    // no tags exist. Its name comes from the form builder settings.
    SelectableViewModel<DocumentTagDto> orderTagsItemViewModel = new SelectableViewModel<DocumentTagDto>();
    DocumentTagDto noTagDto = new DocumentTagDto();
    noTagDto.Id = -1L;
    noTagDto.Name = this._formBuilderSettingsManager.GetNoTagFilterName(BusinessObjectType.PurchaseOrder);
    noTagDto.BusinessObjectType = BusinessObjectType.PurchaseOrder;
    orderTagsItemViewModel.Value = noTagDto;
    orderTagsItemViewModel.IsNotNeedRefresh = true;
    list.Add(orderTagsItemViewModel);
    this.Tags = new ObservableCollection<SelectableViewModel<DocumentTagDto>>((IEnumerable<SelectableViewModel<DocumentTagDto>>) list);
  }

  /// <summary>
  /// Take is int.MaxValue so every reason for purchase orders comes back in one page; a null result
  /// becomes an empty list.
  /// </summary>
  private async Task LoadAttentionNeededReasons()
  {
    List<SelectableViewModel<AttentionNeededReasonListItemDto>> list = ((IEnumerable<AttentionNeededReasonListItemDto>) await this._attentionNeededReasonService.Search(new AttentionNeededReasonFilter()
    {
      BusinessObjectType = BusinessObjectType.PurchaseOrder,
      Skip = 0L,
      Take = (long) int.MaxValue
    }) ?? (IEnumerable<AttentionNeededReasonListItemDto>) new List<AttentionNeededReasonListItemDto>()).Select<AttentionNeededReasonListItemDto, SelectableViewModel<AttentionNeededReasonListItemDto>>((Func<AttentionNeededReasonListItemDto, SelectableViewModel<AttentionNeededReasonListItemDto>>) (r => new SelectableViewModel<AttentionNeededReasonListItemDto>()
    {
      Value = r,
      IsNotNeedRefresh = true
    })).ToList<SelectableViewModel<AttentionNeededReasonListItemDto>>();
    this.AttentionNeededReasons = new ObservableCollection<SelectableViewModel<AttentionNeededReasonListItemDto>>((IEnumerable<SelectableViewModel<AttentionNeededReasonListItemDto>>) list);
  }

  /// <summary>
  /// Matches the tag counters loaded for the current Filter to the entries in Tags by Id. A tag
  /// missing from the reply gets 0, and the Id -1 entry gets a count only if the reply has an entry
  /// with Id -1. A null reply leaves the old counts as they are.
  /// </summary>
  public async Task RefreshTagCounters()
  {
    if (this.Tags == null || this.Tags.Count == 0)
      return;
    IList<DocumentTagCounterDto> counters = await this._purchaseOrderService.LoadTagCounters(this.Filter);
    if (counters == null)
      return;
    foreach (SelectableViewModel<DocumentTagDto> tag in (Collection<SelectableViewModel<DocumentTagDto>>) this.Tags)
    {
      DocumentTagCounterDto documentTagCounterDto = counters.FirstOrDefault<DocumentTagCounterDto>((Func<DocumentTagCounterDto, bool>) (c => c.Id == tag.Value?.Id));
      tag.Counter = (long) (documentTagCounterDto?.Count ?? 0);
    }
  }

  /// <summary>
  /// Works like RefreshTagCounters, but for attention-needed reasons: counts are matched by Id, a
  /// reason missing from the reply gets 0, and a null reply changes nothing.
  /// </summary>
  public async Task RefreshAttentionNeededReasonCounters()
  {
    if (this.AttentionNeededReasons == null || this.AttentionNeededReasons.Count == 0)
      return;
    IList<NameCountDto> counters = await this._purchaseOrderService.LoadAttentionNeededReasonCounters(this.Filter);
    if (counters == null)
      return;
    foreach (SelectableViewModel<AttentionNeededReasonListItemDto> reason in (Collection<SelectableViewModel<AttentionNeededReasonListItemDto>>) this.AttentionNeededReasons)
    {
      NameCountDto nameCountDto = counters.FirstOrDefault<NameCountDto>((Func<NameCountDto, bool>) (c => c.Id == reason.Value?.Id));
      reason.Counter = (long) (nameCountDto?.Count ?? 0);
    }
  }

  /// <summary>
  /// Tags can be assigned in bulk when at least one row is checked or a row is focused.
  /// </summary>
  private bool CanBulkAssignTag()
  {
    return this.Items != null && (this.Items.Any<PurchaseOrderListItemViewModel>((Func<PurchaseOrderListItemViewModel, bool>) (x => x.Selected)) || this.SelectedModel != null);
  }

  /// <summary>
  /// Collects the Ids of the given orders and passes them to AssignTagToIds; a null or empty list,
  /// or orders that all lack an Id, end the method without opening the dialog.
  /// </summary>
  private async Task AssignTagInternal(IList<PurchaseOrderListItemModel> purchaseOrders)
  {
    if (purchaseOrders == null || purchaseOrders.Count == 0)
      return;
    List<long> list = purchaseOrders.Where<PurchaseOrderListItemModel>((Func<PurchaseOrderListItemModel, bool>) (x =>
    {
      long? id = x.Id;
      return id.HasValue;
    })).Select<PurchaseOrderListItemModel, long>((Func<PurchaseOrderListItemModel, long>) (x =>
    {
      long? id = x.Id;
      return id.Value;
    })).ToList<long>();
    if (list.Count == 0)
      return;
    // When exactly one Id remains, the PO number of the first order in the list is passed so the
    // dialog can show it; otherwise null is passed.
    string singleEntityNumber = list.Count == 1 ? purchaseOrders[0].PONumber : (string) null;
    await this.AssignTagToIds((IList<long>) list, singleEntityNumber);
  }

  /// <summary>
  /// Clears the search view model's parent link and disposes the hot key service before the base
  /// teardown runs.
  /// </summary>
  protected override void DestroyInternal()
  {
    this.SearchItemViewModel.ParentViewModel = (ListViewModel<OMS.Domain.Models.PurchaseOrders.PurchaseOrderListItemModel, PurchaseOrderFilter, PurchaseOrderListItemViewModel>) null;
    this._hotKeysService.Dispose();
    base.DestroyInternal();
  }

  /// <summary>
  /// Opens the user task editor with a new task linked to the focused order by its Id and PO
  /// number; Id is set to null in ViewParams and the task model is passed as InputModel.
  /// </summary>
  protected override void AddUserTask()
  {
    PurchaseOrderListItemViewModel selectedModel = this.SelectedModel;
    UserTaskModel userTaskModel = new UserTaskModel();
    userTaskModel.EntityType = UserTaskEntityType.PurchaseOrders;
    NameDto taskEntity = new NameDto();
    long? orderId = selectedModel.Id;
    taskEntity.Id = orderId;
    string poNumber = selectedModel.PONumber;
    taskEntity.Name = poNumber;
    userTaskModel.TaskEntity = taskEntity;
    this.ViewParams["Id"] = null;
    this.ViewParams["InputModel"] = (object) userTaskModel;
    this._navigationExplorer.ShowUserTaskEdit();
  }

  /// <summary>
  /// Only runs when a row is focused and the user has the assign-tag role. The checked rows are
  /// used, or the focused row if none are checked, and their non-null Ids are passed with the order
  /// type.
  /// </summary>
  private void ApplyTags()
  {
    bool canAssignTag = this._securityManager.CurrentUser.Roles.Contains(UserRoles.MANAGE_ASSIGNTAG_FORM);
    List<PurchaseOrderListItemViewModel> list = this.Items.Where<PurchaseOrderListItemViewModel>((Func<PurchaseOrderListItemViewModel, bool>) (x => x.Selected)).ToList<PurchaseOrderListItemViewModel>();
    if (this.SelectedModel == null || !canAssignTag)
      return;
    if (!list.Any<PurchaseOrderListItemViewModel>())
      list.Add(this.SelectedModel);
    this.ViewParams["Ids"] = (object) list.Where<PurchaseOrderListItemViewModel>((Func<PurchaseOrderListItemViewModel, bool>) (x =>
    {
      long? id = x.Id;
      return id.HasValue;
    })).Select<PurchaseOrderListItemViewModel, long>((Func<PurchaseOrderListItemViewModel, long>) (x =>
    {
      long? id = x.Id;
      return id.Value;
    })).ToList<long>();
    this.ViewParams["OrderType"] = (object) BusinessObjectType.PurchaseOrder;
    this._navigationExplorer.ShowAssignTagsDialog();
    // The list refresh starts right after the dialog call and is not awaited.
    base.RefreshData().Forget();
  }

  private async Task CreateReceipt()
  {
    await this.CreateReceiptInternal(false);
  }

  private async Task CreateDirectReceipt()
  {
    await this.CreateReceiptInternal(true);
  }

  /// <summary>
  /// Receipts need the command execution check for "CreateReceiptCommand" to pass. Without buckets
  /// the Received tab must be selected; with buckets the result is true when the selected bucket is
  /// New or Ready.
  /// </summary>
  private bool CanCreateReceipt()
  {
    if (!string.IsNullOrEmpty("CreateReceiptCommand") && !this._commandExecutionManager.CheckCommandCanExecute("CreateReceiptCommand"))
      return false;
    if (!this.UseBuckets)
      return this.SelectedTab == PurchaseOrderListTab.Received;
    PurchaseOrderBucket? selectedBucket = this.SelectedBucket;
    PurchaseOrderBucket purchaseOrderBucket = PurchaseOrderBucket.New;
    return selectedBucket.GetValueOrDefault() == purchaseOrderBucket & selectedBucket.HasValue || this.SelectedBucket.GetValueOrDefault() == PurchaseOrderBucket.Ready;
  }

  /// <summary>
  /// Opens the assign-tag dialog for the given orders; the list is searched again after a tag was
  /// assigned, and a cancelled dialog changes nothing.
  /// </summary>
  public async Task AssignTagToIds(IList<long> ids, string singleEntityNumber)
  {
    // The input model must be in ViewParams before the dialog is built so the dialog can read the
    // entity type, Ids and single number.
    this.ViewParams["InputModel"] = new OMS.Domain.Models.DocumentTags.AssignDocumentTagDialogInputModel
    {
      EntityType = BusinessObjectType.PurchaseOrder,
      EntityIds = ids,
      SingleEntityNumber = singleEntityNumber
    };

    // Awaiting ShowDialog waits for the dialog to close; its result carries the chosen tag plus
    // the task options.
    var result = await new OMS.View.Core.Controls.Dialog.DialogControl<OMS.Domain.Models.DocumentTags.AssignDocumentTagDialogResult>(
      typeof(OMS.UserControls.DocumentTags.Dialogs.AssignDocumentTagDialog)).ShowDialog();

    if (result?.Tag == null)
      return;

    // The dialog's Task and CompleteLinkedTasks choices are passed through unchanged with the
    // tag's Id for every Id.
    await this._documentTagWorkflowService.AssignTag(new OMS.Models.Shared.DocumentTag.AssignDocumentTagModel
    {
      EntityType = BusinessObjectType.PurchaseOrder,
      EntityIds = ids,
      DocumentTagId = result.Tag.Id,
      Task = result.Task,
      CompleteLinkedTasks = result.CompleteLinkedTasks
    });

    await this.Search();
  }

  /// <summary>
  /// Opens a receipt for the checked orders (or the focused one); directReceipt receives them in
  /// drop-ship (direct) mode. All orders must share one vendor, as one receipt is for one vendor.
  /// </summary>
  private Task CreateReceiptInternal(bool directReceipt)
  {
    // With nothing selected a message is shown and no screen opens.
    var selectedOrders = this.GetSelectedItems();

    if (selectedOrders.Count == 0)
    {
      this._messageDialog.Show(Dictionary.m_atleastOnePOMustBeSelected);
      return Task.CompletedTask;
    }

    // The first order's vendor is the reference: vendors 7, 7, 9 fail with the vendor error
    // message, while 7, 7, 7 go on with VendorId 7.
    long vendorId = selectedOrders.First().VendorId;

    if (selectedOrders.Any(x => x.VendorId != vendorId))
    {
      this._messageDialog.Show(Dictionary.m_createInvoiceVendorErrorMessage);
      return Task.CompletedTask;
    }

    // Id is cleared and the receipt parameters are stored in ViewParams before ShowItemReceipt,
    // which reads them.
    this.ViewParams["Id"] = null;
    this.ViewParams["InputParameter"] = new OMS.Domain.Models.ItemReceipt.ItemReceiptParamModel
    {
      PurchaseOrderIds = selectedOrders.Where(x => x.Id.HasValue).Select(x => x.Id!.Value).ToList(),
      ItemReceiptType = OMS.Models.Shared.Enums.ItemReceipt.ItemReceiptType.Receive,
      VendorId = vendorId,
      IsDropShipMode = directReceipt
    };

    this._navigationExplorer.ShowItemReceipt();

    // All work is synchronous, so an already completed task is returned on every path.
    return Task.CompletedTask;
  }
}
