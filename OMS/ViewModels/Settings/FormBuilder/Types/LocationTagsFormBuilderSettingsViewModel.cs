/*
 * Holds the editable labels of the location tags section in the form builder settings, with one
 * item view model per label, and builds user-facing captions from them. Initialize creates all
 * eight items through CreateViewModel, and GetModel gathers their models into a new settings
 * model. Until Initialize has run, every item is null, so names fall back to defaults and GetModel
 * returns null sections. Singular names fall back to dictionary defaults when blank, plural names
 * go through TerminologyPluralHelper, and most captions wrap a resolved name in a dictionary
 * format string.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;
using OMS.Shared.Common.Helpers;
using OMS.ViewModels.Core.Settings.FormBuilder;
using OMS.ViewModels.Core.Settings.FormBuilder.Types;
using DictResources = OMS.Resources.Dictionary;

namespace OMS.ViewModels.Settings.FormBuilder.Types
{
    public class LocationTagsFormBuilderSettingsViewModel : BaseFormBuilderSettingsViewModel<LocationTagsFormBuilderSettingsModel>, ILocationTagsFormBuilderSettingsViewModel
    {
        private IFormBuilderSettingsItemViewModel _sectionTitle;
        private IFormBuilderSettingsItemViewModel _zoneSingular;
        private IFormBuilderSettingsItemViewModel _zones;
        private IFormBuilderSettingsItemViewModel _boxSingular;
        private IFormBuilderSettingsItemViewModel _boxes;
        private IFormBuilderSettingsItemViewModel _note;
        private IFormBuilderSettingsItemViewModel _totalBoxes;
        private IFormBuilderSettingsItemViewModel _addNewZone;

        public IFormBuilderSettingsItemViewModel SectionTitle { get => _sectionTitle; set => _sectionTitle = value; }

        public IFormBuilderSettingsItemViewModel ZoneSingular { get => _zoneSingular; set => _zoneSingular = value; }

        public IFormBuilderSettingsItemViewModel Zones { get => _zones; set => _zones = value; }

        public IFormBuilderSettingsItemViewModel BoxSingular { get => _boxSingular; set => _boxSingular = value; }

        public IFormBuilderSettingsItemViewModel Boxes { get => _boxes; set => _boxes = value; }

        /// <summary>
        /// A missing item, missing model, or blank or whitespace display name yields the dictionary
        /// default.
        /// </summary>
        public string ZoneSingularName => Resolve(ZoneSingular, DictResources.l_locationTagZoneSingularDefault);

        /// <summary>
        /// The configured plural may be null; the helper also receives the resolved singular, so a
        /// fallback singular feeds into the plural too.
        /// </summary>
        public string ZonePluralName => TerminologyPluralHelper.PluralOrDerived(Zones?.Model?.DisplayName, ZoneSingularName);

        public string BoxSingularName => Resolve(BoxSingular, DictResources.l_locationTagBoxSingularDefault);

        public string BoxPluralName => TerminologyPluralHelper.PluralOrDerived(Boxes?.Model?.DisplayName, BoxSingularName);

        public string SectionTitleName => Resolve(SectionTitle, DictResources.l_locationTags);

        /// <summary>
        /// A stored name equal to the shipped text "Add New Zone" counts as unedited, so the
        /// caption is rebuilt from the format with the current zone name; any other non-blank name
        /// is shown as typed.
        /// </summary>
        public string AddNewZoneCaption => ResolveDerived(AddNewZone, "Add New Zone", string.Format(DictResources.l_locationTagAddNewZoneFormat, ZoneSingularName));
        /// <summary>
        /// These captions have no item of their own and always come from a dictionary format filled
        /// with the resolved zone singular.
        /// </summary>
        public string SelectNewZoneCaption => string.Format(DictResources.l_locationTagSelectNewZoneFormat, ZoneSingularName);
        public string NewZoneQtyCaption => string.Format(DictResources.l_locationTagNewZoneQtyFormat, ZoneSingularName);
        public string MoveFromZoneCaption => string.Format(DictResources.l_locationTagMoveFromZoneFormat, ZoneSingularName);
        public string MoveToZoneCaption => string.Format(DictResources.l_locationTagMoveToZoneFormat, ZoneSingularName);
        public string ReduceFromZoneCaption => string.Format(DictResources.l_locationTagReduceFromZoneFormat, ZoneSingularName);
        /// <summary>
        /// Uses the plural name, not the singular, unlike the zone captions above.
        /// </summary>
        public string AllZonesCaption => string.Format(DictResources.l_locationTagAllZonesFormat, ZonePluralName);
        public string CurrentBoxesCaption => string.Format(DictResources.l_locationTagCurrentBoxesFormat, BoxPluralName);
        /// <summary>
        /// Same rule as AddNewZoneCaption: the literal "Total Boxes" is replaced by the formatted
        /// plural box name.
        /// </summary>
        public string TotalBoxesCaption => ResolveDerived(TotalBoxes, "Total Boxes", string.Format(DictResources.l_locationTagTotalBoxesFormat, BoxPluralName));
        public string ManageTagCaption => string.Format(DictResources.l_locationTagManageTagFormat, ZoneSingularName);
        public string ZoneAlreadyOnOrderCaption => string.Format(DictResources.l_locationTagZoneAlreadyOnOrderFormat, ZoneSingularName);
        public string CopiesPerBoxCaption => string.Format(DictResources.l_locationTagCopiesPerBoxFormat, BoxSingularName);

        /// <summary>
        /// Returns fallback whenever the name is null, empty or only whitespace.
        /// </summary>
        private static string Resolve(IFormBuilderSettingsItemViewModel item, string fallback)
        {
            var name = item?.Model?.DisplayName;

            return string.IsNullOrWhiteSpace(name) ? fallback : name;
        }

        /// <summary>
        /// The comparison is ordinal and case-sensitive, so "total boxes" is kept as a custom name
        /// while "Total Boxes" falls through to derived.
        /// </summary>
        private static string ResolveDerived(IFormBuilderSettingsItemViewModel item, string shippedDefault, string derived)
        {
            var name = item?.Model?.DisplayName;

            return !string.IsNullOrWhiteSpace(name) && !string.Equals(name, shippedDefault) ? name : derived;
        }

        public IFormBuilderSettingsItemViewModel Note { get => _note; set => _note = value; }

        public IFormBuilderSettingsItemViewModel TotalBoxes { get => _totalBoxes; set => _totalBoxes = value; }

        public IFormBuilderSettingsItemViewModel AddNewZone { get => _addNewZone; set => _addNewZone = value; }

        /// <summary>
        /// Each item is awaited in turn, so creation is sequential and none is used before it
        /// exists.
        /// </summary>
        public override async Task Initialize()
        {
            SectionTitle = await CreateViewModel();
            ZoneSingular = await CreateViewModel();
            Zones = await CreateViewModel();
            BoxSingular = await CreateViewModel();
            Boxes = await CreateViewModel();
            Note = await CreateViewModel();
            TotalBoxes = await CreateViewModel();
            AddNewZone = await CreateViewModel();
        }

        /// <summary>
        /// Items that were never created give null entries in the returned model.
        /// </summary>
        public override LocationTagsFormBuilderSettingsModel GetModel()
        {
            return new LocationTagsFormBuilderSettingsModel
            {
                SectionTitle = SectionTitle?.Model,
                ZoneSingular = ZoneSingular?.Model,
                Zones = Zones?.Model,
                BoxSingular = BoxSingular?.Model,
                Boxes = Boxes?.Model,
                Note = Note?.Model,
                TotalBoxes = TotalBoxes?.Model,
                AddNewZone = AddNewZone?.Model
            };
        }
    }
}
