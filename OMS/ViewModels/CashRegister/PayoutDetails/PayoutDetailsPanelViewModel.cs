/*
 * Side panel listing the checks of one register batch with their total amount. InitData takes a
 * NameDto, whose Id and Name identify the register batch, and loads the batch's checks through
 * CashRegisterService. It builds one initialized row view model per check, with each row linked
 * back to this panel. It then publishes the rows and sums their amounts. ClearDataInternal empties
 * the rows and resets the total to 0.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.CashRegister.Services;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CashRegister;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;
using System.Threading.Tasks;
using OMS.Core;

namespace OMS.ViewModels.CashRegister.PayoutDetails;

public class PayoutDetailsPanelViewModel : DetailedPanelViewModel<NameDto>
{
    private readonly MessageDialog _messageDialog;
    private readonly CashRegisterService _cashRegisterService;



    public PayoutDetailsPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, MessageDialog messageDialog, CashRegisterService cashRegisterService) : base(validationManager, viewParams, navigationManager, messenger)
    {
        _messageDialog = messageDialog;
        _cashRegisterService = cashRegisterService;
    }

    private ObservableRangeCollection<PayoutDetailsPanelItemViewModel>? _items;
    public ObservableRangeCollection<PayoutDetailsPanelItemViewModel>? Items
    {
        get => _items;
        set
        {
            _items = value;
            RaisePropertyChanged(() => Items);
        }
    }

    private decimal _totalAmount;
    public decimal TotalAmount
    {
        get => _totalAmount;
        set
        {
            _totalAmount = value;
            RaisePropertyChanged(() => TotalAmount);
        }
    }

    private bool _selectAll;
    public bool SelectAll => _selectAll;

    public void UpdateTotalAmount()
    {
        // Rows with no amount count as 0; amounts of 10.00, null and 2.50 total 12.50. Items must
        // already be set.
        TotalAmount = Items!.Sum(x => x.Amount ?? 0);
    }

    protected override async Task InitData(object? param)
    {
        if (param is NameDto reg)
        {
            // A NameDto without an Id leaves the panel unchanged and returns before command states
            // are refreshed.
            if (reg == null || reg.Id == null)
            {
                return;
            }

            Model = reg;

            // Get Register Checks by batch number
            IList<PayoutDetailsRegisterCheckDto> model = await _cashRegisterService.LoadRefundChecksByRegisterBatchNumber((long)reg.Id, reg.Name!);

            var itemsList = new List<PayoutDetailsPanelItemViewModel>();
            foreach (PayoutDetailsRegisterCheckDto checkModel in model)
            {
                // Each row comes from the dependency container. Its model and parent are set
                // before Initialize so initialization sees both.
                PayoutDetailsPanelItemViewModel item = DependencyLocatorBase.DependencyContainer.Resolve<PayoutDetailsPanelItemViewModel>();
                item.Model = checkModel;
                item.ParentViewModel = this;

                // Rows are initialized one at a time, in the order the service returned the
                // checks.
                await item.Initialize();
                itemsList.Add(item);
            }

            Items = new ObservableRangeCollection<PayoutDetailsPanelItemViewModel>(itemsList);

            // The total is computed only after Items holds the complete list.
            UpdateTotalAmount();
        }

        // Also reached when param is not a NameDto, in which case nothing is loaded.
        RaiseCanExecuteChanged();
    }

    protected override void ClearDataInternal()
    {
        // Resets the rows and the total together, leaving the panel empty.
        Items = null;
        TotalAmount = 0;
    }
}
