/*
 * Declares report lookups by type, optional subtype or nullable id, plus clearing and asynchronous
 * deletion by id.
 */
using System.Threading.Tasks;

using DevExpress.XtraReports.UI;

using OMS.Models.Shared.Enums;

namespace OMS.Reports.ReportDesigner;

public interface IReportSettingsCacheManager
{
    XtraReport GetReportByType(ReportTypes type);
    XtraReport GetReportByType(ReportTypes type, int? subType);
    /// <summary>
    /// Callers that omit cloneReport get true.
    /// </summary>
    Task<XtraReport> GetById(long? id, bool cloneReport = true);
    bool Clear(long? id);
    Task<bool> Delete(long? id);
}
