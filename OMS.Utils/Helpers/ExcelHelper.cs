using System.IO;
using System.Threading.Tasks;
using ClosedXML.Excel;

namespace OMS.Utils.Helpers;

/// <summary>
/// Takes an .xlsx workbook produced by the server (an export stream), widens every used column of
/// every sheet to fit its contents, and writes the workbook into the file the user chose.
/// </summary>
public class ExcelHelper
{
    private Stream _stream;

    public void SetStream(Stream stream)
    {
        _stream = stream;
    }

    public async Task FormatColumnWidthAndSaveToFileStreamAsync(FileStream fileStream)
    {
        if (_stream.CanSeek)
            _stream.Seek(0, SeekOrigin.Begin);

        using (var workbook = new XLWorkbook(_stream))
        {
            foreach (var worksheet in workbook.Worksheets)
                worksheet.ColumnsUsed().AdjustToContents();

            workbook.SaveAs(fileStream);
        }

        await fileStream.FlushAsync();
    }
}
