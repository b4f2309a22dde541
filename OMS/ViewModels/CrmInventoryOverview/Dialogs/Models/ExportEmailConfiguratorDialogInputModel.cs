/*
 * Bundles the inputs for the export email configurator dialog: selectable source columns, an email
 * configurator base model and a table key.
 */
using OMS.Models.Shared.Crm.ExportFileConfigurator;
using OMS.ViewModels.Core.ColumnPicker;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

public class ExportEmailConfiguratorDialogInputModel
{
    public IList<ColumnSelectorItemViewModel> SourceColumns { get; set; }
    public ExportEmailConfiguratorBaseModel ResultModel { get; set; }
    public string TableKey { get; set; }
}
