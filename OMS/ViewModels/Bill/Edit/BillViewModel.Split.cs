/*
 * Bill editing logic: picking the edit tab, uploading queued attachments once the bill has an id,
 * splitting the bill through a pluggable manager, and explicit interface members that forward to
 * the bill's own properties. Choosing the profit and loss tab starts that summary's activation
 * without waiting for it. Splitting goes through BillSplitManager, and both its enable check and
 * its action treat a missing manager as "cannot split".
 */
using System;
using System.Threading.Tasks;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.UserTask;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Bill;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.Inventory;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.OrderAllocationInfo.Params;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Payment.Params;
using OMS.Models.Shared.Reports.Inventory;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Models.Shared.Taxes;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Bill.Edit.Managers;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using MireDex.Client.Commands;
using OMS.Domain.Base.Interfaces;
using OMS.Reports.DataSources;
using OMS.Server.ApiResponse.Shared;

namespace OMS.ViewModels.Bill.Edit;

public partial class BillViewModel :
    BaseOrderWithCustomDataViewModel<BillModel, BillItemModel, BillItemViewModel>, 
    ISyncEntityViewModel,
    IIdModel,
    IHandleEscOrder,
    IAskAndQuickSaveViewModel<BillModel>,
    IPaymentBasedViewModel
{
    public BillEditTabMenu SelectedTabMenu
    {
        get { return _selectedTabMenu; }
        set
        {
            // SetProperty stores the tab and raises change notification before activation starts;
            // ActivateAsync is fire-and-forget via Forget, so the setter returns at once, and a
            // null ProfitAndLoss is skipped.
            SetProperty(ref _selectedTabMenu, value);
            // The profit and loss summary loads when its tab is first chosen.
            if (value == BillEditTabMenu.ProfitAndLoss)
                ProfitAndLoss?.ActivateAsync().Forget();
        }
    }
    
    /// <summary>
    /// A null id means nothing is uploaded, and so does a null AttachFilesList; otherwise the
    /// queued files are uploaded against id.Value.
    /// </summary>
    public async Task UploadAttachedQueue(long? id)
    {
        if (id == null)
        {
            return;
        }

        if (AttachFilesList != null)
        {
            await AttachFilesList.UploadAttachedQueue(id.Value);
        }
    }
    
    private void AttachFiles()
    {
        // Opens the attachment list, passing null to Show.
        AttachFilesList.Show(null);
    }

    public BillSplitManager BillSplitManager
    {
        get { return _billSplitManager; }
        set
        {
            // Assigned directly with no SetProperty call; CanSplitBill and SplitBill read it each
            // time they run.
            _billSplitManager = value;
        }
    }

    public SimpleAsyncDelegateCommand SplitCommand
    {
        get
        {
            // The command runs SplitBill and is enabled by CanSplitBill.
            return GetAsyncCommand(() => SplitCommand, SplitBill, CanSplitBill);
        }
    }
    private bool CanSplitBill()
    {
        // With no manager the command stays disabled.
        return BillSplitManager?.CanSplit(this) ?? false;
    }

    /// <summary>
    /// Returns the manager's Split result, or false when no manager is set.
    /// </summary>
    private async Task<bool> SplitBill()
    {
        if (BillSplitManager == null)
        {
            return false;
        }

        return await BillSplitManager.Split(this);
    }
    
    #region IPaymentBasedViewModel

    /// <summary>
    /// Explicit implementation that reads and writes the class's Id, so callers using the interface
    /// share the same value.
    /// </summary>
    long? IIdModel.Id
    {
        get { return Id; }
        set { Id = value; }
    }

    /// <summary>
    /// Forwards to the class's CanAddPayment in both directions.
    /// </summary>
    bool IPaymentBasedViewModel.CanAddPayment
    {
        get { return CanAddPayment; }
        set { CanAddPayment = value; }
    }

    #endregion
}
