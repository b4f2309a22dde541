/*
 * Keeps thirteen lead edit field items, each an IFormBuilderSettingsItemViewModel in a private
 * field behind a get/set property. Initialize awaits the inherited CreateViewModel once per field,
 * in declaration order. GetModel copies each item's Model into a new
 * LeadEditFormBuilderSettingsModel property of the same name. Both methods work only through these
 * properties, so a new field has to be added to the fields, the properties, Initialize and
 * GetModel together.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Settings.FormBuilder.Types
{
    /// <summary>
    /// Settings view model for the sales lead edit screen. It holds one form builder item per
    /// editable lead field and maps them to a LeadEditFormBuilderSettingsModel.
    /// </summary>
    public class LeadEditFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<LeadEditFormBuilderSettingsModel>, ILeadEditFormBuilderSettingsViewModel
    {
        /// <summary>
        /// Backing fields, one per lead edit field, exposed read-only below.
        /// </summary>
        private IFormBuilderSettingsItemViewModel _leadType;
        private IFormBuilderSettingsItemViewModel _salesRep;
        private IFormBuilderSettingsItemViewModel _company;
        private IFormBuilderSettingsItemViewModel _address;
        private IFormBuilderSettingsItemViewModel _contactName;
        private IFormBuilderSettingsItemViewModel _phone;
        private IFormBuilderSettingsItemViewModel _email;
        private IFormBuilderSettingsItemViewModel _zone;
        private IFormBuilderSettingsItemViewModel _leadStatus;
        private IFormBuilderSettingsItemViewModel _engagementLevel;
        private IFormBuilderSettingsItemViewModel _mainNote;
        private IFormBuilderSettingsItemViewModel _leadSource;
        private IFormBuilderSettingsItemViewModel _leadValue;

        /// <summary>
        /// The setters are public, so a caller can replace an item or clear it to null. GetModel
        /// saves whatever is assigned here at the moment it runs.
        /// </summary>
        public IFormBuilderSettingsItemViewModel LeadType { get => _leadType; set => _leadType = value; }

        public IFormBuilderSettingsItemViewModel SalesRep { get => _salesRep; set => _salesRep = value; }

        public IFormBuilderSettingsItemViewModel Company { get => _company; set => _company = value; }

        public IFormBuilderSettingsItemViewModel Address { get => _address; set => _address = value; }

        public IFormBuilderSettingsItemViewModel ContactName { get => _contactName; set => _contactName = value; }

        public IFormBuilderSettingsItemViewModel Phone { get => _phone; set => _phone = value; }

        public IFormBuilderSettingsItemViewModel Email { get => _email; set => _email = value; }

        public IFormBuilderSettingsItemViewModel Zone { get => _zone; set => _zone = value; }

        public IFormBuilderSettingsItemViewModel LeadStatus { get => _leadStatus; set => _leadStatus = value; }

        public IFormBuilderSettingsItemViewModel EngagementLevel { get => _engagementLevel; set => _engagementLevel = value; }

        public IFormBuilderSettingsItemViewModel MainNote { get => _mainNote; set => _mainNote = value; }

        public IFormBuilderSettingsItemViewModel LeadSource { get => _leadSource; set => _leadSource = value; }

        public IFormBuilderSettingsItemViewModel LeadValue { get => _leadValue; set => _leadValue = value; }

        /// <summary>
        /// Creates one item view model per field, awaiting each in turn. An exception part way
        /// through leaves the remaining fields unset.
        /// </summary>
        public override async Task Initialize()
        {
            // Example: on a fresh instance, suppose the call for Company, the third one, throws.
            // LeadType and SalesRep are then set, while Company and the ten properties after it
            // stay null.
            LeadType = await CreateViewModel();
            SalesRep = await CreateViewModel();
            Company = await CreateViewModel();
            Address = await CreateViewModel();
            ContactName = await CreateViewModel();
            Phone = await CreateViewModel();
            Email = await CreateViewModel();
            Zone = await CreateViewModel();
            LeadStatus = await CreateViewModel();
            EngagementLevel = await CreateViewModel();
            MainNote = await CreateViewModel();
            LeadSource = await CreateViewModel();
            LeadValue = await CreateViewModel();
        }

        /// <summary>
        /// Copies each item's Model into a new settings model. Any item that is still null is saved
        /// as null rather than throwing.
        /// </summary>
        public override LeadEditFormBuilderSettingsModel GetModel()
        {
            // The values are read when GetModel runs, so later reassignments of the properties
            // leave an already returned model unchanged. A property that exists on the model but
            // is not named in this initializer keeps its default value.
            return new LeadEditFormBuilderSettingsModel
            {
                LeadType = LeadType?.Model,
                SalesRep = SalesRep?.Model,
                Company = Company?.Model,
                Address = Address?.Model,
                ContactName = ContactName?.Model,
                Phone = Phone?.Model,
                Email = Email?.Model,
                Zone = Zone?.Model,
                LeadStatus = LeadStatus?.Model,
                EngagementLevel = EngagementLevel?.Model,
                MainNote = MainNote?.Model,
                LeadSource = LeadSource?.Model,
                LeadValue = LeadValue?.Model
            };
        }
    }
}
