/*
 * Builds a fresh, empty purchase order. Company settings and a new empty order model are fetched
 * from the services. Attachments and the transaction panel are then pointed at the new order's id,
 * and both are started without waiting. The grid is padded with blank item and expense rows. The
 * code then applies the initial vendor's acknowledgement rule, role-based visibility of the amount
 * column and PDF display settings. Last, item custom data is loaded to build custom columns placed
 * after a configured or default column. The panel's Initialized handler is registered before
 * Initialize runs and completes the panel setup once the event fires.
 */
using Microsoft.VisualStudio.Threading;
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Managers.Core;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.PurchaseOrder;
using OMS.Shared.Common.Enums.Storage;
using OMS.ViewModels.Core.Managers;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using OMS.ViewModels.TransactionPanel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.PurchaseOrder.Edit.Commands
{
    /// <summary>
    /// Команда инициализации нового заказа на закупку
    /// </summary>
    public class InitNewPurchaseOrderCommand : AsyncCommandBase<PurchaseOrderViewModel, bool>
    {
        // сервис для работы с заказами на закупку
        private readonly PurchaseOrderService _purchaseOrderService;

        // провайдер с настройками предприятия
        private readonly CompanySettingsProvider _companySettingsProvider;

        // менеджер по безопасности
        private readonly SecurityManager _securityManager;

        // Сервис - пользовательские поля
        private readonly CustomFieldService _customFieldService;

        // Менеджер настроек конфигуратора форм
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;

        public InitNewPurchaseOrderCommand(PurchaseOrderService purchaseOrderService, SecurityManager securityManager,
            CompanySettingsProvider companySettingsProvider, CustomFieldService customFieldService,
            IFormBuilderSettingsManager formBuilderSettingsManager)
        {
            _purchaseOrderService = purchaseOrderService;
            _securityManager = securityManager;
            _companySettingsProvider = companySettingsProvider;
            _customFieldService = customFieldService;
            _formBuilderSettingsManager = formBuilderSettingsManager;
        }

        protected override async Task<bool> ExecuteInternalAsync(PurchaseOrderViewModel viewModel)
        {
            var settings = await _companySettingsProvider.Get();

            // The model is replaced before anything reads Model.Id, so attachments and the panel
            // bind to the new order's id.
            viewModel.Model = await _purchaseOrderService.GetNewEmptyOrderInfo();

            viewModel.IsNew = true;
            viewModel.Model.PODate = DateTime.Now;
            viewModel.ShowManufacturingDescription = settings.ShowManufacturingDescription;
            // Включим видимость вложений
            viewModel.AttachFilesList.SourceId = viewModel.Model.Id;
            viewModel.AttachFilesList.StorageSourceType = StorageSourceType.PurchaseOrder;
            // Forget lets the command go on without waiting, so attachments may still be loading
            // when the command returns true.
            viewModel.AttachFilesList.Initialize().Forget();

            viewModel.TransactionPanel.ParentViewModel = viewModel;
            viewModel.TransactionPanel.VendorId = viewModel.Model.Vendor?.Id;
            viewModel.TransactionPanel.ParentId = viewModel.Model.Id;
            // The handler is added before Initialize is started, so an early Initialized event is
            // not missed.
            viewModel.TransactionPanel.Initialized.Add(TransactionPanel_Initialized);
            viewModel.TransactionPanel.Initialize().Forget();
            viewModel.TransactionPanel.CanUseUserTasks = true;

            const int itemCount = 35;
            var purchaseOrders = new List<PurchaseOrderItemViewModel>();
            // The bound is inclusive, so i runs from 0 through 35 and 36 blank rows are added.
            for (var i = 0; i <= itemCount; i++)
            {
                purchaseOrders.Add(viewModel.AddNewEmptyOrderItem(false));
            }

            viewModel.OrderItems.AddRange(purchaseOrders);

            // Expenses are padded up to 35 in total; e.g. with 2 existing, 33 are added, and with
            // 35 or more, none are.
            for (int i = viewModel.Expenses.Count; i < itemCount; i++)
            {
                viewModel.AddNewEmptyExpense(true);
            }

            viewModel.SelectedOrderItem = viewModel.OrderItems.FirstOrDefault();

            // Here only the Draft status sets IsDraft.
            viewModel.IsDraft = viewModel.Model.Status == PurchaseOrderStatus.Draft;
            viewModel.IsChanged = false;

            if (viewModel.InitVendor != null)
            {
                viewModel.SelectedVendor = viewModel.InitVendor;
                // ByDefault turns acknowledgement on and ByRequest turns it off; any other type
                // leaves RequireVendorAcknowledgment unchanged.
                if (viewModel.SelectedVendor.AcknowledgementType == AcknowledgementType.ByDefault)
                    viewModel.RequireVendorAcknowledgment = true;
                if (viewModel.SelectedVendor.AcknowledgementType == AcknowledgementType.ByRequest)
                    viewModel.RequireVendorAcknowledgment = false;
            }

            // A user with a null role list is treated as lacking the role, so the amount column
            // stays hidden.
            viewModel.CanViewItemAmountColumn = _securityManager.CurrentUser.Roles?.Contains(UserRoles.PurchaseOrderView) ?? false;

            viewModel.ShowOrderTotalOnPurchaseOrderPdf = settings.ShowOrderTotalOnPurchaseOrderPdf;
            viewModel.ShowItemAmountOnPurchaseOrderPdf = settings.ShowItemAmountOnPurchaseOrderPdf;
            viewModel.ChecklistOnlyForReceipt = true; // Только для приема

            // Пользовательске поля

            var customData = await _customFieldService.LoadParentOrderItemCustomData(BusinessObjectType.PurchaseOrderItem);

            viewModel.Model.CustomDataInfoModel = customData;

            // A null customData, a null list or an empty list all produce a new empty list, so
            // InitCustomOrderData never receives null.
            var customFields = customData?.Fields?.Count > 0
                ? new List<OMS.Models.Shared.Base.NameIndexDto>(customData.Fields)
                : new List<OMS.Models.Shared.Base.NameIndexDto>();

            var dictionaries = customData?.Dictionaries?.Count > 0
                ? new List<OMS.Models.Shared.Base.NameIndexDto>(customData.Dictionaries)
                : new List<OMS.Models.Shared.Base.NameIndexDto>();

            // This gives null when the form builder settings are missing or the purchase order
            // group does not implement the interface.
            var putAfterColumn = (_formBuilderSettingsManager.FormBuilderSettingsViewModel?.PurchaseOrder as IFormBuilderGroupParentViewModel)?.GetPutCustomFieldAfterColumnName();
            //Если свойство пустое то берем дефолтовый
            if (string.IsNullOrEmpty(putAfterColumn))
            {
                // An empty or null column name falls back to the view model's area dictionary
                // column.
                putAfterColumn = viewModel.AreaDictionaryName;
            }
            viewModel.InitCustomOrderData(customFields, dictionaries, putAfterColumn);

            return true;
        }

        /// <summary>
        /// Обработчик завершения инициализации транзакционной панели
        /// </summary>
        private void TransactionPanel_Initialized(object sender, EventArgs e)
        {
            // Senders that are not a transaction panel, or panels whose parent is not a purchase
            // order view model, are ignored.
            if (sender is not TransactionPanelViewModel transactionPanel) return;

            if(transactionPanel.ParentViewModel is not PurchaseOrderViewModel parent) return;
            parent.TransactionPanel.CanUseUserTasks = true;
            // The refresh is started without awaiting, and payment term settings are applied right
            // after, from the parent's current model.
            parent.TransactionPanel.RefreshData(true).Forget();

            parent.TransactionPanel.OrderInfo.InitOrderPaymentTermSettings(parent.Model.OrderPaymentTermSettings);
        }
    }
}
