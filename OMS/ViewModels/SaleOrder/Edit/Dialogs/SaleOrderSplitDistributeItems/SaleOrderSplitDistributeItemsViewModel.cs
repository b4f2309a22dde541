/*
 * Dialog for choosing how an item quantity is distributed across company sizes. InitializeInternal
 * builds one row per CompanySize enum member, and each row points back to the dialog. Changing the
 * mode or any row's value runs ValidateItems, which revalidates all rows and refreshes the
 * commands, so the set-quantity command is enabled only while no row has errors. Confirming closes
 * the dialog with a DistributeQtyResult, and closing closes it with a null result. Each command
 * receives the dialog content as its parameter, and the result is set on that dialog's container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Models.Shared.Customer;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.SaleOrder.Edit.Dialogs.SaleOrderSplitDistributeItems.Models;

namespace OMS.ViewModels.SaleOrder.Edit.Dialogs.SaleOrderSplitDistributeItems;

public class SaleOrderSplitDistributeItemsViewModel : BaseViewModel
{
    private DistributeQtyType _distributeQtyType;
    
    public SaleOrderSplitDistributeItemsViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams)
        : base(navigationManager, messenger, viewParams)
    {
    }
    
    
    /// <summary>
    /// Null until InitializeInternal builds the rows.
    /// </summary>
    public IList<SaleOrderSplitDistributeItemsCompanyValueViewModel> CompanyValues { get; set; }

    public DistributeQtyType DistributeQtyType
    {
        get => _distributeQtyType;
        // Changed only through SetDistributeQtyType, which also revalidates the rows.
        private set { _distributeQtyType = value; RaisePropertyChanged(() => DistributeQtyType); }
    }

    public DelegateCommand CloseDialogCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => CloseDialogCommand, CloseDialog);

    public DelegateCommand SetQtyCommand => GetCommand<DelegateCommand, BaseDialogContent>(() => SetQtyCommand, SetQty, CanSetQty);

    public DelegateCommand SetDistributeTypeCommand => GetCommand<DelegateCommand, DistributeQtyType>(() => SetDistributeTypeCommand, SetDistributeQtyType);

    /// <summary>
    /// Each row is validated and then raises its property notifications so its error display
    /// updates. RaiseCanExecuteChanged then makes SetQtyCommand re-check CanSetQty.
    /// </summary>
    public void ValidateItems()
    {
        foreach (var company in CompanyValues)
        {
            company.Validate();
            company.RaisePropertiesChanged();
        }
        RaiseCanExecuteChanged();
    }
    
    protected override Task<bool> InitializeInternal()
    {
        // The base initialization task is started first and returned unchanged after the rows are
        // built. The rows follow the enum's member order.
        var result = base.InitializeInternal();
        CompanyValues = Enum.GetValues(typeof(CompanySize)).Cast<CompanySize>().Select(x =>
        {
            var model = DependencyLocatorBase.Initialize<SaleOrderSplitDistributeItemsCompanyValueViewModel>();
            model.CompanySize = x;
            model.ParentViewModel = this;
            return model;
        }).ToList();
        return result;
    }

    private void CloseDialog(BaseDialogContent dialog)
    {
        // A null result lets the caller tell cancelling apart from a DistributeQtyResult.
        dialog?.DialogContainer.SetResult(null);
    }

    private void SetQty(BaseDialogContent dialog)
    {
        var result = new DistributeQtyResult
        {
            DistributeQtyType = DistributeQtyType,
            CompanyValues = new Dictionary<CompanySize, decimal?>()
        };
        // In Equal mode the dictionary stays empty. In every other mode each row's value is
        // copied, including empty ones, so two rows holding 60 and 40 give two entries keyed by
        // their sizes.
        if (DistributeQtyType != Models.DistributeQtyType.Equal)
        {
            foreach (var item in CompanyValues)
            {
                result.CompanyValues.Add(item.CompanySize, item.Value);
            }
        }
        dialog?.DialogContainer.SetResult(result);
    }

    private bool CanSetQty(BaseDialogContent dialog)
    {
        // Example: in percent mode, rows of 60 and 30 sum to 90, so they carry errors and the
        // command stays disabled until the total reaches 100.
        return CompanyValues.All(x => !x.HasErrors);
    }

    /// <summary>
    /// Stores the mode and revalidates the rows under it.
    /// </summary>
    private void SetDistributeQtyType(DistributeQtyType value)
    {
        DistributeQtyType = value;
        // The percent rule applies only in BasedOnPercent mode, so switching modes can make rows
        // valid or invalid without any value changing.
        ValidateItems();
    }
}
