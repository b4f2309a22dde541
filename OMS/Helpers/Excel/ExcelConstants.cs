/*
 * Three row-count limits, held as shared integer constants.
 */
namespace OMS.Helpers.Excel;

public class ExcelConstants
{
    public const int DefaultMaxCountRows = 2000;
    public const int BigMaxCountRows = 20000;
    public const int MassiveMaxCountRows = 200000;
}
