using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.ExcelModels;
using OMS.Utils.Helpers.Excel;

namespace OMS.ViewModels.Item.List;

/// <summary>
/// Asks for a file of one upload type (the upload dialog), parses it and hands the rows to the
/// import; its ExecutionResult tells whether the rows were imported.
/// </summary>
public class ItemFileImporter<TInfo> where TInfo : class, new()
{
    private readonly IExcelHelper _excelHelper;
    private readonly ExcelUploadObjectType _uploadType;
    private readonly Func<ParseExcelResultModel<TInfo>, bool, Task<bool>> _import;

    public ItemFileImporter(IExcelHelper excelHelper, ExcelUploadObjectType uploadType, Func<ParseExcelResultModel<TInfo>, bool, Task<bool>> import)
    {
        _excelHelper = excelHelper;
        _uploadType = uploadType;
        _import = import;
    }

    public ItemImportExecutionResult ExecutionResult { get; private set; } = new ItemImportExecutionResult();

    /// <summary>
    /// A cancelled dialog or an unreadable file imports nothing and does not succeed; with
    /// showErrors set, the rows the import refuses are shown to the user.
    /// </summary>
    public async Task UploadFile(bool showErrors)
    {
        ExecutionResult = new ItemImportExecutionResult();

        var parsed = await _excelHelper.UploadFile<TInfo>(_uploadType);
        if (parsed?.Result == null || parsed.Result.Count == 0)
        {
            return;
        }

        ExecutionResult = new ItemImportExecutionResult { IsSucceed = await _import(parsed, showErrors) };
    }
}

/// <summary>
/// The outcome of an item file import.
/// </summary>
public class ItemImportExecutionResult
{
    public bool IsSucceed { get; set; }
}
