/*
 * Describes the settings view model for location tags. Five item properties configure the section
 * title and the singular and plural terms for zones and boxes, and three more cover Note,
 * TotalBoxes and AddNewZone. A set of read-only strings exposes names and captions for display.
 * Initialize returns a Task, and GetModel and SetModel convert to and from
 * LocationTagsFormBuilderSettingsModel.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types
{
	public interface ILocationTagsFormBuilderSettingsViewModel
	{
		IFormBuilderSettingsItemViewModel SectionTitle { get; set; }
		
		IFormBuilderSettingsItemViewModel ZoneSingular { get; set; }
		
		IFormBuilderSettingsItemViewModel Zones { get; set; }
		
		IFormBuilderSettingsItemViewModel BoxSingular { get; set; }
		
		IFormBuilderSettingsItemViewModel Boxes { get; set; }
		
		/// <summary>
		/// These name and caption strings have only getters, so callers can read them but never
		/// assign them, and how each value is produced is left to the implementation.
		/// </summary>
		string ZoneSingularName { get; }
		
		string ZonePluralName { get; }
		
		string BoxSingularName { get; }
		
		string BoxPluralName { get; }
		
		string SectionTitleName { get; }
		
		string AddNewZoneCaption { get; }
		
		string SelectNewZoneCaption { get; }
		
		string NewZoneQtyCaption { get; }
		
		string MoveFromZoneCaption { get; }
		
		string MoveToZoneCaption { get; }
		
		string ReduceFromZoneCaption { get; }
		
		string AllZonesCaption { get; }
		
		string CurrentBoxesCaption { get; }
		
		string TotalBoxesCaption { get; }
		
		string ManageTagCaption { get; }
		
		string ZoneAlreadyOnOrderCaption { get; }
		
		string CopiesPerBoxCaption { get; }
		
		IFormBuilderSettingsItemViewModel Note { get; set; }
		
		IFormBuilderSettingsItemViewModel TotalBoxes { get; set; }
		
		IFormBuilderSettingsItemViewModel AddNewZone { get; set; }
		
		Task Initialize();
		LocationTagsFormBuilderSettingsModel GetModel();
		void SetModel(LocationTagsFormBuilderSettingsModel model);
	}
}
