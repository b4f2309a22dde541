/*
 * Backs one row of the assign-group panel, where the user picks a single contact group from a
 * searchable list or creates a new one through a dialog. The choices come from the parent panel,
 * so ParentViewModel must be set before either command runs. SearchGroups asks the parent for
 * groups not picked in other rows and narrows them by text. AddNewGroup puts the created group
 * into the parent's shared AvailableGroups and selects it, so other rows can see it; its IdForSave
 * stays null until the parent's AssignGroup sets it.
 */
using OMS.Domain.Models.Contact;
using OMS.Domain.Models.Vendor.ContactCard;
using OMS.ViewModels.Core.Base;
using System.Collections.Generic;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Attributes;
using OMS.Navigation;
using OMS.ViewModels.Core.Attributes;
using OMS.View.Core.Models;
using System.Threading.Tasks;
using System.Linq;
using MireDex.Client.ViewModels;
using OMS.Domain.Base;
using OMS.Domain.Models.Filter;
using OMS.Shared.Common;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Utils.Helpers.Messenger;

namespace OMS.ViewModels.Vendor.ContactCard.AssignGroup
{
    public class AssignVendorContactGroupItemViewModel : ValidationViewModel
    {
        #region Private fields

        private readonly NavigationExplorer _navigationExplorer;
        private VendorContactGroupModel _selectedGroup;
        /// <summary>
        /// Per-row filtered copy, separate from the parent's list, and null until
        /// SearchGroupsCommand first runs.
        /// </summary>
        private List<VendorContactGroupModel> _availableGroups;
        private WeakReferenceEx<AssignVendorContactGroupDetailedPanelViewModel> _parentViewModel;

        #region Constructors
        public AssignVendorContactGroupItemViewModel(IValidationManager validationManager, NavigationManager navigationManager, Messenger messenger,
            ViewParams viewParams, NavigationExplorer navigationExplorer)
            : base(validationManager, navigationManager, messenger, viewParams)
        {
            _navigationExplorer = navigationExplorer;
        }
        #endregion Constructors

        #region Commands

        public DelegateCommand AddNewGroupCommand
        {
            get
            {
                return GetCommand<DelegateCommand, string>(() => AddNewGroupCommand,
                    AddNewGroup);
            }
        }

        public AsyncDelegateCommand<SearchFilterModel> SearchGroupsCommand
        {
            get
            {
                return GetAsyncCommand<AsyncDelegateCommand<SearchFilterModel>, SearchFilterModel>(() => SearchGroupsCommand,
                    SearchGroups);
            }
        }       

        #endregion Commands
        #endregion Private fields

        #region Props
        public AssignVendorContactGroupDetailedPanelViewModel ParentViewModel
        {
            get => _parentViewModel?.Target;
            set => _parentViewModel = new WeakReferenceEx<AssignVendorContactGroupDetailedPanelViewModel>(value);
        }
        public List<VendorContactGroupModel> AvailableGroups
        {
            get => _availableGroups;
            set => _availableGroups = value;
        }

        /// <summary>
        /// The parent's CanAssignGroup calls Validate on every row, so this rule gates
        /// AssignGroupCommand.
        /// </summary>
        [RequiredRule]
        public VendorContactGroupModel SelectedGroup
        {
            get => _selectedGroup;
            set => SetProperty(() => SelectedGroup, ref _selectedGroup, value);
        }

        #endregion Props

        #region Command Execute

        private void AddNewGroup(string name)
        {
            // The dialog input goes through the shared ViewParams before the dialog opens;
            // ReservedNames holds every name in the parent pool, including groups picked in other
            // rows and groups added earlier through dialogs.
            ViewParams["InputParameter"] = new AddContactGroupInitModel()
            {
                Name = name,
                ReservedNames = ParentViewModel.AvailableGroups.Select(x => x.Name).ToList()
            };
            var dialog = _navigationExplorer.CustomerContactGroupEditDialog();
            // Result is a nullable bool; only true goes on, while null or false leaves the
            // selection unchanged.
            if (dialog.Result != null)
            {
                if (dialog.Result ?? false)
                {
                    var newGroup = dialog.GetOutputResult<NameModel>();
                    // A missing output result also leaves the selection unchanged.
                    if (newGroup == null) return;

                    // The new model has no Id or IdForSave, and that null IdForSave is how the
                    // parent's AssignGroup recognises it as a group to create.
                    var newGroupVM = new VendorContactGroupModel
                    {
                        Name = newGroup.Name
                    };
                    ParentViewModel.AvailableGroups.Add(newGroupVM);
                    SelectedGroup = newGroupVM;
                }
            }
        }

        private Task<bool> SearchGroups(SearchFilterModel searchFilterModel)
        {
            // ToList copies the parent's result, so the filtering below never changes the parent's
            // collection.
            var tempAvailableGroups = ParentViewModel.GetAvailableGroups(this).ToList();

            if (!string.IsNullOrEmpty(searchFilterModel.Search))
            {
                // Matching is a case-insensitive substring test: a search of "sal" becomes "SAL"
                // and matches "Sales" as "SALES". An empty or null search keeps the full list.
                tempAvailableGroups = tempAvailableGroups.Where(x => x.Name.ToUpperInvariant().Contains(searchFilterModel.Search.ToUpperInvariant())).ToList();
            }

            AvailableGroups = tempAvailableGroups;
            // The AvailableGroups setter raises no change notice, so it is raised here.
            RaisePropertyChanged(() => AvailableGroups);

            // Runs synchronously and always reports true.
            return Task.FromResult(true);
        }

        #endregion Command Execute

    }
}
