/*
 * Edits one vendor contact group in the vendor edit screen, wrapping VendorContactGroupModel and
 * keeping GroupItems, the rows that link contact cards to the group. InitializeInternal builds one
 * row for each matching GroupInfo found on the parent's parent's contact card models when the
 * group has an Id. When IdForSave is unset, it assigns one and adds an empty row if there are no
 * rows. Each Name change runs a case-insensitive uniqueness check against the sibling groups and
 * feeds the result to the ServerUniqueRule through IsNameUnique. ParentViewModel must be set
 * before Initialize or a non-empty Name, since both reach through
 * ParentViewModel.ParentViewModel.ContactCards. Group validation state changes are forwarded to
 * the parent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Core.Base.Events;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Models.Shared.Base;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Vendor.ContactCard
{
    public class VendorContactGroupViewModel : EditViewModel<VendorContactGroupModel>
    {
        private ObservableCollection<VendorContactCardGroupInfoViewModel> _groupItems;
        /// <summary>
        /// Read by the ServerUniqueRule on Name through IsUniqueProperty and written only by
        /// ValidateNameUnique.
        /// </summary>
        private bool _isNameUnique;
        private WeakReferenceEx<VendorEditViewModel> _parentViewModel;

        #region Constructors

        public VendorContactGroupViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {

        }

        #endregion Constructors

        #region Commands

        public DelegateCommand RemoveCommand
        {
            get
            {
                return GetCommand(() => RemoveCommand, Remove);
            }
        }

        public SimpleAsyncDelegateCommand AddGroupInfoCommand
        {
            get
            {
                return GetAsyncCommand(() => AddGroupInfoCommand, AddGroupInfo);
            }
        }

        #endregion Commands

        #region Props

        public VendorEditViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<VendorEditViewModel>(value);
        }

        public bool IsNameUnique
        {
            get
            {
                return _isNameUnique;
            }
            set
            {
                _isNameUnique = value;
            }
        }

        [RequiredRule(Order = 0, RuleGroup = "Contact Group Tab")]
        [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.", RuleGroup = "Contact Group Tab")]
        public string Name
        {
            get
            {
                return Model.Name;
            }
            set
            {
                // The model's name is updated first, so the uniqueness check and validation see
                // the new value.
                SetProperty(() => Name, () => Model.Name, Model, value);
                ValidateNameUnique();
            }
        }

        public ObservableCollection<VendorContactCardGroupInfoViewModel> GroupItems
        {
            get
            {
                return _groupItems;
            }
            set
            {
                _groupItems = value;
            }
        }

        /// <summary>
        /// Passes through to the model; GroupInfo entries on contact cards refer to this group by
        /// this value.
        /// </summary>
        public Guid? IdForSave
        {
            get => Model.IdForSave;
            set => Model.IdForSave = value;
        }

        #endregion Props

        #region Methods

        /// <summary>
        /// Removes this group's entry, matched by IdForSave, from the row's card, then drops the
        /// row; if the row has no card or the card has no GroupInfos, the row is still dropped.
        /// </summary>
        public void RemoveGroupItem(VendorContactCardGroupInfoViewModel vm)
        {
            var foundGroup = vm.SelectedContactCard?.GroupInfos?.FirstOrDefault(x => x.IdForSave == IdForSave);

            if (foundGroup != null)
            {
                vm.SelectedContactCard.GroupInfos.Remove(foundGroup);
            }

            GroupItems.Remove(vm);           
        }

        protected override async Task<bool> InitializeInternal()
        {

            var result = await base.InitializeInternal();

            // GroupItems is rebuilt on every initialize.
            GroupItems = new ObservableCollection<VendorContactCardGroupInfoViewModel>();

            if (Model.Id != null)
            {
                // Example: if two cards each carry an info whose Id equals Model.Id, two rows are
                // built; a group with a null Id loads none.
                foreach (var groupInfo in ParentViewModel.ParentViewModel.ContactCards.ContactCardModels.SelectMany(x => x.GroupInfos).Where(x => x.Id == Model.Id))
                {
                    var vm = DependencyLocatorBase.DependencyContainer.Resolve<VendorContactCardGroupInfoViewModel>();

                    vm.ParentViewModel = this;
                    vm.IsAdministrator = groupInfo.IsAdministrator;
                    // Expects every loaded GroupInfo to have an IdForSave.
                    vm.IdForSave = groupInfo.IdForSave.Value;
                    // Links the row to the card whose GroupInfos contain this very info.
                    vm.SetContactCard(ParentViewModel.ParentViewModel.ContactCards.ContactCardModels.FirstOrDefault(x => x.GroupInfos.Any(c => c == groupInfo)));

                    await vm.Initialize();
                    GroupItems.Add(vm);
                }
            }

            if (IdForSave == null)
            {
                // Example: a brand-new group with no rows gets a fresh Guid and then one empty
                // row; a group created by the assign panel already has IdForSave, so this block is
                // skipped and GroupItems stays empty.
                IdForSave = GroupItems.FirstOrDefault()?.IdForSave ?? Guid.NewGuid();

                if (GroupItems.Count == 0)
                {
                    await AddGroupInfo();
                }
            }

            // Checked after loading so the rule state matches the current sibling names.
            ValidateNameUnique();

            return result;
        }

        protected override void AttachEvents()
        {
            // Unsubscribed in DestroyInternal.
            ValidationManager?.GroupHasErrorsStateChanged.Add(GroupValidationStateChanged);
        }

        protected override void DestroyInternal()
        {
            ValidationManager?.GroupHasErrorsStateChanged.Remove(GroupValidationStateChanged);
            base.DestroyInternal();
        }

        #region Command Execute

        private async Task AddGroupInfo()
        {
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<VendorContactCardGroupInfoViewModel>();

            vm.ParentViewModel = this;
            // IdForSave must be set first; InitializeInternal assigns it before calling this.
            vm.IdForSave = IdForSave.Value;
            await vm.Initialize();
            GroupItems.Add(vm);
        }

        private void ValidateNameUnique()
        {
            // An empty name counts as unique, so only the RequiredRule reports it; otherwise the
            // name is compared with every other group's name in the parent's list in upper case,
            // skipping empty names, so "Sales" and "SALES" collide.
            if (string.IsNullOrEmpty(Name))
            {
                IsNameUnique = true;
            }
            else if (ParentViewModel.ParentViewModel.ContactCards.ContactGroups.Where(x => x != this).All(x => string.IsNullOrEmpty(x.Name) || !x.Name.ToUpperInvariant().Equals(Name.ToUpperInvariant())))
            {
                IsNameUnique = true;
            }
            else
            {
                IsNameUnique = false;
            }

            // Revalidates Name with the new IsNameUnique and refreshes command states.
            Validate(() => Name);
            RaiseCanExecuteChanged();
        }

        private void Remove()
        {
            // Deletion is left to the contact cards owner, which holds the group list.
            ParentViewModel.ParentViewModel.ContactCards.DeleteContactGroup(this);
        }

        #endregion Command Execute

        #region Events

        private void GroupValidationStateChanged(object sender, GenericEventArgs<KeyValuePair<string, bool>> e)
        {
            // If the parent is unset or its Target is null, the event is ignored.
            ParentViewModel?.GroupValidationStateChanged(sender, e);

        }

        #endregion Events

        #endregion Methods
    }
}
