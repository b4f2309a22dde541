/*
 * Contract for parsing spreadsheet and CSV streams into rows of T, guided by a field list and an
 * import type. The class, new() constraint lets implementations create each row, and messages come
 * back through the out errors list.
 */
using System.Collections.Generic;
using System.IO;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Models.ExcelModels;

namespace OMS.Shared.Common.Helpers.Interfaces;

public interface IExcelBaseHelper
{
    IList<T> ParseFile<T>(Stream stream, IList<ExcelPropertyType> fields, ExcelUploadObjectType importType,
        out IList<string> errors) where T : class, new();

    IList<T> ParseСsvFile<T>(Stream stream, IList<ExcelPropertyType> fields, ExcelUploadObjectType importType,
        out IList<string> errors) where T : class, new();
}
