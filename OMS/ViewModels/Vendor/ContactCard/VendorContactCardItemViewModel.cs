/*
 * Exposes one vendor contact card model to the UI as read-only properties and keeps an observable
 * copy of its group list. InitializeInternal copies the model's groups into that collection and
 * subscribes weakly to its changes. Each change writes the collection back to the model and raises
 * property notifications, so GroupsDisplay stays current. DestroyInternal removes the
 * subscription, and selection can only be set through ISelectableItemViewModel.
 */
using OMS.Domain.Base;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Shared.Common;
using OMS.Shared.Common.Models;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;

using MireDex.Client.Utils;

namespace OMS.ViewModels.Vendor.ContactCard
{
    public class VendorContactCardItemViewModel : EditViewModel<VendorContactCardModel>, ISelectableItemViewModel
    {
        private ObservableCollection<VendorContactCardGroupInfoModel> _groupInfos;
        private bool _selected;
        /// <summary>
        /// Held weakly so this item does not keep the parent alive; the getter returns null if the
        /// parent was never set or has been collected.
        /// </summary>
        private WeakReferenceEx<VendorManagementViewModel> _parentViewModel;

        public VendorContactCardItemViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        public VendorManagementViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<VendorManagementViewModel>(value);
        }

        public bool Selected => _selected;
        /// <summary>
        /// Each set raises a change for the public Selected property, even when the value is
        /// unchanged.
        /// </summary>
        bool ISelectableItemViewModel.Selected { get => _selected; set { _selected = value; RaisePropertyChanged(() => Selected); } }

        public string ContactName => Model.ContactName;

        public string Title => Model.Title;

        public string Phone => Model.Phone;

        public string Mobile => Model.Mobile;

        public string Fax => Model.Fax;

        public string Email => Model.Email;

        public bool ItemReceipt => Model.ItemReceipt;

        public bool PO => Model.PO;

        public bool Credit => Model.Credit;

        public bool Bill => Model.Bill;

        public bool VendorReport => Model.VendorReport;

        public Guid? IdForSave => Model.IdForSave;

        public ObservableCollection<VendorContactCardGroupInfoModel> GroupInfos => _groupInfos;

        public string GroupsDisplay
        {
            get
            {
                // Covers a null or empty collection, such as before InitializeInternal has run.
                // Otherwise two groups named A and B give "A; B".
                if (!(GroupInfos?.Count > 0))
                    return string.Empty;
                return string.Join("; ", GroupInfos.Select(x => x.Name));
            }
        }

        #region Overrides
        protected override Task<bool> InitializeInternal()
        {
            var result = base.InitializeInternal();
            // A null model list becomes an empty collection, so GroupInfos is never null after
            // initialization and later additions still reach the model.
            _groupInfos = Model.GroupInfos != null 
                ? new ObservableCollection<VendorContactCardGroupInfoModel>(Model.GroupInfos) 
                : new ObservableCollection<VendorContactCardGroupInfoModel>();
            CollectionChangedEventManager.AddHandler(_groupInfos, OnGroupInfosCollectionChanged);
            return result;
        }

        protected override void DestroyInternal()
        {
            base.DestroyInternal();
            CollectionChangedEventManager.RemoveHandler(_groupInfos, OnGroupInfosCollectionChanged);
        }
        #endregion

        private void OnGroupInfosCollectionChanged(object sender,NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // Replaces the model's list with a fresh snapshot instead of editing it in place.
            Model.GroupInfos = GroupInfos.ToList();
            RaisePropertiesChanged();
        }
    }
}
