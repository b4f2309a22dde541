/*
 * Edits the serial numbers scanned for one pick order item and writes the changes back through
 * ScanLogService. Initialization loads the item's existing scan logs as rows that remember their
 * log Id and original serial. It then pads with blank rows up to the ordered quantity. While there
 * are more rows than the order quantity, rows that have a log Id can be deleted, and their Ids are
 * queued for removal. Saving sends every row as a one-unit scan log, deletes the queued logs, and
 * replaces serials whose value changed. When the item is already picked and a new serial was
 * entered, it also calls SerializePickOrderItemsAsync, and then closes with the total scanned
 * quantity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Domain.Models.Item;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ScanLogHistory;
using OMS.Remote.Services.Item.ScanItems;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ScanLog;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Item.ScanLogHistory
{
    public class BulkScanSerialNumbersViewModel :  EditViewModel, IBulkScanSerialNumbers
    {
        private readonly ScanLogService _scanLogService;
        private int _orderQty;
        private long _itemId;
        private long _pickOrderId;
        private long _pickOrderItemId;
        private bool _isPicked;
        private ObservableRangeCollection<NumberedSerialViewModel> _serialNumbers;
        /// <summary>
        /// Log Ids of deleted rows, held until Save sends them to DeleteByIds.
        /// </summary>
        private IList<long> _logsToDelete;

        public BulkScanSerialNumbersViewModel(
            IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger,
            ScanLogService scanLogService) 
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _scanLogService = scanLogService;
            _serialNumbers = new ObservableRangeCollection<NumberedSerialViewModel>();
            _logsToDelete = new List<long>();
        }

        public DelegateCommand DeleteSerialNumberCommand => GetCommand<DelegateCommand, NumberedSerialViewModel>(() => DeleteSerialNumberCommand, DeleteSerialNumber);

        public ObservableRangeCollection<NumberedSerialViewModel> SerialNumbers => _serialNumbers;
        public int OrderQty => _orderQty;
        /// <summary>
        /// Example: OrderQty 3 with 5 loaded logs gives 5 rows, so this is true until two rows are
        /// deleted.
        /// </summary>
        public bool NeedToDelete => OrderQty < SerialNumbers.Count;

        protected override void InitViewParamsInternal()
        {
            _pickOrderId = ViewParams.Get<long>("PickOrderId");
            _pickOrderItemId = ViewParams.Get<long>("PickOrderItemId");
            _itemId = ViewParams.Get<long>("ItemId");
            _isPicked = ViewParams.Get<bool>("IsPicked");
            // Convert.ToInt32 on a decimal rounds to the nearest integer with ties to even, so 2.5
            // becomes 2 and 3.5 becomes 4.
            _orderQty = Convert.ToInt32(ViewParams.Get<decimal>("OrderQty"));
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            var existingSerialNumbers = await _scanLogService.LoadByOrderItemAsync(new OrderItemEntityKey(_pickOrderItemId, BusinessObjectType.PickOrderItem, _pickOrderId, BusinessObjectType.PickOrder));
            List<NumberedSerialViewModel> viewModels = new List<NumberedSerialViewModel>();
            for (int i = 0; i < existingSerialNumbers.Count; i++)
            {
                var serialNumber = existingSerialNumbers[i];
                var vm = DependencyLocatorBase.DependencyContainer.Resolve<NumberedSerialViewModel>();
                vm.IsView = false;
                vm.ParentViewModel = this;
                vm.Initialize().Forget();
                vm.Index = i + 1;
                // Id and OriginSerialNumber mark the row as an existing log; the row's Replaced
                // and IsNew checks compare the current serial against OriginSerialNumber.
                vm.Id = serialNumber.Id;
                vm.PickOrderItemId = _pickOrderItemId;
                vm.SerialNumber = serialNumber.SerialNumber;
                vm.OriginSerialNumber = serialNumber.SerialNumber;
                viewModels.Add(vm);
            }
            // Padding starts at the loaded count, so 1 existing log with OrderQty 3 adds blank
            // rows numbered 2 and 3; when the loaded count already reaches OrderQty, nothing is
            // added.
            for (int i = viewModels.Count; i < OrderQty; i++)
            {
                var vm = DependencyLocatorBase.DependencyContainer.Resolve<NumberedSerialViewModel>();
                vm.IsView = false;
                vm.ParentViewModel = this;
                vm.Initialize().Forget();
                vm.Index = i + 1;
                vm.PickOrderItemId = _pickOrderItemId;
                viewModels.Add(vm);
            }

            _serialNumbers.AddRange(viewModels);
            // NeedToDelete depends on the row count, so its change is announced once the rows are
            // in place.
            RaisePropertyChanged(() => NeedToDelete);
            return true;
        }

        protected override async Task<bool> Save(BaseChildControl window)
        {
            // The busy state is cleared in the finally block below, so a failing service call does
            // not leave the window waiting.
            Wait(true);
            
            // Each row counts as exactly one scanned unit.
            List<ScanItemModel> scanLogs = SerialNumbers.Select(x => new ScanItemModel
            {
                Id = x.Id,
                ItemId = _itemId,
                OrderType = BusinessObjectType.PickOrder,
                OrderId = _pickOrderId,
                EntityType = BusinessObjectType.PickOrderItem,
                EntityId = _pickOrderItemId,
                ScannedQty = 1.0M,
                SerialNumber = x.SerialNumber,
                Status = ScanLogExceptionStatus.Completed
            }).ToList();
            
            // Only rows whose loaded serial was edited produce a replace request pairing the old
            // and new values.
            List<ReplaceSerialNumberDto> replaceModels = SerialNumbers.Where(x => x.Replaced()).Select(x => x.ReplaceModel()).ToList();

            try
            {
                // Save, delete and replace run in sequence; a failure in one leaves the earlier calls
                // applied and the window is not closed.
                await _scanLogService.Save(scanLogs);
                await _scanLogService.DeleteByIds(_logsToDelete.ToArray());
                await _scanLogService.ReplaceSerialNumbersAsync(replaceModels);

                if (_isPicked)
                {
                    if (SerialNumbers.Any(x => x.IsNew()))
                    {
                        await _scanLogService.SerializePickOrderItemsAsync(_pickOrderItemId);
                    }
                }
            }
            finally
            {
                Wait(false);
            }

            // Every log carries 1.0, so the result equals the number of rows: 3 rows give 3.0.
            var result = scanLogs.Sum(x => x.ScannedQty.GetValueOrDefault());
            NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = false, Result = result });
            return true;
        }
        
        protected override bool CanSave(BaseChildControl window)
        {
            return base.CanSave(window) && SerialNumbers.All(x => !x.HasErrors);
        }

        public bool Unique(string serialNumber)
        {
            // Zero or one match counts as unique, so a value no row holds yet passes.
            return _serialNumbers.Count(s => s.SerialNumber == serialNumber) <= 1;
        }

        private void DeleteSerialNumber(NumberedSerialViewModel serialNumber)
        {
            // Blank padding rows have no Id and are never removed here; once the row count is down
            // to OrderQty, further deletes are ignored.
            if (serialNumber.Id.HasValue && NeedToDelete)
            {
                _logsToDelete.Add(serialNumber.Id.Value);
                SerialNumbers.Remove(serialNumber);
                RaisePropertyChanged(() => NeedToDelete);
            }
        }
    }
}
