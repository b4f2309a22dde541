/*
 * Wraps one payment row of the payments summary report so a list view can show, select and mark
 * it. Nearly every property reads straight through to the row's model. Some properties repeat a
 * value under the column name the export uses. A selection change made through the selection
 * interface is reported to the parent report view model, which holds the item only through a weak
 * reference.
 */
using MireDex.Client.Attributes;
using MireDex.Client.ViewModels;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Models.Shared.Reports.Payment;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Interfaces;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Locators;
using System;
using System.Collections.Generic;

namespace OMS.ViewModels.Reports.PaymentsSummaryReport;

public class PaymentsSummaryReportItemViewModel : NotificationObject<PaymentsSummaryListItemDto>, IBaseListItemModel, ISelectableItemViewModel
{
    #region [Field(s)]

    /// <summary>
    /// Weak, so a row does not keep its parent report alive. Target reads null once the parent is
    /// collected, and the getter also gives null if no parent was ever set.
    /// </summary>
    private WeakReferenceEx<PaymentsSummaryReportViewModel> _parentViewModel;

    private bool _selected;

    #endregion

    #region [Prop(s)]

    /// <summary>
    /// Hides the base member with a typed parent, stored through the weak reference above.
    /// </summary>
    public new PaymentsSummaryReportViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<PaymentsSummaryReportViewModel>(value);
    }

    public long? Id
    {
        get => Model.Id;
        // Id is the only model value here with a setter; SetProperty writes Model.Id and raises
        // the change notice.
        set => SetProperty(() => Id, () => Model.Id, Model, value);
    }

    public DateTime? PaymentDate => Model.PaymentDate;

    public string PaymentNumber => Model.PaymentNumber;

    public decimal TotalPaymentAmount => Model.TotalPaymentAmount;

    public string CustomerName => Model.CustomerName;

    public PaymentType PaymentType => Model.PaymentType;

    public CreditCardTypes CardType => Model.CardType;

    public string CardName => Model.CardName;

    public string NumberOfPayment => Model.NumberOfPayment;

    public string AuthCode => Model.AuthCode;

    public MerchantTransactionStatus Status => Model.Status;

    public PaymentProviderType ProviderType => Model.ProviderType;

    public MerchantPaymentType? Charge => Model.Charge;

    public string CashRegisterName => Model.CashRegisterName;

    public string WarehouseName => Model.WarehouseName;

    public string UserName => Model.UserName;

    public IList<NameDto> Orders => Model.Orders;

    public ApplicationType ApplicationType => Model.ApplicationType;

    public bool Received => Model.Received;

    // The export's names of the values above.
    public decimal PaymentAmount => TotalPaymentAmount;

    public string Customer => CustomerName;

    /// <summary>
    /// The documents the payment is applied to, by name.
    /// </summary>
    public string Applied => Orders == null ? null : string.Join(", ", Orders.Select(x => x.Name));

    public string AuthorizationNumber => AuthCode;

    public PaymentProviderType Merchant => ProviderType;

    public ApplicationType CreatedFrom => ApplicationType;

    public string User => UserName;

    public string Store => WarehouseName;

    #endregion

    #region [Prop(s) - ISelectedItem]

    /// <summary>
    /// Read-only in public; it changes only through SetSelection or the interface setter below.
    /// </summary>
    public bool Selected => _selected;

    #endregion

    /// <summary>
    /// Sets the flag and notifies the view but, unlike the interface setter, does not call the
    /// parent's SelectionChanged.
    /// </summary>
    public void SetSelection(bool value)
    {
        _selected = value;
        RaisePropertyChanged(() => Selected);
    }

    /// <summary>
    /// After storing the flag this also tells the parent to recount its selection, and it skips
    /// that step if the parent is already collected.
    /// </summary>
    bool ISelectableItemViewModel.Selected { get => Selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }

    /// <summary>
    /// Received reads through to the model and has no change notice of its own, so these methods
    /// raise it after writing.
    /// </summary>
    public void SetReceived()
    {
        Model.Received = true;
        RaisePropertyChanged(() => Received);
    }
    public void SetNotReceived()
    {
        Model.Received = false;
        RaisePropertyChanged(() => Received);
    }
}
