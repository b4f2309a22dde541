using System;
using System.Collections.ObjectModel;
using System.Linq;
using OMS.Attributes;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Customer.CustomerEditViewModel.Contacts
{
    /// <summary>
    /// View model controlling contact group.
    /// </summary>
    /// <seealso cref="OMS.ViewModels.Core.Base.EditViewModel{OMS.Domain.Models.Customer.ContactCards.CustomerContactGroupModel}" />
    public class CustomerContactGroupViewModel : EditViewModel<CustomerContactGroupModel>
    {
        private ObservableCollection<CustomerContactCardGroupInfoViewModel> _groupItems;
        private bool _isNameUnique;
        /// <summary>
        /// Held weakly; ParentViewModel reads null once the customer edit view model is collected.
        /// </summary>
        private WeakReferenceEx<CustomerEditViewModel> _parentViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerContactGroupViewModel"/> class.
        /// </summary>
        /// <inheritdoc />
        public CustomerContactGroupViewModel(IValidationManager validationManager, MireDex.Client.Utils.ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        /// <summary>
        /// Gets the remove command.
        /// </summary>
        /// <value>
        /// The remove command.
        /// </value>
        public MireDex.Client.Commands.DelegateCommand RemoveCommand => GetCommand(() => RemoveCommand, Remove);

        /// <summary>
        /// Gets the add group info command.
        /// </summary>
        /// <value>
        /// The add group info command.
        /// </value>
        public MireDex.Client.Commands.DelegateCommand AddGroupInfoCommand => GetCommand(() => AddGroupInfoCommand, AddGroupInfo);


        /// <summary>
        /// Gets or sets the parent view model.
        /// </summary>
        /// <value>
        /// The parent view model.
        /// </value>
        public CustomerEditViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<CustomerEditViewModel>(value);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is name unique.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is name unique; otherwise, <c>false</c>.
        /// </value>
        public bool IsNameUnique
        {
            get => _isNameUnique;
            set
            {
                _isNameUnique = value;
                RaisePropertyChanged(() => IsNameUnique);
            }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [RequiredRule (Order = 0)]
        [ServerUniqueRule(Order = 1, IsUniqueProperty = nameof(IsNameUnique), ErrorMessage = "Name is not unique.")]
        public string Name
        {
            get => Model.Name;
            set
            {
                SetProperty(() => Name, () => Model.Name, Model, value);
                ValidateNameUnique();
            }
        }

        /// <summary>
        /// Gets the group items.
        /// </summary>
        /// <value>
        /// The group items.
        /// </value>
        public ObservableCollection<CustomerContactCardGroupInfoViewModel> GroupItems
        {
            get => _groupItems;
            set
            {
                _groupItems = value;
                RaisePropertyChanged(() => GroupItems);
            }
        }

        /// <summary>
        /// Gets or sets the identifier for save.
        /// </summary>
        /// <value>
        /// The identifier for save.
        /// </value>
        public Guid? IdForSave
        {
            get => Model.IdForSave;
            set => Model.IdForSave = value;
        }


        public void RemoveGroupItem(CustomerContactCardGroupInfoViewModel vm)
        {
            // Matched by IdForSave rather than Id, so groups created in this session, which have
            // no Id yet, are still found. A row with no selected card only leaves GroupItems.
            var groupInfo = vm.SelectedContactCard?.GroupInfos?.FirstOrDefault(x => x.IdForSave == IdForSave);
            if (groupInfo != null)
                vm.SelectedContactCard.GroupInfos.Remove(groupInfo);
            GroupItems.Remove(vm);
        }

        /// <summary>
        /// Initializes the internal.
        /// </summary>
        /// <returns>
        /// Task with bool if data is set correctly
        /// </returns>
        protected override System.Threading.Tasks.Task<bool> InitializeInternal()
        {
            var res = base.InitializeInternal();
            GroupItems = new ObservableCollection<CustomerContactCardGroupInfoViewModel>();
            // A group with no Id has not been saved, so there are no existing card links to load
            // for it.
            if (Model.Id != null)
                foreach (var groupInfo in ParentViewModel.ContactCardModels.SelectMany(x => x.GroupInfos)
                             .Where(x => x.Id == Model.Id))
                {
                    var vm = DependencyLocatorBase.DependencyContainer.Resolve<CustomerContactCardGroupInfoViewModel>();
                    vm.ParentViewModel = this;
                    vm.IsAdministrator = groupInfo.IsAdministrator;
                    // Assumes every loaded group info carries an IdForSave; a null value throws
                    // here.
                    vm.IdForSave = groupInfo.IdForSave.Value;
                    // Finds the card by reference equality of the group info object, so the info
                    // must be the same instance taken from the card's GroupInfos.
                    vm.SetContactCard(ParentViewModel.ContactCardModels.FirstOrDefault(x =>
                        x.GroupInfos.Any(c => c == groupInfo)));
                    vm.Initialize();
                    GroupItems.Add(vm);
                }

            // Rows reuse the IdForSave of the first loaded row so every row of one group shares a
            // key; a new empty group gets a fresh Guid and one blank row.
            if (IdForSave == null)
            {
                IdForSave = GroupItems.FirstOrDefault()?.IdForSave ?? Guid.NewGuid();
                if (GroupItems.Count == 0) AddGroupInfo();
            }

            ValidateNameUnique();
            return res;
        }

        private void AddGroupInfo()
        {
            var vm = DependencyLocatorBase.DependencyContainer.Resolve<CustomerContactCardGroupInfoViewModel>();
            vm.ParentViewModel = this;
            vm.IdForSave = IdForSave.Value;
            vm.Initialize();
            GroupItems.Add(vm);
        }
        
        private void ValidateNameUnique()
        {
            // An empty name is left to the required rule, so it is not also reported as a
            // duplicate.
            if (string.IsNullOrEmpty(Name))
            {
                IsNameUnique = true;
            }
            // Comparison ignores case, so "Sales" and "SALES" clash. Other groups with a null Name
            // throw here.
            else if (ParentViewModel.ContactGroups.Where(x => x != this).All(x =>
                    !x.Name.ToUpperInvariant().Equals(Name.ToUpperInvariant())))
                IsNameUnique = true;
            else
                IsNameUnique = false;

            Validate(() => Name);
            RaiseCanExecuteChanged();
        }

        private void Remove()
        {
            ParentViewModel.DeleteContactGroup(this);
        }
    }
}
