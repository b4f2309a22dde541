using System;
using System.Threading.Tasks;
using OMS.Domain.Models.Bill;
using OMS.Domain.Models.Customer;
using OMS.Domain.Models.Document;
using OMS.Domain.Models.PaymentLink;
using OMS.Domain.Models.Payments;
using OMS.Domain.Models.UserTask;
using OMS.Domain.Models.UserTask.Params;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Bill;
using OMS.Models.Shared.Bill.Dto;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Customer.Params;
using OMS.Models.Shared.Customer.SalesPriority.Params;
using OMS.Models.Shared.Dictionaries.BasicDictionary;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Enums.Bill.Params;
using OMS.Models.Shared.Expense.ExpenseAccount;
using OMS.Models.Shared.Expense.Params;
using OMS.Models.Shared.LandedCost;
using OMS.Models.Shared.LandedCost.Params;
using OMS.Models.Shared.Document.Document;
using OMS.Models.Shared.Document.DocumentApproval.Dto;
using OMS.Models.Shared.Document.DocumentApproval.Params;
using OMS.Models.Shared.Document.DocumentLine;
using OMS.Models.Shared.Enums.CostTransactionHistory;
using OMS.Models.Shared.Enums.Document;
using OMS.Models.Shared.Enums.DocumentApproval;
using OMS.Models.Shared.Enums.Payment;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.Filters;
using OMS.Models.Shared.Filters.ViewModels;
using OMS.Models.Shared.Inventory;
using OMS.Models.Shared.Inventory.Params;
using OMS.Models.Shared.Item;
using OMS.Models.Shared.Item.Params;
using OMS.Models.Shared.OrderAllocationInfo.Params;
using OMS.Models.Shared.Payment;
using OMS.Models.Shared.Payment.Dto;
using OMS.Models.Shared.Payment.Params;
using OMS.Models.Shared.PaymentReturn;
using OMS.Models.Shared.PriceAdjustment;
using OMS.Models.Shared.PriceAdjustment.Params;
using OMS.Models.Shared.PurchaseOrder.Dto;
using OMS.Models.Shared.PurchaseOrder.Params;
using OMS.Models.Shared.Reports.CostTransactionHistory;
using OMS.Models.Shared.Reports.Inventory;
using OMS.Models.Shared.Reports.Inventory.Params;
using OMS.Models.Shared.Reports.SalesAnalysisReport.Params;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Settings.FormBuilder.SimpleTypes;
using OMS.Models.Shared.TaxRelief.Params;
using OMS.Models.Shared.Taxes;
using OMS.Models.Shared.Tools;
using OMS.Models.Shared.Variation;
using OMS.Models.Shared.Variation.Params;
using OMS.Resources;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Barcode;
using OMS.Shared.Common.Enums.CloudPrint;
using OMS.Shared.Common.Enums.Common;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Enums.Document;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.POBilling;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Tools;
using OMS.ViewModels.Bill.Edit.Managers;
using OMS.ViewModels.Bill.List.EventArgs;
using OMS.ViewModels.Bill.List.Managers;
using OMS.ViewModels.CashRegister.Tools.ExchangeRate;
using OMS.ViewModels.Core.AttachFiles;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Base.Customer;
using OMS.ViewModels.Core.Base.Enums;
using OMS.ViewModels.Core.Base.EventArgs;
using OMS.ViewModels.Core.Base.Interfaces.Customer;
using OMS.ViewModels.Core.Base.Interfaces.Order;
using OMS.ViewModels.Core.Base.Order;
using OMS.ViewModels.Core.Base.Order.OrderItem;
using OMS.ViewModels.Core.Base.Order.OrderItem.EventArgs;
using OMS.ViewModels.Core.CustomDictionary;
using OMS.ViewModels.Core.CustomDictionary.Interfaces;
using OMS.ViewModels.Core.Measurement.Managers;
using OMS.ViewModels.Core.Payments;
using OMS.ViewModels.Core.Payments.Interfaces;
using OMS.ViewModels.Core.Payments.PaymentLink.Params;
using OMS.ViewModels.Core.StateHolder.Interfaces;
using OMS.ViewModels.Core.Tools;
using OMS.ViewModels.Core.Tools.Container;
using OMS.ViewModels.Core.Tools.LimitApproval.Managers;
using OMS.ViewModels.Core.Tools.Registration;
using MireDex.Client.Commands;
using OMS.Domain.Base.Interfaces;
using OMS.Domain.Models.Document.DataSource;
using OMS.Models.Shared.Document.DocumentDataSource;
using OMS.Reports.DataSources;
using OMS.Shared.Common.Enums.Ddl;
using OMS.Shared.Common.EventArgs.EntityEditor;
using OMS.Models.Shared.Messaging.Dto.Scanner;
using OMS.ViewModels.Core.Printing.PrintPreview.EventArgs;
using OMS.ViewModels.Core.Printing.PrintPreview.Managers;
using OMS.ViewModels.Core.Dictionaries.BasicDictionaryLookUp;
using OMS.ViewModels.Core.Dictionaries.BasicDictionaryPopUp;
using OMS.ViewModels.Core.PaymentLink;
using OMS.ViewModels.Core.Tools.LimitApproval.EventArgs;
using OMS.Models.Shared.Messaging.Params.Scanner;
using OMS.Server.ApiResponse.Shared;
using OMS.ViewModels.Core.Ddl.Managers;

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
    }
    
    /// <summary>
    /// Uploads the queued attachments only once the bill has an id. A null id returns without
    /// touching the queue, so files queued before the first save stay queued until a later call
    /// passes the saved id.
    /// </summary>
    public async Task UploadAttachedQueue(long? id)
    {
        if (id == null)
        {
            return;
        }

        // The attachments list may not exist yet. When it is null there is nothing to upload, and
        // the call ends without error.
        if (AttachFilesList != null)
        {
            await AttachFilesList.UploadAttachedQueue(id.Value);
        }
    }
    
    private void AttachFiles()
    {
        // Opens the attachments panel with a null argument. This assumes AttachFilesList is
        // already set, because unlike the upload path there is no null check here.
        AttachFilesList.Show(null);
    }

    public BillSplitManager BillSplitManager
    {
        get { return _billSplitManager; }
        set
        {
            _billSplitManager = value;
        }
    }

    public SimpleAsyncDelegateCommand SplitCommand
    {
        get
        {
            // The command is fetched through GetAsyncCommand by its own property expression, with
            // CanSplitBill as the guard. The split action is offered only while CanSplitBill
            // returns true.
            return GetAsyncCommand(() => SplitCommand, SplitBill, CanSplitBill);
        }
    }
    private bool CanSplitBill()
    {
        // With no split manager assigned, splitting is reported as unavailable instead of failing.
        return BillSplitManager?.CanSplit(this) ?? false;
    }

    private async Task<bool> SplitBill()
    {
        // Repeats the null check because the command can run without CanSplitBill being consulted
        // first. A missing manager counts as a split that did not happen and returns false.
        if (BillSplitManager == null)
        {
            return false;
        }

        // The manager receives this view model, and its result is passed back unchanged as the
        // outcome of the split.
        return await BillSplitManager.Split(this);
    }
    
    #region IPaymentBasedViewModel

    /// <summary>
    /// Explicit implementation, so code holding the bill as IIdModel reads and writes the same Id
    /// as the rest of the view model.
    /// </summary>
    long? IIdModel.Id
    {
        get { return Id; }
        set { Id = value; }
    }

    /// <summary>
    /// Explicit mapping so payment-based shared code can read and set the bill's CanAddPayment
    /// permission without a separate copy of the flag.
    /// </summary>
    bool IPaymentBasedViewModel.CanAddPayment
    {
        get { return CanAddPayment; }
        set { CanAddPayment = value; }
    }

    #endregion
}
