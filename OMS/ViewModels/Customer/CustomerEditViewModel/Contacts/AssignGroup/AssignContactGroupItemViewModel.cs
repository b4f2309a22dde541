using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Domain.Base;
using OMS.Domain.Models.Contact;
using OMS.Domain.Models.Customer.ContactCards;
using OMS.Domain.Models.Filter;
using OMS.Navigation;
using OMS.Shared.Common;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;

namespace OMS.ViewModels.Customer.CustomerEditViewModel.Contacts.AssignGroup
{
    /// <summary>
    /// View model controlling assign contact group item.
    /// </summary>
    /// <seealso cref="OMS.ViewModels.Core.Base.ValidationViewModel" />
    public class AssignContactGroupItemViewModel : ValidationViewModel
    {
        private readonly NavigationExplorer _navigationExplorer;
        private CustomerContactGroupModel _selectedGroup;
        private List<CustomerContactGroupModel> _availableGroups;
        private WeakReferenceEx<AssignContactGroupDetailedPanelViewModel> _parentViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignContactGroupItemViewModel" /> class.
        /// </summary>
        /// <inheritdoc />
        public AssignContactGroupItemViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger, MireDex.Client.Utils.ViewParams viewParams, NavigationExplorer navigationExplorer) 
            : base(validationManager, navigationManager, messenger, viewParams)
        {
            _navigationExplorer = navigationExplorer;
        }

        /// <summary>
        /// Gets the add new group command.
        /// </summary>
        /// <value>
        /// The add new group command.
        /// </value>
        public MireDex.Client.Commands.DelegateCommand AddNewGroupCommand => GetCommand<MireDex.Client.Commands.DelegateCommand, string>(() => AddNewGroupCommand, AddNewGroup);

        /// <summary>
        /// Gets the search groups command.
        /// </summary>
        /// <value>
        /// The search groups command.
        /// </value>
        public MireDex.Client.Commands.AsyncDelegateCommand<SearchFilterModel> SearchGroupsCommand => GetAsyncCommand<MireDex.Client.Commands.AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchGroupsCommand, SearchGroups);

        /// <summary>
        /// Gets or sets the parent view model.
        /// </summary>
        /// <value>
        /// The parent view model.
        /// </value>
        public AssignContactGroupDetailedPanelViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<AssignContactGroupDetailedPanelViewModel>(value);
        }

        /// <summary>
        /// Gets the selected group.
        /// </summary>
        /// <value>
        /// The selected group.
        /// </value>
        [RequiredRule]
        public CustomerContactGroupModel SelectedGroup
        {
            get => _selectedGroup;
            set => SetProperty(() => SelectedGroup, ref _selectedGroup, value);
        }

        /// <summary>
        /// Gets the available groups.
        /// </summary>
        /// <value>
        /// The available groups.
        /// </value>
        public List<CustomerContactGroupModel> AvailableGroups
        {
            get => _availableGroups;
            set
            {
                _availableGroups = value;
                RaisePropertyChanged(() => AvailableGroups);
            }
        }

        private void AddNewGroup(string name)
        {
            // Passes the existing names so the dialog can refuse a name already in use.
            ViewParams["InputParameter"] = new AddContactGroupInitModel()
            {
                Name = name,
                ReservedNames = ParentViewModel.AvailableGroups.Select(x => x.Name).ToList()
            };
            var dialogResult = _navigationExplorer.CustomerContactGroupEditDialog();
            // Only a confirmed dialog with output adds a group; cancel or a null result changes
            // nothing.
            if (dialogResult.Result != null)
                if (dialogResult.Result.Value)
                {
                    var data = dialogResult.GetOutputResult<NameModel>();
                    if (data == null) return;
                    // The new model has no Id or IdForSave; AssignGroup gives it an IdForSave and
                    // creates its group.
                    var model = new CustomerContactGroupModel() { Name = data.Name };
                    ParentViewModel.AvailableGroups.Add(model);
                    SelectedGroup = model;
                }
        }

        private Task<bool> SearchGroups(SearchFilterModel searchFilterModel)
        {
            // Starts from groups not taken by other rows, then filters by case-insensitive
            // substring; an empty search shows all of them.
            var data = ParentViewModel.GetAvailableGroups(this).ToList();
            if (!string.IsNullOrEmpty(searchFilterModel.Search))
                data = data.Where(x => x.Name.ToUpperInvariant().Contains(searchFilterModel.Search.ToUpperInvariant()))
                    .ToList();
            AvailableGroups = data;
            return Task.FromResult(true);
        }
    }
}
