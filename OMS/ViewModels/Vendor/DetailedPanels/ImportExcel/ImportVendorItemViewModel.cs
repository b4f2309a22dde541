/*
 * Wraps one vendor row read from an Excel import as an editable, selectable list item whose
 * read-only properties pass straight through to the underlying VendorExcelInfoDto. Selection is
 * kept in a local field. Setting it through Selected also notifies the parent list, while
 * SetSelection alone only updates the field and raises the change. The parent is stored inside a
 * WeakReferenceEx wrapper and read back through its Target.
 */
using MireDex.Client.Utils;
using OMS.Models.Shared;
using OMS.Shared.Common;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.ViewModels.Core.Base.Interfaces;
using OMS.Utils.Helpers.Messenger;
using OMS.Schedule.Common.ViewModels.Interfaces;
using OMS.Domain.Base.Interfaces;
using OMS.Models.Shared.ExcelModels;

namespace OMS.ViewModels.Vendor.DetailedPanels.ImportExcel
{
    public class ImportVendorItemViewModel : EditViewModel<VendorExcelInfoDto>, IBaseSelectableListItemModel, IIdModel
    {
        private bool _selected;
        private WeakReferenceEx<ISelectableListViewModel>? _parentViewModel;

        public ImportVendorItemViewModel(IValidationManager validationManager,
            ViewParams viewParams,
            NavigationManager navigationManager,
            Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        public ISelectableListViewModel? ParentViewModel
        {
            get => _parentViewModel?.Target;
            // Each assignment builds a new wrapper, even for null. Readers use ?. on the result.
            set => _parentViewModel = new WeakReferenceEx<ISelectableListViewModel>(value);
        }

        /// <summary>
        /// SetSelection runs first so the parent sees the new value. The list side can call
        /// SetSelection directly to change a row without being called back.
        /// </summary>
        public bool Selected { get => _selected; set { SetSelection(value); ParentViewModel?.SelectionChanged(); } }

        /// <summary>
        /// Every change of Selected goes through here and raises a notification so bindings
        /// refresh; the user's tick also tells the list.
        /// </summary>
        public void SetSelection(bool isSelected)
        {
            _selected = isSelected;

            RaisePropertyChanged(() => Selected);
        }

        /// <summary>
        /// A null Model yields null here instead of reaching into the DTO.
        /// </summary>
        public long? ExistingId => Model?.ExistingId;

        public string? VendorName => Model.CompanyName;

        public string? FirstName => Model.FirstName;

        public string? LastName => Model.LastName;

        public string? VendorType => Model.VendorType;

        public string? Email => Model.Email;

        public string? CCEmails => Model.CCEmails;

        public string? Notes => Model.Notes;

        public string? ShippingAddress => Model.ShippingAddress;

        public string? BillingAddress => Model.BillingAddress;

        /// <summary>
        /// The explicit IIdModel implementation reads and writes the base Id, so both names refer
        /// to the same value.
        /// </summary>
        long? IIdModel.Id
        {
            get => Id;
            set => Id = value;
        }
    }
}
