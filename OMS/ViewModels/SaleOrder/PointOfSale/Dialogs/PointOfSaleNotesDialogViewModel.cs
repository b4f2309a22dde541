/*
 * A dialog for editing a point-of-sale note, its primary and secondary descriptions and its tags.
 * It starts in one of two ways. If an input model is passed, its values are copied into bindable
 * properties. If only an Id and document type are passed, the note set is loaded from the service
 * for that type. ToAll is a display-only state: loading turns a note aimed at all three audiences
 * into ToAll with the individual flags cleared, and saving expands ToAll back into all three
 * flags. Saving then writes the note through the per-type service, saves a full description for a
 * sale order item, or only hands the edited model back as the dialog result.
 */
using OMS.Core.Providers;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.Note;
using OMS.Domain.Models.OrderDescription;
using OMS.Domain.Models.Orders;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Models.Shared.Notes;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.Orders.CustomerCredit;
using OMS.Remote.Services.Orders.SaleOrder;
using OMS.Remote.Services.Payment;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Notes;
using OMS.ViewModels.Notes.Interfaces;
using OMS.View.Core.Controls.Dialog;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.SaleOrder.PointOfSale.Models;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;

public class PointOfSaleNotesDialogViewModel : EditViewModel, IHaveTagsViewModel
{
    #region Commands

    public DelegateCommand ClearCommand => GetCommand<DelegateCommand>(() => ClearCommand, Clear);
    public DelegateCommand CancelDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CancelDialogCommand, CancelDialog);
    public DelegateCommand SaveDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => SaveDialogCommand, SaveDialog);
    public DelegateCommand AddTagCommand => GetCommand<DelegateCommand>(() => AddTagCommand, AddTag);
    public DelegateCommand RemoveTagCommand => GetCommand<DelegateCommand, OrderTagsViewModel>(() => RemoveTagCommand, RemoveTag);

    #endregion

    private readonly SaleOrderService _saleOrderService;
    private readonly InvoiceService _invoiceService;
    private readonly CustomerCreditService _customerCreditService;
    private readonly PaymentService _paymentService;
    private readonly CompanySettingsProvider _companySettingsProvider;
    private readonly SaleOrderItemService _saleOrderItemService;

    /// <summary>
    /// Input model from view params; when present, InitializeInternal uses it and does not load
    /// anything by Id.
    /// </summary>
    private EditPosNotesDialogModel _param;
    private OrderNoteModel _orderNote;
    private OrderDescriptionModel _description;
    private OrderDescriptionModel _secondaryDescription;
    private bool _showTags;
    private bool _tagsCharacterCasing;
    private ObservableCollection<OrderTagsViewModel> _tags;
    private bool _isNewTagFocused;
    private string _newTagText;
    /// <summary>
    /// Together with _needFullSave this picks the save path: an Id without NeedFullSave saves the
    /// note directly, while an Id with NeedFullSave on a SaleOrderItem saves the full description.
    /// </summary>
    private long? _id;
    private bool _needFullSave;
    /// <summary>
    /// Loaded note set, filled only on the Id path; direct saves send this whole object, and
    /// OrderNote is one of its Notes entries.
    /// </summary>
    private TargetNoteModel _noteModel;
    private BusinessObjectType _businessObjectType;

    public PointOfSaleNotesDialogViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, SaleOrderService saleOrderService, InvoiceService invoiceService, CustomerCreditService customerCreditService, PaymentService paymentService, CompanySettingsProvider companySettingsProvider, SaleOrderItemService saleOrderItemService) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _saleOrderService = saleOrderService;
        _invoiceService = invoiceService;
        _customerCreditService = customerCreditService;
        _paymentService = paymentService;
        _companySettingsProvider = companySettingsProvider;
        _saleOrderItemService = saleOrderItemService;
    }

    public string NewTagText { get => _newTagText; set { _newTagText = value; RaisePropertyChanged(nameof(NewTagText)); } }
    public OrderNoteModel OrderNote { get => _orderNote; set { _orderNote = value; RaisePropertyChanged(nameof(OrderNote)); } }
    public OrderDescriptionModel Description { get => _description; set { _description = value; RaisePropertyChanged(nameof(Description)); } }
    public OrderDescriptionModel SecondaryDescription { get => _secondaryDescription; set { _secondaryDescription = value; RaisePropertyChanged(nameof(SecondaryDescription)); } }
    public bool ShowTags { get => _showTags; set { _showTags = value; RaisePropertyChanged(nameof(ShowTags)); } }
    public bool TagsCharacterCasing { get => _tagsCharacterCasing; set { _tagsCharacterCasing = value; RaisePropertyChanged(nameof(TagsCharacterCasing)); } }
    public ObservableCollection<OrderTagsViewModel> Tags { get => _tags; set { _tags = value; RaisePropertyChanged(nameof(Tags)); } }
    public bool IsNewTagFocused { get => _isNewTagFocused; set { _isNewTagFocused = value; RaisePropertyChanged(nameof(IsNewTagFocused)); } }

    protected override void InitViewParamsInternal()
    {
        // Id is read only when present, so _id stays null otherwise and both the load and save
        // branches keyed on it are skipped.
        if (ViewParams.HasValue<long?>("Id")) _id = ViewParams.Get<long>("Id");
        if (ViewParams.HasValue<bool>("NeedFullSave")) _needFullSave = ViewParams.Get<bool>("NeedFullSave");
        if (ViewParams.HasValue<EditPosNotesDialogModel>("InputModel")) _param = ViewParams.Get<EditPosNotesDialogModel>("InputModel");
        // With no OrderType given, the dialog behaves as a sale order.
        if (ViewParams.HasValue<BusinessObjectType>("OrderType")) _businessObjectType = ViewParams.Get<BusinessObjectType>("OrderType");
        else _businessObjectType = BusinessObjectType.SaleOrder;
    }

    protected override async Task<bool> InitializeInternal()
    {
        await base.InitializeInternal();
        if (_param != null)
        {
            // FirstOrDefault yields null when Descriptions is null or lacks that type, so either
            // description property may be null.
            Description = _param.Descriptions?.FirstOrDefault(x => x.DescriptionType == DefaultItemDescriptionType.Primary);
            SecondaryDescription = _param.Descriptions?.FirstOrDefault(x => x.DescriptionType == DefaultItemDescriptionType.Secondary);
            OrderNote = _param.Note;
            if (OrderNote != null)
            {
                // The UI shows ToAll in place of the three flags, so they are cleared here and set
                // back to true in SaveDialog.
                if (OrderNote.ToAll) OrderNote.Internal = OrderNote.ToCustomer = OrderNote.ToVendor = false;
                // Item-level notes always start with ToCustomer checked.
                if (OrderNote.EntityType == BusinessObjectType.Item) OrderNote.ToCustomer = true;
            }

            ShowTags = _param.ShowTags;
            // The company setting is fetched only when tags are shown; otherwise
            // TagsCharacterCasing keeps its default.
            if (ShowTags) TagsCharacterCasing = (await _companySettingsProvider.Get()).TagsShouldBeDisplayedAsCaps;

            List<OrderTagsViewModel> tagsVms = new List<OrderTagsViewModel>();
            if (_param.TagModel?.Count > 0)
            {
                // Indexes are 1-based in input order, so three tags get 1, 2 and 3; AddTag
                // continues this numbering with Count + 1.
                var index = 1;
                foreach (var tagInfo in _param.TagModel)
                {
                    var tag = DependencyLocatorBase.DependencyContainer.Resolve<OrderTagsViewModel>();
                    tag.ParentViewModel = this;
                    tag.Map(tagInfo);
                    tag.Model.Index = index;
                    index++;
                    tagsVms.Add(tag);
                }

                Tags = new ObservableCollection<OrderTagsViewModel>(tagsVms);
            }
            else
            {
                Tags = new ObservableCollection<OrderTagsViewModel>();
            }
        }
        else if (_id.HasValue)
        {
            // Only these four document types have a load call here.
            switch (_businessObjectType)
            {
                case BusinessObjectType.SaleOrder:
                    _noteModel = await _saleOrderService.LoadSaleOrderNote(_id.Value);
                    break;
                case BusinessObjectType.Invoice:
                    _noteModel = await _invoiceService.LoadInvoiceNote(_id.Value);
                    break;
                case BusinessObjectType.CustomerCredit:
                    _noteModel = await _customerCreditService.LoadCustomerCreditNote(_id.Value);
                    break;
                case BusinessObjectType.Check:
                    _noteModel = await _paymentService.LoadCheckNote(_id.Value);
                    break;
            }

            // If no OrderItemInternal note exists, the Notes collection is replaced by a single
            // new internal note bound to this entity and type.
            if (_noteModel.Notes == null || _noteModel.Notes.Count == 0 || _noteModel.Notes.All(x => x.NoteReferenceType != NoteReferenceType.OrderItemInternal))
            {
                _noteModel.Notes = new ObservableCollection<OrderNoteModel>
                {
                    new OrderNoteModel
                    {
                        NoteReferenceType = NoteReferenceType.OrderItemInternal,
                        Internal = true,
                        EntityId = _id.Value,
                        EntityType = _businessObjectType
                    }
                };
            }

            var note = _noteModel.Notes.FirstOrDefault(x => x.NoteReferenceType == NoteReferenceType.OrderItemInternal);
            // A note aimed at every audience is shown as ToAll. For example, Internal, ToCustomer
            // and ToVendor all true gives ToAll true with those three cleared.
            var isAll = note.Internal && note.ToCustomer && note.ToVendor;
            if (isAll)
            {
                note.ToAll = isAll;
                note.Internal = note.ToCustomer = note.ToVendor = false;
            }
            OrderNote = note;
        }

        return true;
    }

    private void Clear()
    {
        // Only the text is cleared; the audience flags keep their values.
        OrderNote.Text = string.Empty;
    }

    private void CancelDialog(BaseDialogContent dialog)
    {
        dialog?.DialogContainer.SetResult(null);
    }

    /// <summary>
    /// Runs as a command handler; the dialog result is set only after the awaited saves complete.
    /// </summary>
    private async void SaveDialog(BaseDialogContent dialog)
    {
        if (OrderNote != null)
        {
            OrderNote.Changed = true;
            // Reverses the load mapping: ToAll turns on all three audience flags, and ToAll itself
            // is left as it is.
            if (OrderNote.ToAll) OrderNote.Internal = OrderNote.ToCustomer = OrderNote.ToVendor = true;
            // SaleOrderItem has no case here, so an Id without NeedFullSave on that type saves
            // nothing at this step and only returns the result.
            if (_id.HasValue && !_needFullSave)
            {
                switch (_businessObjectType)
                {
                    case BusinessObjectType.Invoice:
                        await _invoiceService.SaveInvoiceNote(_noteModel);
                        break;
                    case BusinessObjectType.CustomerCredit:
                        await _customerCreditService.SaveCustomerCreditNote(_noteModel);
                        break;
                    case BusinessObjectType.SaleOrder:
                        await _saleOrderService.SaveSaleOrderNote(_noteModel);
                        break;
                    case BusinessObjectType.Check:
                        await _paymentService.SaveCheckNote(_noteModel);
                        break;
                }
            }

        }
        
        // Tags with empty text are dropped; a null Tags collection gives a null TagModel.
        var tags = Tags?.Where(x => !string.IsNullOrEmpty(x.Text)).Select(c => c.Model).ToList();
        // Descriptions always holds two entries, primary then secondary, and either may be null.
        var result = new EditPosNotesDialogModel
        {
            Note = OrderNote,
            Descriptions = new List<OrderDescriptionModel> { Description, SecondaryDescription },
            TagModel = tags
        };
        // A full save sends the note, descriptions and tags in one call, and the tags the service
        // returns replace those in the result.
        if (_id.HasValue && _needFullSave && _businessObjectType == BusinessObjectType.SaleOrderItem)
        {
            var modifiedTags = await _saleOrderItemService.SaveFullDescription(new FullDescriptionModel
            {
                Id = _id.Value,
                Notes = new List<OrderNoteModel> { result.Note },
                Descriptions = result.Descriptions,
                Tags = result.TagModel
            });
            result.TagModel = modifiedTags.Tags;
        }

        // Save always ends by handing the result to the dialog, while cancel hands back null.
        dialog?.DialogContainer.SetResult(result);
    }

    #region Tags
    private void RemoveTag(OrderTagsViewModel model)
    {
        // When the last tag is removed, focus returns to the new-tag input, and
        // RaiseCanExecuteChanged refreshes command availability.
        Tags.Remove(model);
        if (Tags.Count == 0)
        {
            IsNewTagFocused = true;
        }
        this.RaiseCanExecuteChanged();
    }

    public void AddTag()
    {
        // Null or empty input adds nothing.
        if (string.IsNullOrEmpty(NewTagText))
        {
            return;
        }
        var newTag = DependencyLocatorBase.DependencyContainer.Resolve<OrderTagsViewModel>();
        newTag.Model = new TagModel();
        // The new index follows Count + 1, so with two tags present the new one gets 3.
        newTag.Model.Index = Tags.Count + 1;
        newTag.ParentViewModel = this;
        // Text is trimmed before it is stored on the model.
        newTag.Model.Text = NewTagText.Trim();
        newTag.Model.InternalId = Guid.Empty;
        Tags.Add(newTag);
        // The input is cleared and refocused so tags can be typed one after another.
        _newTagText = null;
        RaisePropertyChanged(nameof(NewTagText));
        IsNewTagFocused = true;
    }
    #endregion
}
