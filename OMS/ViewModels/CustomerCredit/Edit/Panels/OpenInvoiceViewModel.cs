/*
 * Presents one open invoice in the credit-apply panel. Its read-only fields pass straight through
 * to OpenInvoiceInfoModel, so Model must be set before any of them is read. AmountApplied is
 * stored on the model itself. Selected is a plain flag, without change notification, that the
 * parent reads when totalling and saving.
 */
using System;
using MireDex.Client.Utils;
using OMS.Domain.Models.Invoice;
using OMS.Remote;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.CustomerCredit.Edit.Panels;

public class OpenInvoiceViewModel : EditViewModel<OpenInvoiceInfoModel>, ISelectableItemViewModel
{
    #region private properties

    private bool _selected;

    #endregion

    #region ctor

    public OpenInvoiceViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationManager navigationManager, Messenger messenger) : base(
        validationManager, viewParams, navigationManager, messenger)
    {
    }

    #endregion

    #region commands

    #endregion

    #region props
    
    /// <summary>
    /// The apply panel sets this when it creates the row. It is a strong reference.
    /// </summary>
    public CustomerCreditApplyViewModel ParentViewModel { get; set; }
    
    public long? Id => Model.Id;
    
    public bool Selected
    {
        get => _selected;
        set => _selected = value;
    }

    public string InvoiceNumber  => Model.InvoiceNumber;
    
    public DateTime InvoiceDate => Model.InvoiceDate;

    public decimal OriginalAmount => Model.OriginalAmount;

    public decimal OpenBalance => Model.OpenBalance;

    /// <summary>
    /// Fails validation when the applied amount is above the invoice's open balance; an equal
    /// amount passes.
    /// </summary>
    [LessThanOrEqualsNumericRule(OppositeProperty = nameof(OpenBalance), ErrorMessage = "Value should be less than Open Balance")]
    public decimal? AmountApplied
    {
        get => Model.AmountApplied;
        set => SetProperty(() => AmountApplied, () => Model.AmountApplied, Model, value);
    }
    
    #endregion

   #region events

    #endregion
    
    #region methods
    
    #endregion
}
