/*
 * Edits the shipping and billing addresses of a point-of-sale order in a dialog that hosts two
 * address child view models. InitParameters must run first: it copies the input model into both
 * children, sets this object as their parent and then initializes, which loads and validates each
 * child. Saving can mark changed addresses to be added to the customer after asking the user, and
 * it checks that the shipping name is unique. It then returns an EditPosCustomerAddressesResult,
 * while closing returns null.
 */
using OMS.Resources;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Shared.Common.Enums;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Address;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.SaleOrder.PointOfSale.Models;
using System;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Dialogs;

public class PointOfSaleAddressesViewModel : ValidationViewModel
{
    private readonly MessageDialog _messageDialog;

    private OrderAddressEditViewModel _shippingAddressViewModel;
    private OrderAddressEditViewModel _billingAddressViewModel;
    private AddressType _selectedTab;
    /// <summary>
    /// Taken from the input model and passed unchanged into the result; nothing here edits it.
    /// </summary>
    private DateTime? _shipDate;

    public PointOfSaleAddressesViewModel(
        IValidationManager validationManager,
        NavigationManager navigationManager,
        Messenger messenger,
        ViewParams viewParams,
        OrderAddressEditViewModel shippingAddressViewModel,
        OrderAddressEditViewModel billingAddressViewModel,
        MessageDialog messageDialog) 
        : base(validationManager, navigationManager, messenger, viewParams)
    {
        ShippingAddressViewModel = shippingAddressViewModel;
        BillingAddressViewModel = billingAddressViewModel;
        _messageDialog = messageDialog;
    }

    public AsyncDelegateCommand<BaseDialogContent> SaveCommand
    {
        get => GetAsyncCommand<AsyncDelegateCommand<BaseDialogContent>, BaseDialogContent>(() => SaveCommand, Save, CanSave);
    }

    public DelegateCommand CloseDialogCommand
    {
        get => GetCommand<DelegateCommand, BaseDialogContent>(() => CloseDialogCommand, CloseDialog);
    }

    public AddressType SelectedTab => _selectedTab;

    public OrderAddressEditViewModel ShippingAddressViewModel
    {
        get => _shippingAddressViewModel;
        set => _shippingAddressViewModel = value;
    }

    public OrderAddressEditViewModel BillingAddressViewModel
    {
        get => _billingAddressViewModel;
        set => _billingAddressViewModel = value;
    }

    public DateTime? ShipDate => _shipDate;

    /// <summary>
    /// When true, CanSave always fails, so an open sale order can be viewed but not saved.
    /// </summary>
    public bool IsOpenSaleOrder { get; set; }

    /// <summary>
    /// Only the shipping child receives validation rules; the billing child keeps whatever rules it
    /// already has.
    /// </summary>
    public Task InitParameters(EditPosCustomerAddressesModel model)
    {
        _shipDate = model.ShipDate;
        IsOpenSaleOrder = model.IsOpenSaleOrder;
        ShippingAddressViewModel.InputParameter = model.ShippingAddress;
        ShippingAddressViewModel.AddressRules = model.ShippingAddressValidationSettingsRules;
        BillingAddressViewModel.InputParameter = model.BillingAddress;

        ShippingAddressViewModel.ParentViewModel = this;
        BillingAddressViewModel.ParentViewModel = this;

        return Initialize();
    }

    protected override async Task<bool> InitializeInternal()
    {
        // Children load before they are validated, and both are validated before the base
        // initialization runs.
        await ShippingAddressViewModel.Initialize();
        await BillingAddressViewModel.Initialize();

        ShippingAddressViewModel.Validate();
        BillingAddressViewModel.Validate();

        return await base.InitializeInternal();
    }

    private async Task<bool> Save(BaseDialogContent content)
    {
        // Unchanged addresses skip the question and are returned as they are.
        if (ShippingAddressViewModel.HasChanges || BillingAddressViewModel.HasChanges)
        {
            var resultMessageBox = _messageDialog.Show(Resources.Dictionary.m_WantChangeCustomerAddress, MessageType.Question, System.Windows.MessageBoxButton.YesNo);
            // Answering No still returns the edited addresses, but their NeedAddToCustomer flags
            // stay untouched.
            if (resultMessageBox == System.Windows.MessageBoxResult.Yes)
            {
                if (ShippingAddressViewModel.HasChanges)
                {
                    // Only the shipping name is checked, against the selected saved address id,
                    // which is null when none is selected; a duplicate name aborts the save and
                    // leaves the dialog open.
                    if (!await ShippingAddressViewModel.IsNameUniqueAsync(ShippingAddressViewModel.SelectedShippingAddress?.Id, ShippingAddressViewModel.Model.Name))
                    {
                        _messageDialog.Show(Resources.Dictionary.v_NameIsNotUnique, MessageType.Warning);
                        return false;
                    }
                }

                // Each address is marked for adding to the customer only if that address itself
                // changed.
                ShippingAddressViewModel.Model.NeedAddToCustomer = ShippingAddressViewModel.HasChanges;
                BillingAddressViewModel.Model.NeedAddToCustomer = BillingAddressViewModel.HasChanges;
            }
        }

        var result = new EditPosCustomerAddressesResult
        {
            ShippingAddress = ShippingAddressViewModel.Model,
            SelectedShippingAddress = ShippingAddressViewModel.SelectedShippingAddress,
            BillingAddress = BillingAddressViewModel.Model,
            ShipDate = ShipDate
        };

        content?.DialogContainer.SetResult(result);

        return true;
    }

    /// <summary>
    /// Validation reruns on every enablement check; &amp;&amp; stops early, so billing is not
    /// validated while shipping fails.
    /// </summary>
    private bool CanSave(BaseDialogContent content)
    {
        return ShippingAddressViewModel.Validate() == ValidationResult.Successful
               && BillingAddressViewModel.Validate() == ValidationResult.Successful
               && !IsOpenSaleOrder;
    }

    /// <summary>
    /// A null result lets the caller tell a close from a save, which always yields a result object.
    /// </summary>
    private void CloseDialog(BaseDialogContent content)
    {
        content?.DialogContainer.SetResult(null);
    }
}
