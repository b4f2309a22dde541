using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MireDex.Client.Utils;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Shared.Common;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using System.Threading.Tasks;

namespace OMS.ViewModels.Customer.CustomerEditViewModel.Contacts.AssignGroup
{
    /// <summary>
    /// View model controlling assign group detailed panel.
    /// </summary>
    /// <seealso cref="OMS.ViewModels.Core.Base.DetailedPanelViewModel" />
    public class AssignContactGroupDetailedPanelViewModel : DetailedPanelViewModel
    {
        private ObservableRangeCollection<AssignContactGroupItemViewModel> _groups;
        private ObservableRangeCollection<ContactCardItemViewModel> _contactCards;
        private WeakReferenceEx<CustomerEditViewModel> _parentViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignContactGroupDetailedPanelViewModel"/> class.
        /// </summary>
        /// <param name="validationManager">The validation manager.</param>
        /// <param name="viewParams">The view parameters.</param>
        /// <param name="navigationManager">The navigation manager.</param>
        /// <param name="messenger">The messenger.</param>
        public AssignContactGroupDetailedPanelViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, Messenger messenger)
            : base(validationManager, viewParams, navigationManager, messenger)
        {
        }

        /// <summary>
        /// Gets the add group command.
        /// </summary>
        /// <value>
        /// The add group command.
        /// </value>
        public MireDex.Client.Commands.DelegateCommand AddGroupCommand => GetCommand(() => AddGroupCommand, AddGroup);

        /// <summary>
        /// Gets the assign group command.
        /// </summary>
        /// <value>
        /// The assign group command.
        /// </value>
        public MireDex.Client.Commands.DelegateCommand AssignGroupCommand => GetCommand(() => AssignGroupCommand, AssignGroup, CanAssignGroup);

        /// <summary>
        /// Gets the remove contact card command.
        /// </summary>
        /// <value>
        /// The remove contact card command.
        /// </value>
        public MireDex.Client.Commands.DelegateCommand RemoveContactCardCommand => GetCommand<MireDex.Client.Commands.DelegateCommand, ContactCardItemViewModel>(() => RemoveContactCardCommand, RemoveContactCard);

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
        /// Gets or sets the available groups.
        /// </summary>
        /// <value>
        /// The available groups.
        /// </value>
        public ObservableCollection<CustomerContactGroupModel> AvailableGroups
        { get; set; }

        /// <summary>
        /// Gets the groups.
        /// </summary>
        /// <value>
        /// The groups.
        /// </value>
        public ObservableRangeCollection<AssignContactGroupItemViewModel> Groups
        {
            get => _groups;
            set
            {
                _groups = value;
                RaisePropertyChanged(() => Groups);
            }
        }

        /// <summary>
        /// Gets the contact cards.
        /// </summary>
        /// <value>
        /// The contact cards.
        /// </value>
        public ObservableRangeCollection<ContactCardItemViewModel> ContactCards
        {
            get => _contactCards;
            set
            {
                _contactCards = value;
                RaisePropertyChanged(() => ContactCards);
            }
        }

        /// <summary>
        /// Gets the available groups.
        /// </summary>
        /// <param name="group">The group.</param>
        /// <returns></returns>
        public IList<CustomerContactGroupModel> GetAvailableGroups(AssignContactGroupItemViewModel group)
        {
            // Each row offers only groups not chosen by the other rows, so one group cannot be
            // picked twice; the row's own choice stays listed.
            return AvailableGroups.Where(x => Groups.Where(c => c != group).All(c => c.SelectedGroup != x)).ToList();
        }

        /// <summary>
        /// Initializes the panel data from the passed parameter.
        /// </summary>
        /// <param name="param">The parameter.</param>
        /// <returns></returns>
        protected override Task InitData(object param)
        {
            // The card list survives repeated opens, so calling again adds the new cards to those
            // already shown.
            if (ContactCards == null) ContactCards = new ObservableRangeCollection<ContactCardItemViewModel>();
            if (param is List<ContactCardItemViewModel> list)
            {
                List<ContactCardItemViewModel> cardsToAdd = new List<ContactCardItemViewModel>();
                foreach (var card in list)
                {
                    // Skips cards already listed so a card passed twice, or passed again, appears
                    // once.
                    if (!ContactCards.Contains(card) && !cardsToAdd.Contains(card))
                        cardsToAdd.Add(card);
                }
                ContactCards.AddRange(cardsToAdd);
            }

            // Groups are rebuilt on every open, starting with one empty row, while cards
            // accumulate.
            Groups = new ObservableRangeCollection<AssignContactGroupItemViewModel>();
            // Holds the models of the existing groups; new groups created in the panel are added
            // here with no IdForSave until assigned.
            AvailableGroups = new ObservableRangeCollection<CustomerContactGroupModel>(
                ParentViewModel.ContactGroups.Select(x => x.Model));
            AddGroup();
            return Task.CompletedTask;
        }

        protected override void ClearDataInternal()
        { 
            ContactCards = null;
            Groups = null;
            AvailableGroups = null;
        }

        private void AddGroup()
        {
            var group = DependencyLocatorBase.DependencyContainer.Resolve<AssignContactGroupItemViewModel>();
            group.ParentViewModel = this;
            group.Initialize();
            // Validated at once so the empty required selection disables Assign until a group is
            // picked.
            group.Validate();
            Groups.Add(group);
            RaiseCanExecuteChanged();
        }

        private void AssignGroup()
        {
            Wait(true);
            // Groups without an IdForSave were created in this panel; each one becomes a real
            // group view model first so the links added below point at an existing group.
            foreach (var group in AvailableGroups.Where(x => x.IdForSave == null))
            {
                CustomerContactGroupViewModel vm = DependencyLocatorBase.DependencyContainer
                    .Resolve<CustomerContactGroupViewModel>();
                vm.ParentViewModel = ParentViewModel;
                vm.Model = new CustomerContactGroupModel()
                {
                    IdForSave = Guid.NewGuid(),
                    Name = group.Name
                };
                // Written back before the card loop, which looks up and stores this IdForSave.
                group.IdForSave = vm.IdForSave;
                vm.Initialize();
                ParentViewModel.ContactGroups.Add(vm);
            }

            foreach (var contactCard in ContactCards)
            {
                foreach (var group in Groups)
                {
                    // Skips a group the card already has, matched by IdForSave, so assigning twice
                    // adds no duplicate.
                    if (contactCard.GroupInfos.FirstOrDefault(x => x.IdForSave == group.SelectedGroup.IdForSave) == null)
                        contactCard.GroupInfos.Add(new CustomerContactCardGroupInfoModel()
                        {
                            Id = group.SelectedGroup.Id,
                            IdForSave = group.SelectedGroup.IdForSave,
                            Name = group.SelectedGroup.Name
                        });
                }

                ParentViewModel.CheckContactCard(contactCard);
            }

            ClosePanel();
            Wait(false);
        }

        /// <summary>
        /// Calls Validate on every row, which also refreshes their error state; no rows means
        /// allowed.
        /// </summary>
        private bool CanAssignGroup()
        {
            if (Groups != null)
                return Groups.All(x => x.Validate() == ValidationResult.Successful);
            return true;
        }

        private void RemoveContactCard(ContactCardItemViewModel vm)
        {
            ContactCards.Remove(vm);
        }
    }
}
