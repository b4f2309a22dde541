/*
 * Holds the same inputs as the email variant, except that SourceColumns is a concrete List rather
 * than an IList.
 */
using OMS.Models.Shared.Crm.ExportFileConfigurator;
using OMS.ViewModels.Core.ColumnPicker;

namespace OMS.ViewModels.CrmInventoryOverview.Dialogs.Models;

public class ExportFileConfiguratorDialogInputModel
{
    public List<ColumnSelectorItemViewModel> SourceColumns { get; set; }
    public ExportFileConfiguratorBaseModel ResultModel { get; set; }
    public string TableKey { get; set; }
}
