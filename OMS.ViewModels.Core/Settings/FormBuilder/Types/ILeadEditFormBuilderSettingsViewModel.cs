/*
 * Describes the settings view model for the lead edit form, with one
 * IFormBuilderSettingsItemViewModel per lead field, such as company, contact, status and value.
 * Initialize returns a Task, and GetModel and SetModel move the settings to and from
 * LeadEditFormBuilderSettingsModel.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types
{
	public interface ILeadEditFormBuilderSettingsViewModel
	{
		/// <summary>
		/// Several of these names also appear on the lead list settings interface, but they are
		/// separate properties on a separate contract with its own model type.
		/// </summary>
		IFormBuilderSettingsItemViewModel LeadType { get; set; }
		IFormBuilderSettingsItemViewModel SalesRep { get; set; }
		IFormBuilderSettingsItemViewModel Company { get; set; }
		IFormBuilderSettingsItemViewModel Address { get; set; }
		IFormBuilderSettingsItemViewModel ContactName { get; set; }
		IFormBuilderSettingsItemViewModel Phone { get; set; }
		IFormBuilderSettingsItemViewModel Email { get; set; }
		IFormBuilderSettingsItemViewModel Zone { get; set; }
		IFormBuilderSettingsItemViewModel LeadStatus { get; set; }
		IFormBuilderSettingsItemViewModel EngagementLevel { get; set; }
		IFormBuilderSettingsItemViewModel MainNote { get; set; }
		IFormBuilderSettingsItemViewModel LeadSource { get; set; }
		IFormBuilderSettingsItemViewModel LeadValue { get; set; }
		
		Task Initialize();
		LeadEditFormBuilderSettingsModel GetModel();
		void SetModel(LeadEditFormBuilderSettingsModel model);
	}
}
