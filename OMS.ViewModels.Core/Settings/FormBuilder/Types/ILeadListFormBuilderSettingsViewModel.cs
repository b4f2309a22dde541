/*
 * Describes the settings view model for the lead list, holding one
 * IFormBuilderSettingsItemViewModel for each column or action. CreateProject and Delete sit
 * alongside the data fields. Initialize returns a Task, and GetModel and SetModel convert to and
 * from LeadListFormBuilderSettingsModel.
 */
using System.Threading.Tasks;
using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.ViewModels.Core.Settings.FormBuilder.Types
{
	public interface ILeadListFormBuilderSettingsViewModel
	{
		IFormBuilderSettingsItemViewModel LeadStatus { get; set; }
		IFormBuilderSettingsItemViewModel TaskAssignee { get; set; }
		IFormBuilderSettingsItemViewModel EngagementLevel { get; set; }
		IFormBuilderSettingsItemViewModel SalesRep { get; set; }
		IFormBuilderSettingsItemViewModel Company { get; set; }
		IFormBuilderSettingsItemViewModel LeadType { get; set; }
		IFormBuilderSettingsItemViewModel LeadValue { get; set; }
		IFormBuilderSettingsItemViewModel LeadSource { get; set; }
		IFormBuilderSettingsItemViewModel Created { get; set; }
		IFormBuilderSettingsItemViewModel DueDate { get; set; }
		IFormBuilderSettingsItemViewModel Notes { get; set; }
		IFormBuilderSettingsItemViewModel Reminder { get; set; }
		IFormBuilderSettingsItemViewModel Zone { get; set; }
		IFormBuilderSettingsItemViewModel ContactName { get; set; }
		IFormBuilderSettingsItemViewModel Contact { get; set; }
		IFormBuilderSettingsItemViewModel Address { get; set; }
		/// <summary>
		/// CreateProject and Delete use the same item type as the data columns, so a single item
		/// interface describes both the actions and the fields.
		/// </summary>
		IFormBuilderSettingsItemViewModel CreateProject { get; set; }
		IFormBuilderSettingsItemViewModel Delete { get; set; }
		
		Task Initialize();
		LeadListFormBuilderSettingsModel GetModel();
		void SetModel(LeadListFormBuilderSettingsModel model);
	}
}
