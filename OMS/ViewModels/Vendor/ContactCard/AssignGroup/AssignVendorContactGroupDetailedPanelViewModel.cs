/*
 * Runs a panel that assigns contact groups to a batch of vendor contact cards. InitData merges the
 * passed cards into ContactCards, copies the parent's parent's contact group models into
 * AvailableGroups and starts with one empty group row. Each row links back to this panel and uses
 * GetAvailableGroups and the shared AvailableGroups for its choices. AssignGroup first creates
 * parent group view models for groups that have no IdForSave yet, then adds every selected group
 * to every card that lacks it, rechecks each card and closes the panel. ParentViewModel must be
 * set before InitData or AssignGroup runs, since both reach through
 * ParentViewModel.ParentViewModel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.Utils;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Vendor.ContactCard.AssignGroup
{
    public class AssignVendorContactGroupDetailedPanelViewModel : DetailedPanelViewModel
    {
        #region Private fields

        private ObservableRangeCollection<AssignVendorContactGroupItemViewModel> _groups;
        private ObservableRangeCollection<VendorContactCardItemViewModel> _contactCards;
        /// <summary>
        /// ParentViewModel returns null when this is unset or its Target is null.
        /// </summary>
        private WeakReferenceEx<VendorEditViewModel> _parentViewModel;

        #region Constructors

        public AssignVendorContactGroupDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {

        }

        #endregion Constructors

        #region Commands

        public SimpleAsyncDelegateCommand AddGroupCommand
        {
            get
            {
                return GetAsyncCommand(() => AddGroupCommand, AddGroup);
            }
        }

        public SimpleAsyncDelegateCommand AssignGroupCommand
        {
            get
            {
                // CanAssignGroup is re-evaluated whenever AddGroup calls RaiseCanExecuteChanged.
                return GetAsyncCommand(() => AssignGroupCommand, AssignGroup, CanAssignGroup);
            }
        }

        public DelegateCommand RemoveContactCardCommand
        {
            get
            {
                return GetCommand<DelegateCommand, VendorContactCardItemViewModel>(() => RemoveContactCardCommand, RemoveContactCard);
            }
        }

        #endregion Commands

        #endregion Private fields

        #region Props
        public VendorEditViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<VendorEditViewModel>(value);
        }
        /// <summary>
        /// Holds the same model objects as the parent's contact groups, plus any groups created
        /// through a row's dialog, which have a null IdForSave until AssignGroup runs.
        /// </summary>
        public ObservableCollection<VendorContactGroupModel> AvailableGroups { get; set; }
        public ObservableRangeCollection<AssignVendorContactGroupItemViewModel> Groups
        {
            get
            {
                return _groups;
            }
            set
            {
                _groups = value;
                RaisePropertyChanged(() => Groups);
            }
        }

        public ObservableRangeCollection<VendorContactCardItemViewModel> ContactCards
        {
            get
            {
                return _contactCards;
            }
            set
            {
                _contactCards = value;
                RaisePropertyChanged(() => ContactCards);
            }
        }

        #region Route methods

        /// <summary>
        /// Example: with A, B and C available and rows selecting A and B, the call for the row
        /// holding B returns B and C; A is taken by another row, and the row's own choice is
        /// skipped. A row with no selection excludes nothing.
        /// </summary>
        public IList<VendorContactGroupModel> GetAvailableGroups(AssignVendorContactGroupItemViewModel group)
        {
            //get the unselected groups in all available groups
            return AvailableGroups
                .Where(x => Groups.Where(c => c != group).All(c => c.SelectedGroup != x))
                .ToList();
        }
        #endregion Route methods

        #endregion Props

        #region Overrides

        protected override async Task InitData(object param)
        {
            // ContactCards survives repeated InitData calls until ClearDataInternal, so later
            // calls append only cards that Contains does not already find.
            if (ContactCards == null)
            {
                ContactCards = new ObservableRangeCollection<VendorContactCardItemViewModel>(); 
            }

            if (param is List<VendorContactCardItemViewModel> models)
            {
                var newVms = new List<VendorContactCardItemViewModel>();
                foreach (var item in models)
                {
                    if (!ContactCards.Contains(item))
                    { 
                        newVms.Add(item);
                    }
                }
                ContactCards.AddRange(newVms);
            }

            // Groups is replaced on every call, dropping earlier rows; it must exist before
            // AddGroup, which adds through the field.
            Groups = new ObservableRangeCollection<AssignVendorContactGroupItemViewModel>();

            // Snapshot of the parent's group models taken at init; groups created later in rows
            // are added only here until AssignGroup.
            AvailableGroups = new ObservableRangeCollection<VendorContactGroupModel>(ParentViewModel.ParentViewModel.ContactCards.ContactGroups.Select(x => x.Model));
            
            // Adds one row up front so the user can pick a group right away.
            await AddGroup();
        }

        protected override void ClearDataInternal()
        {
            // With Groups null, CanAssignGroup returns true, and the next InitData builds a fresh
            // ContactCards.
            ContactCards = null;
            Groups = null;
            AvailableGroups = null;
        }

        #endregion Overrides

        #region Command Execute

        private async Task AddGroup()
        {
            // The row gets its ParentViewModel before Initialize because its search and add-group
            // commands read this panel's AvailableGroups.
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<AssignVendorContactGroupItemViewModel>();

            vm.ParentViewModel = this;

            await vm.Initialize();

            // The new row is validated at once, so CanAssignGroup reflects its state from the
            // start.
            vm.Validate();

            _groups.Add(vm);

            // Makes AssignGroupCommand re-run CanAssignGroup now that a row was added.
            RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Adds the newly created groups to the parent's contact groups, assigns the selected groups to the contact cards and checks the contact cards
        /// </summary>
        /// <returns></returns>
        private async Task AssignGroup()
        {
            this.Wait(true);

            //add new groups in parent's contact groups
            foreach (var newGroup in AvailableGroups.Where(x => x.IdForSave == null))
            {
                // Each group with a null IdForSave was created in a row's dialog, whether or not
                // any row still selects it; it gets a parent view model whose model carries a
                // fresh Guid.
                var vm = DependencyLocatorBase.DependencyContainer.Resolve<VendorContactGroupViewModel>();
                vm.ParentViewModel = ParentViewModel;
                vm.Model = new VendorContactGroupModel()
                {
                    IdForSave = Guid.NewGuid(),
                    Name = newGroup.Name
                };
                // Writing the Guid back into the shared model lets rows whose SelectedGroup is
                // this object match it in the card loop below, so it must come before that loop.
                newGroup.IdForSave = vm.IdForSave;
                // Because the new model has no Id and already has an IdForSave, Initialize loads
                // no group items and adds no empty one.
                await vm.Initialize();
                ParentViewModel.ParentViewModel.ContactCards.ContactGroups.Add(vm);
            }

            //add new group into selected contact cards
            foreach (var contactCard in ContactCards)
            {
                foreach (var group in Groups)
                {
                    // A card that already holds an info with this IdForSave is skipped, so
                    // assigning the same group twice adds no duplicate; Id is null for newly
                    // created groups.
                    if (contactCard.GroupInfos.FirstOrDefault(x => x.IdForSave == group.SelectedGroup.IdForSave) == null)
                    {
                        contactCard.GroupInfos.Add(new VendorContactCardGroupInfoModel
                        {
                            Id = group.SelectedGroup.Id,
                            IdForSave = group.SelectedGroup.IdForSave,
                            Name = group.SelectedGroup.Name
                        });
                    }
                }

                // Each card is checked once, after all selected groups have been added to it.
                await ParentViewModel.ParentViewModel.ContactCards.CheckContactCard(contactCard);
            }

            ClosePanel();

            this.Wait(false);
        }

        private bool CanAssignGroup()
        {
            // Calls Validate on every row each time, so checking can-execute also refreshes row
            // errors; an empty Groups also yields true.
            if (Groups != null) return Groups.All(x => x.Validate() == ViewModels.Core.Validation.ValidationResult.Successful);
            return true;
        }

        private void RemoveContactCard(VendorContactCardItemViewModel vm)
        {
            // Only drops the card from this panel; its GroupInfos are left as they are.
            ContactCards.Remove(vm);
        }

        #endregion Command Execute
    }
}
