using System.IO;
using OMS.Domain.Models;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Item.Filters;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Helpers.Interfaces;
using OMS.Shared.Common.Models.ExcelModels;

namespace OMS.Utils.Helpers.Excel;

/// <summary>
/// Spreadsheet import entry points. T must be a class with a parameterless constructor, so the
/// parser can create one object per parsed row.
/// </summary>
public interface IExcelHelper : IExcelBaseHelper
{
    /// <summary>
    /// The first sheet of the workbook (or the rows of a CSV file) as a table: the first row names
    /// the columns.
    /// </summary>
    System.Data.DataTable ReadExcel(string fileName);

    /// <summary>
    /// All parameters after importType are optional. warningMassage is second here but last in both
    /// UploadFileWithItems overloads, so pass it by name when switching between methods.
    /// </summary>
    Task<ParseExcelResultModel<T>> UploadFile<T>(
        ExcelUploadObjectType importType,
        string additionalMessage = null,
        string warningMassage = null,
        ExcelCustomOrderDataModel customOrderData = null,
        IList<DynamicDictionaryInfoDto> dynamicDictionaries = null
    ) where T : class, new();

    /// <summary>
    /// Items are selected by ids, by filter, or by both, with itemsCount as the expected total.
    /// Passing nothing leaves ids and filter null and itemsCount 0.
    /// </summary>
    Task<ParseExcelResultModel<T>> UploadFileWithItems<T>(
        ExcelUploadObjectType importType,
        List<long> ids = null,
        long itemsCount = 0,
        ItemFilter filter = null,
        string additionalMessage = null,
        ExcelCustomOrderDataModel customOrderData = null,
        IList<DynamicDictionaryInfoDto> dynamicDictionaries = null,
        string warningMassage = null
    ) where T : class, new();

    /// <summary>
    /// Unlike the other overload, the caller builds the template stream itself from the supplied
    /// property list.
    /// </summary>
    Task<ParseExcelResultModel<TResult>> UploadFileWithItems<TResult>(
        ExcelUploadObjectType importType,
        Func<List<BuildExcelPropertyModel>, Task<Stream>> createItemsWithTemplateAction,
        long itemsCount = 0,
        string additionalMessage = null,
        ExcelCustomOrderDataModel customOrderData = null,
        IList<DynamicDictionaryInfoDto> dynamicDictionaries = null,
        string warningMassage = null
    ) where TResult : class, new();

    /// <summary>
    /// Opens the file at the given path for reading; the caller disposes the stream.
    /// </summary>
    Task<Stream> OpenFromFile(string fileName);

    /// <summary>
    /// Writes the stream to the given file, replacing it, and opens the saved file.
    /// </summary>
    Task SaveToFileAndOpen(Stream stream, string fileName);

    /// <summary>
    /// A workbook with one sheet holding the records, one line each and one column per public
    /// property, under a header line with the property names when withHeader is set.
    /// </summary>
    Task<ClosedXML.Excel.XLWorkbook> CreateExcelDocument<T>(IEnumerable<T> records, bool withHeader);

    /// <summary>
    /// Asks for a file of the import kind of T and reads its rows into T; not successful, with the
    /// reason, when no file was read.
    /// </summary>
    Task<OMS.Shared.Common.Models.BodyItemsResult<T>> ParseToObject<T>() where T : class, new();

    /// <summary>
    /// Asks for the spreadsheet of an import that may follow the given templates; null when none
    /// was chosen.
    /// </summary>
    ExcelDocumentModel ImportFile(IList<ExcelUploadObjectType> formatTemplates);

    /// <summary>
    /// Writes the rows to the stream as a workbook: one column per readable property whose name
    /// includeColumn accepts, under a header line with the names.
    /// </summary>
    Task Export<T>(IEnumerable<T> rows, Stream stream, Func<string, bool> includeColumn);

    /// <summary>
    /// Reads the spreadsheet's rows by the columns of its template, checks that its header holds
    /// the template's required columns, and validates each row (validate gives a row's errors).
    /// valueSeparator names the separator of the file's values; the reader finds the separator of
    /// a CSV file itself.
    /// </summary>
    Task<ExcelParseModel<T>> ParseExcelFile<T>(ExcelDocumentModel document, Func<T, IList<string>> validate, string valueSeparator = ",")
        where T : class, new();

    /// <summary>
    /// Reads the bill rows of a bill import file (its rows may carry their Id, Error and Status); the
    /// lines that cannot be read come back as errors.
    /// </summary>
    Task<BillFileParseResult> ParseBillFile(Stream stream);

    /// <summary>
    /// The bill rows of the file content the server sent back; a line that cannot be read is a row in
    /// error with the reason as its status.
    /// </summary>
    Task<IList<BillItemExcelInfo>> ParseBillItemsInfo(byte[] content);
}
