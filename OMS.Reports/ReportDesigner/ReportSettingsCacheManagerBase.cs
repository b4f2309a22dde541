/*
 * Builds designer reports by id and keeps them in a cache. A cache miss loads the stored record,
 * starts from the built-in report for its type and subtype, and applies the stored XML layout when
 * a non-empty file comes back. Subclasses supply record loading, file loading and record deletion.
 * Deleting drops the cache entry before the record. The pallet label method picks a custom layout
 * by size and binds the rows to a clone.
 */
using OMS.Reports.DataSources;
using DevExpress.XtraReports.UI;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Reports;

namespace OMS.Reports.ReportDesigner;

public abstract class ReportSettingsCacheManagerBase : IReportSettingsCacheManager
{
    protected readonly XtraReportCacheProvider ReportsCache;
    protected readonly ReportTypeInitializer ReportTypeInitializer;

    protected ReportSettingsCacheManagerBase(XtraReportCacheProvider reportsCache, ReportTypeInitializer reportTypeInitializer)
    {
        ReportsCache = reportsCache;
        ReportTypeInitializer = reportTypeInitializer;
        // Init runs once here, so the initializer is ready before any GetReportByType or pallet
        // label lookup.
        ReportTypeInitializer.Init();
    }
    protected abstract Task<CustomReportDto?> LoadById(long? id);
    protected abstract Task<Stream?> LoadFileById(long? fileId);
    protected abstract Task<bool> DeleteReportRecord(long? id);
    public XtraReport GetReportByType(ReportTypes type)
    {
        return ReportTypeInitializer.GetReportByType(type);
    }
    public XtraReport GetReportByType(ReportTypes type, int? subType)
    {
        return ReportTypeInitializer.GetReportByType(type, subType);
    }

    public async Task<XtraReport?> GetById(long? id, bool cloneReport = false)
    {
        if(id == null)
            return null;

        // A cache hit never reaches LoadById. With cloneReport false the caller gets the shared
        // cached instance itself.
        var cachedResult = ReportsCache.GetById(id.Value);
        if (cachedResult != null)
            return cloneReport ? ReportsCache.CloneReport(cachedResult) : cachedResult;

        var result = await LoadById(id);
        if (result == null)
            return null;
        // The built-in report for the stored type and subtype is the base. A loaded layout is
        // applied to it.
        var rep = GetReportByType(result.ReportType, result.ReportSubType);
        if (result.FileId != null)
        {
            using var stream = await LoadFileById(result.FileId);
            if (stream != null && stream.Length > 0 && stream.Length > 0)
                rep.LoadLayoutFromXml(stream, false);
        }

        // The report is cached even when it has no file or the stream is empty, so later calls
        // skip LoadFileById.
        ReportsCache.Set(id, rep);
        return cloneReport ? ReportsCache.CloneReport(rep) : rep;
    }
    public bool Clear(long? id)
    {
        return ReportsCache.Remove(id);
    }

    public async Task<bool> Delete(long? id)
    {
        if (id == null)
            return false;
        // The result of Clear is ignored, so the return value reflects only DeleteReportRecord.
        Clear(id);
        return await DeleteReportRecord(id);
    }

    /// <summary>
    /// The pallet address label of the given size over the rows: the company's custom layout of
    /// that size (or its custom layout without a size) when it has one, the built-in layout
    /// otherwise. Rows without a company name get the one passed.
    /// </summary>
    public async Task<XtraReport> InitializePalletAddressLabelReportXType(int size, string companyName,
        IList<OMS.Reports.DataSources.Label.PalletAddressLabelDataSourceRow> rows, IList<CustomReportDto> customReports)
    {
        // An exact size match wins, for example size 4 picks the subtype-4 layout over the
        // subtype-null one. A null or empty list gives null.
        var customReport = customReports?.FirstOrDefault(x => x.ReportSubType == size)
                           ?? customReports?.FirstOrDefault(x => x.ReportSubType == null);

        // Cloning keeps the DataSource assignment off the cached instance. A null customReport
        // means GetById(null) returns null, so the built-in label is used.
        var report = await GetById(customReport?.Id, true)
                     ?? ReportTypeInitializer.GetPalletAddressLabel(size);

        foreach (var row in rows)
        {
            // This changes the caller's rows in place and keeps any name they already have.
            row.CompanyName ??= companyName;
        }

        report.DataSource = rows;
        return report;
    }
}
