/*
 * Wraps one imported customer row for display, exposing its fields as read-only properties and
 * keeping a selection flag. Each getter reads through Model with null propagation, so it gives
 * null when no model is set, and OpeningBalance gives zero. The parent panel is held in a
 * WeakReferenceEx and read back through its Target.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared.ExcelModels;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Customer.DetailedPanels
{
    public class ImportCustomersItemViewModel : ValidationViewModel, ISelectableItemViewModel
    {
        #region Members

        private WeakReferenceEx<ImportCustomersDetailedPanelViewModel> _parentViewModel;
        private CustomerExcelInfo _model;
        private bool _selected;

        #endregion

        public ImportCustomersItemViewModel(IValidationManager validationManager, NavigationManager navigationManager,
            Messenger messenger, ViewParams viewParams) : base(validationManager, navigationManager, messenger,
            viewParams)
        {
        }

        #region Properties

        /// <summary>
        /// The getter returns null when no parent has been set. Each set wraps the new value in a
        /// fresh WeakReferenceEx.
        /// </summary>
        public ImportCustomersDetailedPanelViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<ImportCustomersDetailedPanelViewModel>(value);
        }

        public CustomerExcelInfo Model
        {
            get => _model;
            set => _model = value;
        }

        public bool Selected
        {
            get => _selected;
            set => SelectInternal(value);
        }

        /// <summary>
        /// Null means no created customer is linked to the row. The panel's not-created filter
        /// keeps such rows, and CreateAsync fills the id from the bulk action result.
        /// </summary>
        public long? ExistingId
        {
            get => Model?.ExistingId;
        }

        public string CustomerName
        {
            get => Model?.Company;
        }

        public string FirstName
        {
            get => Model?.FirstName;
        }

        public string LastName
        {
            get => Model?.LastName;
        }

        public string JobTitle
        {
            get => Model?.JobTitle;
        }

        public string CustomerType
        {
            get => Model?.CustomerType;
        }

        public string Email
        {
            get => Model?.Email;
        }

        public string Notes
        {
            get => Model?.Notes;
        }

        public string BillingAddress
        {
            get => Model?.BillingAddress;
        }

        public string ShippingAddress
        {
            get => Model?.ShippingAddress;
        }

        public decimal OpeningBalance
        {
            get => Model?.OpeningBalance ?? 0.0m;
        }

        public string SalesRep
        {
            get => Model?.SalesRep;
        }
        
        public string ParentCustomer
        {
            get => Model?.ParentCustomer;
        }
        #endregion

        /// <summary>
        /// Only updates the flag and raises Selected. The panel's SelectionChanged has to be called
        /// separately so that SelectAll and the command states follow.
        /// </summary>
        public void SelectInternal(bool value)
        {
            _selected = value;

            RaisePropertyChanged(() => Selected);
        }
    }
}
