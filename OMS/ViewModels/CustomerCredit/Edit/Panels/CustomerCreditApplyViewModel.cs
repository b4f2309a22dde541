/*
 * Spreads a customer credit over the customer's open invoices and returns how much goes to each
 * one. InitData wraps each invoice in an OpenInvoiceViewModel and pre-fills amounts in list order
 * until the credit runs out. UpdateTotal recomputes totals from the selected rows and checks them
 * against CreditAmount. Save writes an invoice-id-to-amount dictionary to
 * ViewParams["OutputParameter"], Skip writes an empty one and Cancel writes nothing. All three
 * close the panel.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using OMS.Domain.Models.CustomerCredit;
using System.Windows;
using MireDex.Client.Attributes;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Navigation;
using OMS.Domain.Models.Invoice;
using OMS.Remote;
using OMS.Shared.Common;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.CustomerCredit.Edit.Panels;

public class CustomerCreditApplyViewModel : DetailedPanelViewModel<CustomerInvoiceInfoModel>
{
    #region private properties

    private bool _isShowing;
    private readonly NavigationExplorer _navigationExplorer;
    private ObservableRangeCollection<OpenInvoiceViewModel> _invoices;
    private decimal _creditAmount;
    private decimal _totalInvoices;
    private decimal _totalApplied;
    /// <summary>
    /// Held weakly, so the panel does not keep the parent alive. Target is null once the parent is
    /// collected or if it was never set.
    /// </summary>
    private WeakReferenceEx<CustomerCreditViewModel> _parentViewModel;

    #endregion

    #region ctor

    public CustomerCreditApplyViewModel(IValidationManager validationManager, ViewParams viewParams,
        NavigationExplorer navigationExplorer, Messenger messenger ,NavigationManager navigationManager) : base(validationManager,
        viewParams, navigationManager, messenger)
    {
        _navigationExplorer = navigationExplorer;
    }

    #endregion

    #region commands

    public DelegateCommand CancelCommand => GetCommand(() => CancelCommand, Cancel);

    public DelegateCommand SkipCommand => GetCommand(() => SkipCommand, Skip);

    public DelegateCommand OpenCustomerSaleOrdersCommand => GetCommand(() => OpenCustomerSaleOrdersCommand, OpenCustomerSaleOrders);

    public DelegateCommand OpenCustomerInvoicesCommand => GetCommand(() => OpenCustomerInvoicesCommand, OpenCustomerInvoices);

    #endregion

    #region props

    public CustomerCreditViewModel ParentViewModel
    {
        get => _parentViewModel?.Target;
        set => _parentViewModel = new WeakReferenceEx<CustomerCreditViewModel>(value);
    }

    public ObservableRangeCollection<OpenInvoiceViewModel> Invoices
    {
        get => _invoices;
        set => _invoices = value;
    }

    public bool IsShowing
    {
        get => _isShowing;
        set => _isShowing = value;
    }

    public decimal CreditAmount
    {
        get => _creditAmount;
        set => _creditAmount = value;
    }

    public decimal? OpenBalance => Model?.OpenBalance;
    
    public long? OpenSaleOrdersCount => Model?.OpenSaleOrderCount;

    public string Phone => Model?.Phone;

    public string Email => Model?.Email;

    public decimal? TotalCredit => Model?.TotalCredit;

    public decimal TotalInvoices
    {
        get => _totalInvoices;
        set => _totalInvoices = value;
    }

    /// <summary>
    /// Validation fails when the summed applied amount exceeds CreditAmount.
    /// </summary>
    [LessThanOrEqualsNumericRule(OppositeProperty = nameof(CreditAmount), ErrorMessage = "Amount Applied could not be more than Credit Amount")]
    public decimal TotalApplied
    {
        get => _totalApplied;
        set => SetProperty(() => TotalApplied, ref _totalApplied, value);
    }

    /// <summary>
    /// Totals cover only selected rows, and a selected row with no AmountApplied counts as zero.
    /// TotalApplied is checked against its rule explicitly before all properties are raised again.
    /// </summary>
    public void UpdateTotal()
    {
        var selectedInvoices = Invoices.Where(x => x.Selected).ToList();
        
        TotalInvoices = selectedInvoices.Sum(x => x.OpenBalance);
        TotalApplied = selectedInvoices.Sum(x => x.AmountApplied.GetValueOrDefault());
        
        Validate(() => TotalApplied);
        RaisePropertiesChanged();
    }

    #endregion
    
    #region methods

    protected override Task InitData(object param)
    {
        Model = (CustomerInvoiceInfoModel)param;
        
        // A missing TotalCredit becomes a credit of zero.
        CreditAmount = TotalCredit.GetValueOrDefault();
        
        Invoices = new ObservableRangeCollection<OpenInvoiceViewModel>(Model.Invoices.Select(x =>
        {
            var invoice = DependencyLocatorBase.DependencyContainer.Resolve<OpenInvoiceViewModel>();
            invoice.ParentViewModel = this;
            invoice.Model = x;
            // The row's pass-through properties read Model, so it is assigned before Initialize
            // and before OpenBalance is used below.
            invoice.Initialize();
            return invoice;
        }));

        // Example: a credit of 100 over open balances of 60 and 70 applies 60, then 40, and the
        // loop stops with 0 left. Invoices after that point stay unselected. With a credit of 0,
        // the first invoice is selected with 0 applied and the loop stops. If the credit exceeds
        // all balances, every invoice is paid in full and the rest of the credit stays unapplied.
        var remainingAmount = CreditAmount;
        foreach (var invoice in Invoices)
        {
            invoice.Selected = true;
            invoice.AmountApplied = remainingAmount > invoice.OpenBalance ? invoice.OpenBalance : remainingAmount;

            remainingAmount -= invoice.AmountApplied.Value;
            
            if (remainingAmount == decimal.Zero)break;
        }
        
        UpdateTotal();
        RaisePropertiesChanged();
        
        return Task.CompletedTask;
    }

    protected override void ClearDataInternal()
    {
        Model = null;
        Invoices = null;
    }

    protected override Task Save()
    {
        // Only selected rows with a positive amount are kept, keyed by invoice Id. A null Id or a
        // repeated Id makes the conversion throw.
        ViewParams["OutputParameter"] =
            Invoices
                .Where(x => x.Selected && x.AmountApplied is > 0)
                .ToDictionary(x => x.Id.Value, c => c.AmountApplied.Value);
        ClosePanel();
        // Unlike Skip, Save also raises the saved notification after the panel closes.
        InvokeSaved();
        return Task.CompletedTask;
    }

    protected override bool CanSave()
    {
        // This reads as: Invoices is null, or every row passes validation and the applied total
        // fits within the credit. Only in those cases does the base check decide.
        if (Invoices == null
            || Invoices.All(x => x.Validate() != ValidationResult.Fail) && TotalApplied <= CreditAmount)
            return base.CanSave();
        return false;
    }

    protected override void ClosePanel()
    {
        IsShowing = false;
        base.ClosePanel();
    }

    protected override void DestroyInternal()
    {
        base.DestroyInternal();
        ParentViewModel = null;
    }

    /// <summary>
    /// Writes an empty allocation, so the caller still receives a result, but closes without the
    /// saved notification.
    /// </summary>
    private void Skip()
    {
        ViewParams["OutputParameter"] = new Dictionary<long, decimal>();
        ClosePanel();
    }

    private void Cancel()
    {
        ClosePanel();
    }
    
    private void OpenCustomerSaleOrders()
    {
        // Both navigation commands read the customer from the parent, so ParentViewModel must be
        // set and still alive.
        ViewParams["Customer"] = ParentViewModel.SelectedCustomer;
        _navigationExplorer.ShowSaleOrders();
    }
    
    private void OpenCustomerInvoices()
    {
        ViewParams["OpenInvoiceCustomerId"] = ParentViewModel.SelectedCustomer.Id;
        _navigationExplorer.ShowInvoices();
    }

    #endregion
}
