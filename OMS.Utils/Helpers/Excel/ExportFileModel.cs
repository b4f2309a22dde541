using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ClosedXML.Excel;
using OMS.Enums.Messages;
using OMS.Utils.Helpers.Excel.Enums;
using OMS.Utils.Helpers.Messenger;

namespace OMS.Utils.Helpers.Excel;

/// <summary>
/// A column of an exported sheet: its place, how its values show, its header, the row property it
/// shows, its width and whether it is hidden.
/// </summary>
public class ColumnForExcel
{
    public ColumnForExcel(int order, ExcelDataType dataType, string header, string propertyName, int width = 0, bool hidden = false)
    {
        Order = order;
        DataType = dataType;
        Header = header;
        PropertyName = propertyName;
        Width = width;
        Hidden = hidden;
    }

    public int Order { get; }
    public ExcelDataType DataType { get; }
    public string Header { get; }
    public string PropertyName { get; }
    public int Width { get; }
    public bool Hidden { get; }
}

/// <summary>
/// How an exported workbook is saved and its columns formatted.
/// </summary>
public class ExportFileModel<TColumn> where TColumn : ColumnForExcel
{
    public string FileName { get; set; }
    public string Extension { get; set; }
    public bool IsSetAutoFitToColumns { get; set; }
    public IList<TColumn> Columns { get; set; } = new List<TColumn>();

    /// <summary>
    /// Asks where to save the workbook and writes it there, with its columns formatted as the
    /// model says: each column is found by its header in the first row, then sized, hidden and
    /// given its number format. The messenger then publishes that the export completed; with
    /// openFolder the folder of the file is opened. Nothing is written when the user cancels.
    /// </summary>
    public async Task ExportToExcelAsync(Stream workbookStream, Messenger.Messenger messenger, bool openFolder)
    {
        var dialog = new Microsoft.Win32.SaveFileDialog
        {
            FileName = $"{FileName}.{Extension}",
            Filter = $"{Extension}|*.{Extension}",
            OverwritePrompt = true
        };

        if (dialog.ShowDialog() != true)
        {
            return;
        }

        await Task.Run(() =>
        {
            using var workbook = new XLWorkbook(workbookStream);
            var sheet = workbook.Worksheets.FirstOrDefault();
            if (sheet != null)
            {
                FormatColumns(sheet);
            }

            workbook.SaveAs(dialog.FileName);
        });

        messenger?.Publish(new NotificationMessage(NotificationMessages.ExportExcelCompleteMessage, $"{Path.GetFileName(dialog.FileName)} was exported."));

        if (openFolder)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("explorer", $"/select, \"{dialog.FileName}\""));
        }
    }

    private void FormatColumns(IXLWorksheet sheet)
    {
        if (IsSetAutoFitToColumns)
        {
            sheet.Columns().AdjustToContents();
        }

        var lastColumn = sheet.LastColumnUsed()?.ColumnNumber() ?? 0;
        for (var c = 1; c <= lastColumn; c++)
        {
            var header = sheet.Cell(1, c).GetString();
            var column = Columns.FirstOrDefault(x => string.Equals(x.Header, header, StringComparison.OrdinalIgnoreCase));
            if (column == null)
            {
                continue;
            }

            var sheetColumn = sheet.Column(c);
            if (column.Width > 0)
            {
                sheetColumn.Width = column.Width;
            }

            switch (column.DataType)
            {
                case ExcelDataType.Money:
                    sheetColumn.Style.NumberFormat.Format = "#,##0.00";
                    break;
                case ExcelDataType.DateTime:
                    sheetColumn.Style.DateFormat.Format = "MM/dd/yyyy";
                    break;
            }

            if (column.Hidden)
            {
                sheetColumn.Hide();
            }
        }
    }
}
