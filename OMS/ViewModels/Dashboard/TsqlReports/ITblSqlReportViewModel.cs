using System.Threading.Tasks;

namespace OMS.ViewModels.Dashboard
{
    /// <summary>
    /// A report built by the server from its filter, exported without a screen of its own.
    /// </summary>
    public interface ITblSqlReportViewModel
    {
        TblSqlReportFilter Filter { get; }

        Task ExportToExcel();

        Task ExportToPdf();
    }

    /// <summary>
    /// Holds the filter model a report is run with.
    /// </summary>
    public class TblSqlReportFilter
    {
        public object Value { get; private set; }

        public void Set(object filter)
        {
            Value = filter;
        }

        /// <summary>
        /// The filter set, or null when none of this type was set.
        /// </summary>
        public T Get<T>() where T : class => Value as T;
    }
}
