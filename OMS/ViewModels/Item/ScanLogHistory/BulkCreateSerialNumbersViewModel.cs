/*
 * Collects a list of serial numbers in a dialog and returns them as strings to whoever opened it.
 * The view parameters are read first and kept in fields. Initialization then builds one row per
 * given serial, or the requested number of blank rows when none are given. Each row is a
 * NumberedSerialViewModel that points back here, so its uniqueness check can count duplicates
 * across the dialog. Saving closes the window with the row values as the result, and it is allowed
 * only when no row reports errors.
 */
using OMS.View.Core.Models;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.Utils;
using Microsoft.VisualStudio.Threading;
using OMS.ViewModels.Core.Base;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using System.Linq;

namespace OMS.ViewModels.Item.ScanLogHistory
{
    public class BulkCreateSerialNumbersViewModel : EditViewModel, IBulkScanSerialNumbers
    {
        private int? _initQty;
        private IList<string> _inputSerialNumbers;
        private ObservableRangeCollection<NumberedSerialViewModel> _serialNumbers;
        private int _qty;
        private bool _isView;
        public BulkCreateSerialNumbersViewModel(IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger) 
            : base(validationManager, viewParams, navigationManager, messenger)
        {
            _serialNumbers = new ObservableRangeCollection<NumberedSerialViewModel>();
        }

        public ObservableRangeCollection<NumberedSerialViewModel> SerialNumbers => _serialNumbers;
        public bool IsView => _isView;
        public int Qty
        {
            get => _qty;
            set => _qty = value;
        }

        /// <summary>
        /// Runs before InitializeInternal, which relies on these fields; "InputModel" is optional,
        /// so _inputSerialNumbers stays null when the caller passes no list.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            _initQty = ViewParams.Get<int>("Qty");
            _isView = ViewParams.Get<bool>("IsView");
            if (ViewParams.HasValue<IList<string>>("InputModel"))
            {
                _inputSerialNumbers = ViewParams.Get<IList<string>>("InputModel");
            }
        }

        protected override async Task<bool> InitializeInternal()
        {
            await base.InitializeInternal();
            // Falls back to one row when no quantity was stored.
            if(_initQty.HasValue)
            {
                Qty = Convert.ToInt32(_initQty);
            }
            else
            {
                Qty = 1;
            }
            // A non-empty input list decides the row count by itself, so Qty is not used in this
            // branch: three input serials give three rows even when Qty is 5.
            if(_inputSerialNumbers?.Count > 0)
            {
                // Replaces the collection made in the constructor rather than filling it.
                _serialNumbers = new ObservableRangeCollection<NumberedSerialViewModel>(_inputSerialNumbers.Select((serialNumber, index) =>
                {
                    var vm = DependencyLocatorBase.DependencyContainer.Resolve<NumberedSerialViewModel>();
                    // IsView and ParentViewModel are set before SerialNumber, because the
                    // SerialNumber setter starts validation that checks IsView and calls
                    // ParentViewModel.Unique.
                    vm.IsView = _isView;
                    vm.ParentViewModel = this;
                    vm.Initialize().Forget();
                    // Index is the 1-based position shown to the user.
                    vm.Index = index + 1;
                    vm.SerialNumber = serialNumber;
                    vm.RaisePropertyChanged(() => vm.SerialNumber);
                    return vm;
                }));
            }
            else
            {
                List<NumberedSerialViewModel> numbers = new List<NumberedSerialViewModel>();
                for (int i = 0; i < Qty; i++)
                {
                    var vm = DependencyLocatorBase.DependencyContainer.Resolve<NumberedSerialViewModel>();
                    vm.IsView = _isView;
                    vm.ParentViewModel = this;
                    vm.Initialize().Forget();
                    vm.Index = i + 1;
                    numbers.Add(vm);
                }
                _serialNumbers = new ObservableRangeCollection<NumberedSerialViewModel>(numbers);
            }
            
            return true;
        }

        protected override Task<bool> Save(BaseChildControl window)
        {
            // The result is the plain list of row values in display order.
            var result = SerialNumbers.Select(x => x.SerialNumber).ToList();
            NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = false, Result = result });
            return Task.FromResult(true);
        }

        protected override bool CanSave(BaseChildControl window)
        {
            return base.CanSave(window) && SerialNumbers.All(x => !x.HasErrors);
        }

        private void RecalculateSerialNumbers()
        {
            // Growing appends blank rows numbered from the current count plus one: going from 2 to
            // 4 adds rows 3 and 4.
            if (Qty > SerialNumbers.Count)
            {
                for (int i = SerialNumbers.Count; i < Qty; i++)
                {
                    var vm = DependencyLocatorBase.DependencyContainer.Resolve<NumberedSerialViewModel>();
                    vm.IsView = _isView;
                    vm.ParentViewModel = this;
                    vm.Initialize().Forget();
                    vm.Index = i + 1;
                    _serialNumbers.Add(vm);
                }
            }
            else if (Qty < SerialNumbers.Count)
            {
                // The tail rows are gathered first and removed afterwards, so removal does not
                // shift the indexes being read: going from 5 to 3 removes the rows at indexes 3
                // and 4.
                List<NumberedSerialViewModel> viewModels = new List<NumberedSerialViewModel>();
                for (int i = Qty; i < SerialNumbers.Count; i++)
                {
                    viewModels.Add(SerialNumbers[i]);
                }
                foreach (var model in viewModels)
                {
                    SerialNumbers.Remove(model);
                }
            }
        }

        public bool Unique(string serialNumber)
        {
            // True only when exactly one row holds the value; a value that no row holds gives
            // false.
            return _serialNumbers.Count(s => s.SerialNumber == serialNumber) == 1;
        }
    }
}
