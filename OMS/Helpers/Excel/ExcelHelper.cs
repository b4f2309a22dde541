/*
 * Imports, exports and parses spreadsheet and CSV files for a WPF client. The upload entry points
 * put their inputs into the shared view parameters and show an upload dialog that returns a file
 * name. UploadFileInternal then checks the file for a lock and a row limit, parses it through
 * ParseFile, and asks the user whether to keep the rows that parsed when others failed. Column
 * definitions come from ExcelTypeHelper for the import kind, and the row reading itself is done by
 * the stream-based parse methods of ExcelBaseHelper. The export methods build ClosedXML workbooks
 * by reflecting over the readable properties of a record type. ParseExcelFile chooses a template
 * by matching the file's header, and the bill methods parse a stream with extra Id and Status
 * columns.
 */
namespace OMS.Helpers.Excel
{
    using MireDex.Client.Utils;
    using ExcelDataReader;
    using OMS.UserControls;
    using OMS.Utils.Helpers.Excel;
    using OMS.ViewModels.Core.Managers;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;
    using System.Windows;
    using Models.Shared.Dictionaries.DynamicDictionary;
    using OMS.Core.Providers;
    using OMS.Domain.Models;
    using OMS.Models.Shared;
    using OMS.Models.Shared.Item.Filters;
    using OMS.Models.Shared.Settings;
    using OMS.Resources;
    using OMS.Shared.Common.Enums;
    using OMS.Shared.Common.Helpers.Excel;
    using OMS.Shared.Common.Models.ExcelModels;
    using OMS.View.Core.Controls.Dialog;

    public class ExcelHelper : ExcelBaseHelper, IExcelHelper
    {
        /// <summary>
        /// Shared with the upload dialog, which reads its inputs from it. Entries persist between
        /// calls, so each upload overwrites the keys it relies on.
        /// </summary>
        private readonly ViewParams _viewParams;
        private readonly CompanySettingsProvider _companySettingsProvider;
        private readonly IFormBuilderSettingsManager _formBuilderSettingsManager;

        public ExcelHelper(CompanySettingsProvider companySettingsProvider, IFormBuilderSettingsManager formBuilderSettingsManager, ViewParams viewParams)
        {
            _companySettingsProvider = companySettingsProvider;
            _formBuilderSettingsManager = formBuilderSettingsManager;
            _viewParams = viewParams;
        }

        /// <summary>
        /// Of the three upload methods, only this one copies the chosen file name onto the result.
        /// </summary>
        public async Task<ParseExcelResultModel<T>> UploadFile<T>(
            ExcelUploadObjectType importType,
            string additionalMessage = null,
            string warningMassage = null,
            ExcelCustomOrderDataModel customOrderData = null,
            IList<DynamicDictionaryInfoDto> dynamicDictionaries = null)
            where T : class, new()
        {
            // The dialog control reads its inputs from the shared view parameters, so they must be
            // set before it is created; keys used by other uploads are cleared here.
            _viewParams["InputParameter"] = importType;
            _viewParams["Ids"] = null;
            _viewParams["ItemsCount"] = 0L;
            _viewParams["InputFilterParams"] = null;
            _viewParams["Action"] = null;
            _viewParams["WarningMassage"] = warningMassage;
            _viewParams["CustomOrderDataModel"] = customOrderData;
            // The dialog returns the chosen file name. A null or empty name makes
            // UploadFileInternal return null without parsing.
            var dialog = new DialogControl<string>(typeof(UploadFileDialogControl));
            var fileName = await dialog.ShowDialog(importType, message: additionalMessage);
            var result = await this.UploadFileInternal<T>(importType, fileName, customOrderData, dynamicDictionaries);
            if (result != null)
            {
                result.FileName = fileName;
            }

            return result;
        }

        /// <summary>
        /// Passes the selected item ids, their count and the item filter to the dialog. The parse
        /// result is returned without its FileName set.
        /// </summary>
        public async Task<ParseExcelResultModel<T>> UploadFileWithItems<T>(
            ExcelUploadObjectType importType,
            List<long> ids = null,
            long itemsCount = 0,
            ItemFilter filter = null,
            string additionalMessage = null,
            ExcelCustomOrderDataModel customOrderData = null,
            IList<DynamicDictionaryInfoDto> dynamicDictionaries = null,
            string warningMassage = null)
            where T : class, new()
        {
            _viewParams["InputParameter"] = importType;
            _viewParams["Ids"] = ids;
            _viewParams["ItemsCount"] = itemsCount;
            _viewParams["InputFilterParams"] = filter;
            _viewParams["WarningMassage"] = warningMassage;
            _viewParams["CustomOrderDataModel"] = customOrderData;

            var dialog = new DialogControl<string>(typeof(UploadFileDialogControl));
            var fileName = await dialog.ShowDialog(importType, message: additionalMessage);
            return await this.UploadFileInternal<T>(importType, fileName, customOrderData, dynamicDictionaries);
        }

        /// <summary>
        /// Passes the dialog a delegate under "Action" that builds a template stream from the
        /// column models. The dialog can then offer the items prefilled in that template.
        /// </summary>
        public async Task<ParseExcelResultModel<TResult>> UploadFileWithItems<TResult>(
            ExcelUploadObjectType importType,
            Func<List<BuildExcelPropertyModel>, Task<Stream>> createItemsWithTemplateAction,
            long itemsCount = 0,
            string additionalMessage = null,
            ExcelCustomOrderDataModel customOrderData = null,
            IList<DynamicDictionaryInfoDto> dynamicDictionaries = null,
            string warningMassage = null)
            where TResult : class, new()
        {
            _viewParams["InputParameter"] = importType;
            _viewParams["ItemsCount"] = itemsCount;
            _viewParams["Action"] = createItemsWithTemplateAction;
            _viewParams["WarningMassage"] = warningMassage;
            _viewParams["CustomOrderDataModel"] = customOrderData;

            var dialog = new DialogControl<string>(typeof(UploadFileDialogControl));
            var fileName = await dialog.ShowDialog(importType, message: additionalMessage);
            return await this.UploadFileInternal<TResult>(importType, fileName, customOrderData, dynamicDictionaries);
        }

        /// <summary>
        /// Returns null when no file was chosen, when CheckFile reports a problem, or when the user
        /// declines to keep a partial parse. Otherwise it returns the parsed rows.
        /// </summary>
        private async Task<ParseExcelResultModel<T>> UploadFileInternal<T>(
            ExcelUploadObjectType importType,
            string fileName,
            ExcelCustomOrderDataModel customOrderData,
            IList<DynamicDictionaryInfoDto> dynamicDictionaries = null)
            where T : class, new()
        {
            // The settings are fetched before the empty-name check, so a cancelled dialog still
            // calls the provider.
            var settings = await _companySettingsProvider.Get();
            if (string.IsNullOrEmpty(fileName))
            {
                return null;
            }

            // The extension is lowercased before it is compared, so "DATA.CSV" is read as CSV. Any
            // other extension goes to the generic reader, which detects the format itself.
            var isCsvFile = Path.GetExtension(fileName).ToLower() == ".csv";
            var validationModel = ExcelTypeHelper.GetValidationModel(importType);
            // The list holds either the locked-file message alone or the row-limit message, and it
            // is empty when both checks pass.
            var checkErrors = CheckFile(validationModel, fileName, isCsvFile);
            if (checkErrors.Any())
            {
                var messageControl = new DialogControl<MessageBoxResult>(typeof(CustomMessageBoxControl));
                var errorMessage = string.Join(Environment.NewLine, checkErrors);
                await messageControl.ShowDialog(MessageBoxButton.OK, "Error", errorMessage);
                return null;
            }

            var result = this.ParseFile<T>(fileName, importType, settings, isCsvFile, out var errors, customOrderData, dynamicDictionaries);

            if (!string.IsNullOrWhiteSpace(errors))
            {
                var messageControl = new DialogControl<MessageBoxResult>(typeof(CustomMessageBoxControl));
                // Some rows parsed, so the user chooses whether to keep them. For example, 8 good
                // rows and 2 bad ones ask to add 8 items, and any answer but Yes discards
                // everything.
                if (result.Result.Any())
                {
                    var dialogResult = await messageControl.ShowDialog(MessageBoxButton.YesNo, "Error", $"Some errors. \n\n{errors}\nDo you want to add the correct parsed {result.Result.Count} items?");
                    if (dialogResult != MessageBoxResult.Yes)
                    {
                        return null;
                    }
                }
                else
                {
                    var dialogResult = await messageControl.ShowDialog(MessageBoxButton.OK, "Error", $"Some errors. \n\n{errors}");
                    if (dialogResult != MessageBoxResult.Yes)
                    {
                        return null;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds the column types for the import kind and then reads every row into T. It returns
        /// the row errors as one newline-joined string. The form builder settings are passed only
        /// when a manager was injected.
        /// </summary>
        public ParseExcelResultModel<T> ParseFile<T>(
            string fileName,
            ExcelUploadObjectType importType,
            CompanySettingsDto settings,
            bool isCsvFile,
            out string errors,
            ExcelCustomOrderDataModel customOrderData,
            IList<DynamicDictionaryInfoDto> dynamicDictionaries = null)
            where T : class, new()
        {
            var types = ExcelTypeHelper.GetPropertyTypes(importType, settings, true, customOrderData, _formBuilderSettingsManager?.FormBuilderSettingsViewModel, dynamicDictionaries);
            var result = new ParseExcelResultModel<T>
            {
                ExcelPropertyTypes = types
            };

            // Registers the code-page encodings that ExcelDataReader needs for legacy .xls files
            // and CSV encodings on .NET Core. Registering again is harmless.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // FileShare.None makes the open fail with an IOException while another process holds
            // the file. In the upload path, CheckFile reports that case before this point.
            using (var stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                if (isCsvFile)
                {
                    // The stream-based base method converts each row into T using the column types
                    // and collects an error for each row it cannot convert.
                    result.Result = this.ParseСsvFile<T>(stream, types, importType, out var rowErrors).ToList();
                    errors = string.Join(Environment.NewLine, rowErrors);
                }
                else
                {
                    result.Result = this.ParseFile<T>(stream, types, importType, out var rowErrors).ToList();
                    errors = string.Join(Environment.NewLine, rowErrors);
                }

                return result;
            }
        }

        /// <summary>
        /// A null validation model means the import kind has no checks. The lock check returns
        /// early, so a locked file never reaches the row count, which would have to open the file
        /// again.
        /// </summary>
        private IList<string> CheckFile(ValidationExcelModel validationModel, string fileName, bool isCsvFile)
        {
            var errors = new List<string>();
            if (validationModel == null)
             {
                 return errors;
             }

             if (validationModel.CheckLockedFile && IsFileLocked(fileName))
             {
                 // A message configured for the import kind takes precedence over the generic
                 // resource text.
                 var message = validationModel.LockedFileWarningMessage ?? Dictionary.FileIsOpenedOnYourComputerError;
                 errors.Add(message);
                 return errors;
             }

             if (validationModel.MaxCountRows.HasValue)
             {
                 // The row count comes from the reader and includes the header row, which is not
                 // counted against the limit.
                 if (CheckOnMaxRowsCount(validationModel.MaxCountRows.Value, fileName, isCsvFile))
                 {
                     errors.Add(string.Format(Dictionary.FileIsToBigError, validationModel.MaxCountRows.Value));
                 }
             }

             return errors;
        }

        /// <summary>
        /// Makes a separate pass over the file before parsing, using the same reader type that will
        /// parse it.
        /// </summary>
        private bool CheckOnMaxRowsCount(int maxCountRows, string fileName, bool isCsvFile)
        {
            using (var stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                if (isCsvFile)
                {
                    using (var excelReader = ExcelReaderFactory.CreateCsvReader(stream))
                    {
                        // For example, with a limit of 1000, a RowCount of 1001 is 1000 data rows
                        // and passes, while 1002 fails.
                        return excelReader.RowCount - 1 > maxCountRows;
                    }
                }

                using (var excelReader = ExcelReaderFactory.CreateReader(stream))
                {
                    return excelReader.RowCount - 1 > maxCountRows;
                }
            }
        }

        /// <summary>
        /// Probes for a lock by trying an exclusive read. A missing file also lands in the catch,
        /// since FileNotFoundException derives from IOException. Other exceptions, such as denied
        /// access, propagate.
        /// </summary>
        private bool IsFileLocked(string fileName)
        {
            try
            {
                using (var file = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    file.Close();
                }
            }
            catch (IOException)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads only the first sheet, because the loop never moves to the next result set. The
        /// first row becomes the column names and every later row becomes a data row.
        /// </summary>
        public System.Data.DataTable ReadExcel(string fileName)
        {
            var table = new System.Data.DataTable();
            var isCsvFile = string.Equals(Path.GetExtension(fileName), ".csv", StringComparison.OrdinalIgnoreCase);

            // Unlike ParseFile, this open allows other readers, so it works while the file is open
            // read-only elsewhere.
            using var stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            using var reader = isCsvFile ? ExcelReaderFactory.CreateCsvReader(stream) : ExcelReaderFactory.CreateReader(stream);

            var firstRow = true;
            while (reader.Read())
            {
                if (firstRow)
                {
                    for (var i = 0; i < reader.FieldCount; i++)
                    {
                        var name = reader.GetValue(i)?.ToString();
                        // Blank or repeated header cells get a positional name. For example, the
                        // headers "Sku", "" and "Sku" become Sku, Column2 and Column3.
                        table.Columns.Add(string.IsNullOrWhiteSpace(name) || table.Columns.Contains(name) ? $"Column{i + 1}" : name);
                    }

                    firstRow = false;
                    continue;
                }

                var row = table.NewRow();
                // Cells beyond the header width are dropped. Columns a shorter row lacks keep
                // DBNull, the default of a new row.
                for (var i = 0; i < Math.Min(reader.FieldCount, table.Columns.Count); i++)
                {
                    row[i] = reader.GetValue(i) ?? DBNull.Value;
                }

                table.Rows.Add(row);
            }

            return table;
        }

        /// <summary>
        /// Opens the file synchronously and wraps the stream in a completed task. The caller owns
        /// the stream and must dispose it.
        /// </summary>
        public Task<Stream> OpenFromFile(string fileName)
        {
            return Task.FromResult<Stream>(File.OpenRead(fileName));
        }

        /// <summary>
        /// The import kind whose columns each row type is read by (ParseToObject).
        /// </summary>
        private static readonly IDictionary<Type, ExcelUploadObjectType> ParseImportTypes = new Dictionary<Type, ExcelUploadObjectType>
        {
            [typeof(OMS.Models.Shared.ExcelModels.DimensionsInfo)] = ExcelUploadObjectType.Dimensions,
        };

        /// <summary>
        /// Runs on the thread pool and returns a workbook that the caller owns. It has one sheet
        /// named after T, with one column per readable non-indexer public property. When records is
        /// null, the sheet holds only the optional header.
        /// </summary>
        public Task<ClosedXML.Excel.XLWorkbook> CreateExcelDocument<T>(IEnumerable<T> records, bool withHeader)
        {
            return Task.Run(() =>
            {
                var properties = typeof(T).GetProperties().Where(x => x.CanRead && x.GetIndexParameters().Length == 0).ToList();
                var workbook = new ClosedXML.Excel.XLWorkbook();
                var sheet = workbook.Worksheets.Add(typeof(T).Name);

                var row = 1;
                if (withHeader)
                {
                    for (var c = 0; c < properties.Count; c++)
                    {
                        sheet.Cell(row, c + 1).Value = properties[c].Name;
                        sheet.Cell(row, c + 1).Style.Font.Bold = true;
                    }

                    row++;
                }

                foreach (var record in records ?? Enumerable.Empty<T>())
                {
                    for (var c = 0; c < properties.Count; c++)
                    {
                        // XLCellValue.FromObject converts each property value to a cell value, so
                        // numbers and dates stay typed rather than becoming text.
                        sheet.Cell(row, c + 1).Value = ClosedXML.Excel.XLCellValue.FromObject(properties[c].GetValue(record));
                    }

                    row++;
                }

                // Widths are adjusted after every cell is written, so they fit the longest value
                // in each column.
                sheet.Columns().AdjustToContents();
                return workbook;
            });
        }

        /// <summary>
        /// Works only for row types registered in ParseImportTypes, and any other type returns an
        /// error without showing a dialog. A cancelled dialog, a failed check or declined errors
        /// all yield "No file was imported."
        /// </summary>
        public async Task<OMS.Shared.Common.Models.BodyItemsResult<T>> ParseToObject<T>() where T : class, new()
        {
            if (!ParseImportTypes.TryGetValue(typeof(T), out var importType))
            {
                return new OMS.Shared.Common.Models.BodyItemsResult<T> { ErrorMessage = $"No import reads {typeof(T).Name} rows." };
            }

            var result = await UploadFile<T>(importType);
            if (result?.Result == null)
            {
                return new OMS.Shared.Common.Models.BodyItemsResult<T> { ErrorMessage = "No file was imported." };
            }

            return new OMS.Shared.Common.Models.BodyItemsResult<T> { IsSuccess = true, BodyItems = result.Result };
        }

        /// <summary>
        /// Like CreateExcelDocument, but this always writes a header and keeps only the properties
        /// whose names includeColumn accepts; a null filter keeps them all. The workbook is saved
        /// into the caller's stream and then disposed, while the stream itself stays open.
        /// </summary>
        public Task Export<T>(IEnumerable<T> rows, Stream stream, Func<string, bool> includeColumn)
        {
            return Task.Run(() =>
            {
                var properties = typeof(T).GetProperties()
                    .Where(x => x.CanRead && x.GetIndexParameters().Length == 0 && (includeColumn?.Invoke(x.Name) ?? true))
                    .ToList();
                using var workbook = new ClosedXML.Excel.XLWorkbook();
                var sheet = workbook.Worksheets.Add(typeof(T).Name);

                for (var c = 0; c < properties.Count; c++)
                {
                    sheet.Cell(1, c + 1).Value = properties[c].Name;
                    sheet.Cell(1, c + 1).Style.Font.Bold = true;
                }

                var row = 2;
                foreach (var item in rows ?? Enumerable.Empty<T>())
                {
                    for (var c = 0; c < properties.Count; c++)
                    {
                        sheet.Cell(row, c + 1).Value = ClosedXML.Excel.XLCellValue.FromObject(properties[c].GetValue(item));
                    }

                    row++;
                }

                sheet.Columns().AdjustToContents();
                workbook.SaveAs(stream);
            });
        }

        /// <summary>
        /// Only lets the user pick a file, and returns null unless the dialog returns true. The
        /// file is read later by ParseExcelFile.
        /// </summary>
        public ExcelDocumentModel ImportFile(IList<ExcelUploadObjectType> formatTemplates)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog
            {
                Filter = "Excel files (*.xlsx;*.xls;*.csv)|*.xlsx;*.xls;*.csv"
            };

            if (dialog.ShowDialog() != true)
            {
                return null;
            }

            return new ExcelDocumentModel { FileName = dialog.FileName, FormatTemplates = formatTemplates };
        }

        /// <summary>
        /// Returns an empty model when there is no file or no template. The header row is read
        /// through ReadExcel, and its names are trimmed before they are compared.
        /// </summary>
        public async Task<ExcelParseModel<T>> ParseExcelFile<T>(ExcelDocumentModel document, Func<T, IList<string>> validate, string valueSeparator = ",")
            where T : class, new()
        {
            var model = new ExcelParseModel<T>();
            if (string.IsNullOrEmpty(document?.FileName) || document.FormatTemplates == null || document.FormatTemplates.Count == 0)
            {
                return model;
            }

            var settings = await _companySettingsProvider.Get();
            var isCsvFile = Path.GetExtension(document.FileName).ToLower() == ".csv";
            var headers = ReadExcel(document.FileName).Columns.Cast<System.Data.DataColumn>().Select(x => x.ColumnName.Trim()).ToList();

            // The file follows the first template whose required columns all stand in its header.
            var templates = document.FormatTemplates
                .Where(template => template.GetPropertyTypes(settings, false)
                    .Where(x => x.IsRequired)
                    .All(x => headers.Contains(x.HeaderName, StringComparer.OrdinalIgnoreCase)))
                .ToList();
            // When no template fits the header, the model reports an invalid template and carries
            // no rows.
            model.IsTemplateValid = templates.Count > 0;
            if (!model.IsTemplateValid)
            {
                return model;
            }

            // When several templates fit, the first in the caller's order wins. For example, with
            // [A, B] both matching, the file is parsed as A.
            var importType = templates[0];

            // No custom order data is used here, and the file is opened exclusively again by
            // ParseFile.
            var result = ParseFile<T>(document.FileName, importType, settings, isCsvFile, out var errors, null);
            model.Rows = result.Result ?? new List<T>();

            if (!string.IsNullOrWhiteSpace(errors))
            {
                // Splits the joined parse errors back into one entry per message, skipping empty
                // pieces.
                foreach (var error in errors.Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries))
                {
                    model.ValidationErrors.Add(error);
                }
            }

            if (validate != null)
            {
                for (var i = 0; i < model.Rows.Count; i++)
                {
                    foreach (var error in validate(model.Rows[i]) ?? new List<string>())
                    {
                        // Row 1 of the sheet is the header, so list index 0 is reported as sheet
                        // row 2.
                        model.ValidationErrors.Add($"Row {i + 2}: {error}");
                    }
                }
            }

            return model;
        }

        public async Task<OMS.Models.Shared.ExcelModels.BillFileParseResult> ParseBillFile(Stream stream)
        {
            var settings = await _companySettingsProvider.Get();
            // The bill columns with their error columns, and the row's Id and Status that a report
            // sheet of the server carries.
            var columns = ExcelTypeHelper.GetPropertyTypes(ExcelUploadObjectType.Bill, settings).ToList();
            // Id is read as a Guid and Status as the default type, so a report sheet's own results
            // can be read back.
            columns.Add(new ExcelPropertyType("Id", nameof(OMS.Models.Shared.ExcelModels.BillItemExcelInfo.Id), typeof(Guid)));
            columns.Add(new ExcelPropertyType("Status", nameof(OMS.Models.Shared.ExcelModels.BillItemExcelInfo.Status)));

            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            // Always takes the non-CSV path of the base parser. The caller's stream is not
            // disposed here.
            var rows = this.ParseFile<OMS.Models.Shared.ExcelModels.BillItemExcelInfo>(stream, columns, ExcelUploadObjectType.Bill, out var errors);
            return new OMS.Models.Shared.ExcelModels.BillFileParseResult { Records = rows, Errors = errors };
        }

        /// <summary>
        /// Turns the bytes into a stream and merges the parse errors into the list as items with
        /// Error set and the message in Status, after the parsed records. For example, 3 records
        /// and 1 error give 4 items, the last one flagged.
        /// </summary>
        public async Task<IList<OMS.Models.Shared.ExcelModels.BillItemExcelInfo>> ParseBillItemsInfo(byte[] content)
        {
            using var stream = new MemoryStream(content);
            var result = await ParseBillFile(stream);
            return result.Records
                .Concat(result.Errors.Select(x => new OMS.Models.Shared.ExcelModels.BillItemExcelInfo { Error = true, Status = x }))
                .ToList();
        }

        public async Task SaveToFileAndOpen(Stream stream, string fileName)
        {
            // FileMode.Create overwrites an existing file. The copy starts at the source stream's
            // current position.
            await using (var fileStream = new FileStream(fileName, FileMode.Create))
            {
                await stream.CopyToAsync(fileStream);
            }

            // The file stream is closed by this point, so the opened application can read the
            // whole file.
            OMS.Utils.Helpers.FileHelperEx.OpenFile(fileName);
        }
    }
}
