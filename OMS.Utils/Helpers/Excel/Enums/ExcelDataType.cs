namespace OMS.Utils.Helpers.Excel.Enums;

/// <summary>
/// How a column of an exported sheet shows its values.
/// </summary>
public enum ExcelDataType
{
    String = 0,
    DateTime = 1,
    Money = 2,
    Number = 3,
}
