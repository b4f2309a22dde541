/*
 * Holds one selectable row of an uploaded invoice list, with a selection flag and an item name
 * validated by a required rule and an action rule named "ValidateItem". The Selected setter goes
 * through SetProperty, while SetSelectionInternal writes the field directly and only raises the
 * change notification. CanSave accepts the row only when ItemName has non-whitespace text.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Models.Shared.Invoice.CreateNewInvoice.Params;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.Orders;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Shared.Common.Enums;
using OMS.Core.Base;
using OMS.Domain.Models.Invoice;
using OMS.Resources;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Invoice.ExcelUpload;

public class InvoicesUploadItemViewModel : EditViewModel<InvoiceInfoModel>, ISelectableItemViewModel
{
    private long? _itemId;
    private bool _selected;
    private string _itemName;
    public InvoicesUploadItemViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger)
        : base(validationManager, viewParams, navigationManager, messenger)
    {
    }

    public InvoicesUploadPanelViewModel ParentViewModel { get; set; }

    public long? ItemId
    {
        get { return _itemId; }
    }

    public bool Selected
    {
        get { return _selected; }
        set => SetProperty(() => Selected, ref _selected, value);
    }

    [RequiredRule(Order = 1)]
    [ActionRule(Order = 2, Action = "ValidateItem", ErrorMessageCode = "v_RequiredMessage", ValidateNullValue = true)]
    public string ItemName
    {
        get { return _itemName; }
    }

    /// <summary>
    /// Lets other code change the selection through the backing field instead of the SetProperty
    /// path, while bound views still receive the notification.
    /// </summary>
    public void SetSelectionInternal(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    public bool CanSave()
    {
        return !string.IsNullOrWhiteSpace(ItemName);
    }

    protected override Task<bool> InitializeInternal()
    {
        // Runs the item check before the base initialization; its result is not kept here.
        ValidateItem();
        return base.InitializeInternal();
    }

    /// <summary>
    /// The validation rule on ItemName refers to this method by name; it returns true only while
    /// ItemId has no value.
    /// </summary>
    private bool ValidateItem()
    {
        return !ItemId.HasValue;
    }
}
