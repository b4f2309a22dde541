/*
 * Settings item that adds only the required and Excel display flags to the base item.
 */
namespace OMS.ViewModels.Core.Settings.FormBuilder;

public interface IExcelFormBuilderSettingsItemViewModel : IFormBuilderSettingsItemViewModelBase
{
    bool IsRequired { get; set; }

    bool DisplayOnExcel { get; set; }
}
