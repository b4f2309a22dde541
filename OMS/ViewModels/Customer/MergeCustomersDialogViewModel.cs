/*
 * Lets the user pick which of two customers survives a merge, then asks the customer service to
 * merge the other customer into it. The dialog builds one row view model per record in the
 * "InputParameter" view parameter, and each row points back at the dialog. Marking a row as main
 * calls back into the dialog, which clears the flag on every other row and records the main id.
 * That id enables the merge command. Merging sends the main id and the other row's id, then closes
 * the window with a true result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using OMS.Remote.Services.Customer;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using MireDex.Client.Utils;

namespace OMS.ViewModels.Customer
{
    /// <summary>
    /// Represents one selectable customer in the merge dialog. IsMain acts like a radio button,
    /// with the parent dialog keeping only one row selected.
    /// </summary>
    public class MergeCustomerRowViewModel : EditViewModel<ViewModels.Customer.Models.MergeCustomersRowModel>
    {
        private bool _isMain;
        private WeakReferenceEx<MergeCustomersDialogViewModel> _parent;
        public MergeCustomerRowViewModel(IValidationManager validationManager
            , ViewParams viewParams
            , NavigationManager navigationManager
            , Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        /// <summary>
        /// Falls back to 0 when no model has been assigned.
        /// </summary>
        public long Id => Model?.Id ?? 0;

        public string Name => Model?.Name;

        /// <summary>
        /// Each set wraps the dialog in a new WeakReferenceEx. The getter returns null when no
        /// parent has been set.
        /// </summary>
        public MergeCustomersDialogViewModel ParentViewModel
        {
            get => _parent?.Target;
            set => _parent = new WeakReferenceEx<MergeCustomersDialogViewModel>(value);
        }

        /// <summary>
        /// Setting true notifies the parent, which unselects the other rows. Setting false changes
        /// only this row.
        /// </summary>
        public bool IsMain
        {
            get => _isMain;
            set
            {
                SetIsMain(value);
                if (value)
                    ParentViewModel?.SetMainFromRow(this);
            }
        }

        /// <summary>
        /// Updates the flag without calling the parent, so the parent can clear rows from
        /// SetMainFromRow without re-entering that method.
        /// </summary>
        public void SetIsMain(bool value)
        {
            _isMain = value;
            RaisePropertyChanged(() => IsMain);
        }
    }

    public class MergeCustomersDialogViewModel : EditViewModel<MergeCustomerRowViewModel>
    {
        private readonly CustomerService _customerService;

        private ObservableRangeCollection<MergeCustomerRowViewModel> _rows;
        private long? _mainCustomerId;
        private string _validationMessage;

        public MergeCustomersDialogViewModel(IValidationManager validationManager
            , ViewParams viewParams
            , NavigationManager navigationManager
            , Messenger messenger
            , CustomerService customerService) : base(validationManager, viewParams, navigationManager, messenger)
        {
            _customerService = customerService;
        }

        public ObservableRangeCollection<MergeCustomerRowViewModel> Rows
        {
            get => _rows;
            private set
            {
                _rows = value;
                RaisePropertyChanged(() => Rows);
            }
        }

        public long? MainCustomerId
        {
            get => _mainCustomerId;
            private set => SetProperty(() => MainCustomerId, ref _mainCustomerId, value);
        }

        public string ValidationMessage
        {
            get => _validationMessage;
            private set
            {
                _validationMessage = value;
                RaisePropertyChanged(() => ValidationMessage);
            }
        }

        /// <summary>
        /// Enabled only once a main customer has been chosen, which happens when a row's IsMain is
        /// set to true.
        /// </summary>
        public DelegateCommand MergeCommand =>
            GetCommand<DelegateCommand, BaseChildControl>(
                () => MergeCommand,
                MergeAsync,
                _ => MainCustomerId.HasValue);

        public void SetMainFromRow(MergeCustomerRowViewModel row)
        {
            foreach (var item in Rows)
            {
                // Other rows are cleared through SetIsMain rather than IsMain, which avoids
                // another call back into this method.
                if (item != row && item.IsMain)
                    item.SetIsMain(false);
            }
            MainCustomerId = row.Id;
            ValidationMessage = string.Empty;
        }

        /// <summary>
        /// Works only with exactly two rows. With any other count, or with no main customer, it
        /// returns without merging or closing the window.
        /// </summary>
        private async void MergeAsync(BaseChildControl window)
        {
            var rows = Rows?.ToList() ?? new List<MergeCustomerRowViewModel>();
            if (_mainCustomerId == null || rows.Count != 2)
                return;

            var mainId = _mainCustomerId.Value;
            // The merged customer is the row whose id differs from the main one. For example, rows
            // 5 and 9 with main 9 give a merged id of 5.
            var mergedId = rows.Select(r => r.Id).First(id => id != mainId);
            await _customerService.MergeCustomers(new OMS.Models.Shared.Customer.MergeCustomersModel { MainCustomerId = mainId, CustomerIds = [mergedId] });
            // The window closes only after the merge call has completed.
            NavigationManager.CloseWindow(window, new OMS.View.Core.Models.CloseParameter() { Result = true });
        }

        protected override async Task<bool> InitializeInternal()
        {
            // A missing parameter becomes an empty list, which gives a dialog with no rows in
            // which merging does nothing.
            var inputParams = ViewParams.Get<IList<ViewModels.Customer.Models.MergeCustomersRowModel>>("InputParameter");
            if (inputParams == null)
            {
                inputParams = new List<ViewModels.Customer.Models.MergeCustomersRowModel>();
            }

            var rows = new List<MergeCustomerRowViewModel>();
            foreach (var p in inputParams)
            {
                var vm = DependencyLocatorBase.DependencyContainer.Resolve<MergeCustomerRowViewModel>();
                // The parent is set on each row so that choosing that row as main can reach
                // SetMainFromRow.
                vm.ParentViewModel = this;
                vm.Model = p;
                rows.Add(vm);
            }

            Rows = new ObservableRangeCollection<MergeCustomerRowViewModel>(rows);
            // No row starts as main, so the merge command stays disabled until the user picks one.
            MainCustomerId = null;
            ValidationMessage = string.Empty;

            await base.InitializeInternal();

            return true;
        }
    }
}
