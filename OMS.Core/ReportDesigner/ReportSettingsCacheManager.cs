/*
 * Supplies the report-loading and record-deletion steps that the base cache manager calls, reading
 * custom report definitions and their files from the remote report and file-storage services. Each
 * step returns null or false at once when given no id, without calling a service.
 */
using System.IO;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Reports;
using OMS.Remote.Services;
using OMS.Remote.Services.Reports;
using OMS.Reports.ReportDesigner;

namespace OMS.Core.ReportDesigner;

public class ReportSettingsCacheManager : ReportSettingsCacheManagerBase
{
    private readonly CustomReportService _customReportService;
    private readonly FileStorageService _fileStorageService;

    public ReportSettingsCacheManager(XtraReportCacheProvider reportsCache,
        CustomReportService customReportService,
        FileStorageService fileStorageService,
        ReportTypeInitializer reportTypeInitializer)
        : base(reportsCache, reportTypeInitializer)
    {
        _customReportService = customReportService;
        _fileStorageService = fileStorageService;
    }

    protected override async Task<CustomReportDto> LoadById(long? id)
    {
        if (!id.HasValue)
            return null;

        return await _customReportService.LoadById(id);
    }

    protected override async Task<Stream> LoadFileById(long? fileId)
    {
        if (!fileId.HasValue)
            return null;

        return await _fileStorageService.Load(fileId);
    }

    protected override async Task<bool> DeleteReportRecord(long? id)
    {
        if (!id.HasValue)
            return false;

        // Deletion sends the id wrapped in an IdModel and passes the service's boolean result back
        // unchanged.
        return await _customReportService.Delete(new IdModel
        {
            Id = id
        });
    }
}
