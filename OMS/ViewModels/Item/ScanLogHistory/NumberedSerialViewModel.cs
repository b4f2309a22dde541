/*
 * Represents one numbered serial row in a bulk serial dialog. Setting SerialNumber starts an
 * asynchronous check, which combines a server uniqueness query with the parent's count of
 * duplicates across the rows. The result is stored in _isUnique, which the ServerUniqueRule on
 * SerialNumber reads through IsUniqueProperty. The parent save uses Replaced, IsNew and
 * ReplaceModel to decide which rows become replacements or new serials. When a serial is not
 * unique, a command opens UnlinkSerialNumberDialog and re-checks the value after the dialog
 * closes.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.Attributes;
using OMS.Models.Shared.ScanLogHistory;
using OMS.Navigation;
using OMS.Remote.Services.Item.ScanItems;
using OMS.Shared.Common;
using OMS.UserControls.Items.ScanLogHistory;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Item.ScanLogHistory
{
    public class NumberedSerialViewModel : ValidationViewModel
    {
        private readonly ScanLogService _scanLogService;
        private readonly NavigationExplorer _navigationExplorer;
        private int _index;
        private string _serialNumber;
        private bool _isUnique;
        private string _originSerialNumber;
        private WeakReferenceEx<IBulkScanSerialNumbers> _parentViewModel;

        public NumberedSerialViewModel(
            IValidationManager validationManager,
            NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams,
            ScanLogService scanLogService,
            NavigationExplorer navigationExplorer)
            : base(validationManager, navigationManager, messenger, viewParams)
        {
            _scanLogService = scanLogService;
            _navigationExplorer = navigationExplorer;
            // Starts true so the uniqueness rule passes until the first check has run.
            _isUnique = true;
        }

        /// <summary>
        /// Enabled only while the current value failed the uniqueness check.
        /// </summary>
        public SimpleAsyncDelegateCommand OpenSerialNumberInfoCommand => GetAsyncCommand(() => OpenSerialNumberInfoCommand, OpenSerialNumberInfo,
            () => !IsUnique);

        public IBulkScanSerialNumbers ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<IBulkScanSerialNumbers>(value);
        }

        public long? Id { get; set; }

        public long PickOrderItemId { get; set; }

        public bool IsView { get; set; }

        public int Index
        {
            get => _index;
            set => _index = value;
        }

        public bool IsUnique => _isUnique;
        
        public string OriginSerialNumber
        {
            get => _originSerialNumber;
            set => _originSerialNumber = value;
        }
        [RequiredRule(Order = 0)]
        [ServerUniqueRule(IsUniqueProperty = "IsUnique", Order = 1, ErrorMessage = "Serial # is not unique.")]
        public string SerialNumber
        {
            get => _serialNumber;
            set
            {
                SetProperty(() => SerialNumber, ref _serialNumber, value);
                ValidateSerialNumber(value).Forget();
            }
        }
        

        /// <summary>
        /// Example: original "A" and current "B" gives true; an empty original always gives false.
        /// </summary>
        public bool Replaced() => !String.IsNullOrEmpty(_originSerialNumber) && _originSerialNumber != _serialNumber;

        /// <summary>
        /// True for a row that had no loaded serial and now has one.
        /// </summary>
        public bool IsNew() => String.IsNullOrEmpty(_originSerialNumber) && !String.IsNullOrEmpty(_serialNumber);

        public ReplaceSerialNumberDto ReplaceModel() => new ReplaceSerialNumberDto
        {
            SerialNumber = _originSerialNumber,
            NewSerialNumber = SerialNumber
        };
        
        private async Task ValidateSerialNumber(string serialNumber)
        {
            // In view mode nothing is checked, and _isUnique keeps its last value.
            if (!IsView)
            {
                bool isUnique = true;
                // An empty value skips the remote call and stays unique, leaving the required rule
                // to report it.
                if (!String.IsNullOrEmpty(serialNumber))
                {
                    // Because of &&, the parent is asked only when the server reports the serial
                    // as unique.
                    isUnique = await _scanLogService.IsSerialUniqueAsync(PickOrderItemId, serialNumber) && ParentViewModel.Unique(serialNumber);
                }
                
                // Stored before Validate so the uniqueness rule reads the new result.
                _isUnique = isUnique;
                // ReSharper disable once ExplicitCallerInfoArgument
                Validate(() => SerialNumber);
                RaisePropertyChanged(nameof(IsUnique));
                // Lets the parent re-evaluate commands such as Save against the new error state.
                ParentViewModel.RaiseCanExecuteChanged();
            }
        }

        private async Task OpenSerialNumberInfo()
        {
            // The dialog receives the serial through the shared ViewParams under "InputParameter".
            ViewParams["InputParameter"] = SerialNumber;
            await _navigationExplorer.ShowDialogControl<object, bool, UnlinkSerialNumberDialog>();
            // The dialog may have changed the serial's status, so the value is checked again once
            // it closes.
            ValidateSerialNumber(SerialNumber).Forget();
        }
    }
}
