/*
 * Manages eighteen lead list items, each an IFormBuilderSettingsItemViewModel in a private field
 * behind a get/set property. Initialize fills them through the inherited CreateViewModel, one
 * awaited call per item, in declaration order. GetModel gathers each item's Model into a new
 * LeadListFormBuilderSettingsModel. Several names match properties of the lead edit view model.
 * Here they are separate properties, filled by this class's own Initialize calls and saved into
 * this class's own model. A new entry has to be added to the fields, the properties, Initialize
 * and GetModel.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Settings.FormBuilder.Types
{
    /// <summary>
    /// Settings view model for the sales lead list screen. Its items cover list columns and row
    /// actions such as CreateProject and Delete. They map to a LeadListFormBuilderSettingsModel.
    /// </summary>
    public class LeadListFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<LeadListFormBuilderSettingsModel>, ILeadListFormBuilderSettingsViewModel
    {
        /// <summary>
        /// Backing fields, one per lead list column or action, exposed read-only below.
        /// </summary>
        private IFormBuilderSettingsItemViewModel _leadStatus;
        private IFormBuilderSettingsItemViewModel _taskAssignee;
        private IFormBuilderSettingsItemViewModel _engagementLevel;
        private IFormBuilderSettingsItemViewModel _salesRep;
        private IFormBuilderSettingsItemViewModel _company;
        private IFormBuilderSettingsItemViewModel _leadType;
        private IFormBuilderSettingsItemViewModel _leadValue;
        private IFormBuilderSettingsItemViewModel _leadSource;
        private IFormBuilderSettingsItemViewModel _created;
        private IFormBuilderSettingsItemViewModel _dueDate;
        private IFormBuilderSettingsItemViewModel _notes;
        private IFormBuilderSettingsItemViewModel _reminder;
        private IFormBuilderSettingsItemViewModel _zone;
        private IFormBuilderSettingsItemViewModel _contactName;
        /// <summary>
        /// Contact and ContactName are two separate fields. Each gets its own created item and its
        /// own entry in the saved model.
        /// </summary>
        private IFormBuilderSettingsItemViewModel _contact;
        private IFormBuilderSettingsItemViewModel _address;
        /// <summary>
        /// CreateProject and Delete use the same item type, creation call and mapping as the column
        /// fields. Nothing in this class handles them differently.
        /// </summary>
        private IFormBuilderSettingsItemViewModel _createProject;
        private IFormBuilderSettingsItemViewModel _delete;

        /// <summary>
        /// The setters are public, so an item can be replaced or set to null after Initialize.
        /// GetModel saves whatever is assigned at the moment it runs.
        /// </summary>
        public IFormBuilderSettingsItemViewModel LeadStatus { get => _leadStatus; set => _leadStatus = value; }

        public IFormBuilderSettingsItemViewModel TaskAssignee { get => _taskAssignee; set => _taskAssignee = value; }

        public IFormBuilderSettingsItemViewModel EngagementLevel { get => _engagementLevel; set => _engagementLevel = value; }

        public IFormBuilderSettingsItemViewModel SalesRep { get => _salesRep; set => _salesRep = value; }

        public IFormBuilderSettingsItemViewModel Company { get => _company; set => _company = value; }

        public IFormBuilderSettingsItemViewModel LeadType { get => _leadType; set => _leadType = value; }

        public IFormBuilderSettingsItemViewModel LeadValue { get => _leadValue; set => _leadValue = value; }

        public IFormBuilderSettingsItemViewModel LeadSource { get => _leadSource; set => _leadSource = value; }

        public IFormBuilderSettingsItemViewModel Created { get => _created; set => _created = value; }

        public IFormBuilderSettingsItemViewModel DueDate { get => _dueDate; set => _dueDate = value; }

        public IFormBuilderSettingsItemViewModel Notes { get => _notes; set => _notes = value; }

        public IFormBuilderSettingsItemViewModel Reminder { get => _reminder; set => _reminder = value; }

        public IFormBuilderSettingsItemViewModel Zone { get => _zone; set => _zone = value; }

        public IFormBuilderSettingsItemViewModel ContactName { get => _contactName; set => _contactName = value; }

        public IFormBuilderSettingsItemViewModel Contact { get => _contact; set => _contact = value; }

        public IFormBuilderSettingsItemViewModel Address { get => _address; set => _address = value; }

        public IFormBuilderSettingsItemViewModel CreateProject { get => _createProject; set => _createProject = value; }

        public IFormBuilderSettingsItemViewModel Delete { get => _delete; set => _delete = value; }

        /// <summary>
        /// Item view models are created sequentially in declaration order, each awaited before the
        /// next. A failure stops the sequence and leaves the later fields unset.
        /// </summary>
        public override async Task Initialize()
        {
            // Example: on a fresh instance, suppose the ninth call, for Created, throws. The first
            // eight properties are then set and the remaining ten stay null.
            LeadStatus = await CreateViewModel();
            TaskAssignee = await CreateViewModel();
            EngagementLevel = await CreateViewModel();
            SalesRep = await CreateViewModel();
            Company = await CreateViewModel();
            LeadType = await CreateViewModel();
            LeadValue = await CreateViewModel();
            LeadSource = await CreateViewModel();
            Created = await CreateViewModel();
            DueDate = await CreateViewModel();
            Notes = await CreateViewModel();
            Reminder = await CreateViewModel();
            Zone = await CreateViewModel();
            ContactName = await CreateViewModel();
            Contact = await CreateViewModel();
            Address = await CreateViewModel();
            CreateProject = await CreateViewModel();
            // Delete is created last. A non-null Delete after Initialize on a fresh instance
            // therefore means every earlier assignment in this method has run.
            Delete = await CreateViewModel();
        }

        /// <summary>
        /// Snapshot of the current items for saving. Null items produce null entries, so this can
        /// be called before Initialize without throwing. A new model property must also be added
        /// here, or it stays at its default.
        /// </summary>
        public override LeadListFormBuilderSettingsModel GetModel()
        {
            // Each ?.Model is read once, at call time, so reassigning a property later does not
            // alter a model already returned. Renaming a property on either side breaks
            // compilation here, which keeps the two lists in step.
            return new LeadListFormBuilderSettingsModel
            {
                LeadStatus = LeadStatus?.Model,
                TaskAssignee = TaskAssignee?.Model,
                EngagementLevel = EngagementLevel?.Model,
                SalesRep = SalesRep?.Model,
                Company = Company?.Model,
                LeadType = LeadType?.Model,
                LeadValue = LeadValue?.Model,
                LeadSource = LeadSource?.Model,
                Created = Created?.Model,
                DueDate = DueDate?.Model,
                Notes = Notes?.Model,
                Reminder = Reminder?.Model,
                Zone = Zone?.Model,
                ContactName = ContactName?.Model,
                Contact = Contact?.Model,
                Address = Address?.Model,
                CreateProject = CreateProject?.Model,
                Delete = Delete?.Model
            };
        }
    }
}
