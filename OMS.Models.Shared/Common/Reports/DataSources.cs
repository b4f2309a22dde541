namespace OMS.Models.Shared.Common.Reports
{
    /// <summary>
    /// The server's data sources that a screen asks a workbook of by name.
    /// </summary>
    public enum DataSources
    {
        /// <summary>
        /// The transactions of one chart-of-accounts entry.
        /// </summary>
        OMSChartOfAccountExcelReport = 1,
    }
}
