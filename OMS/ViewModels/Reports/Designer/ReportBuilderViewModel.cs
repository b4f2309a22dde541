/*
 * Lets the user pick a report type, and a subtype where the type has them, then load, save or
 * reset the report layout shown in the designer. Load looks for a custom report record for that
 * type and subtype and, through the report settings cache, opens its stored layout, or else falls
 * back to the default report for the type. Save serialises the designer's layout to XML, uploads
 * it to file storage, points the custom report record at the new file and sends a cache clear for
 * that report id. Undo deletes the matching custom records so the default comes back. A designer
 * opened with DesignerParams starts on the report passed in instead.
 */
using DevExpress.XtraReports.UI;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using OMS.Domain.Models.Storage;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Reports;
using OMS.Models.Shared.Storage;
using OMS.Remote.Hubs.Interfaces;
using OMS.Remote.Services;
using OMS.Remote.Services.Reports;
using OMS.Reports.ReportDesigner;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Storage;
using OMS.Shared.Common.Extensions;
using OMS.View.Core;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Navigation;
using System.Collections;
using System.Windows;
using OMS.Utils.Helpers.Messenger;
using OMS.View.Core.Models;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.ViewModels.Reports.Designer
{
    using Dictionary = OMS.Resources.Dictionary;
    public class ReportBuilderViewModel : BaseViewModel
    {
        #region Fields

        private readonly IReportSettingsCacheManager _reportSettingsCacheManager;
        private readonly CustomReportService _customReportService;
        private readonly FileStorageService _fileStorageService;
        private readonly MessageDialog _messageDialog;
        private readonly ReportTypeInitializer _reportTypeInitializer;
        private readonly IClearCompanySettingsHub _clearCompanySettingsHub;
        private ReportTypes _selectedReportType;
        private object _selectedReportSubType;
        private XtraReport _selectedReport;
        /// <summary>
        /// Set from the designer params, or by Load when a custom record is found; Save and Undo
        /// look records up by type and subtype, not by this id.
        /// </summary>
        private long? _reportId;
        /// <summary>
        /// CloseMdi reads this flag to decide whether to offer saving before the window closes.
        /// </summary>
        private bool _isChanged;

        #endregion

        #region Constructor

        public ReportBuilderViewModel(NavigationManager navigationManager, Messenger messenger, ViewParams viewParams, IReportSettingsCacheManager reportSettingsCacheManager,
            CustomReportService customReportService, FileStorageService fileStorageService, MessageDialog messageDialog, ReportTypeInitializer reportTypeInitializer,
            IClearCompanySettingsHub clearCompanySettingsHub)
            : base(navigationManager, messenger, viewParams)
        {
            _reportSettingsCacheManager = reportSettingsCacheManager;
            _customReportService = customReportService;
            _fileStorageService = fileStorageService;
            _messageDialog = messageDialog;
            _reportTypeInitializer = reportTypeInitializer;
            _clearCompanySettingsHub = clearCompanySettingsHub;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Load runs only while CanLoad holds. Save and Undo receive the hosting child control as
        /// their parameter, and Save closes it on success.
        /// </summary>
        public SimpleAsyncDelegateCommand LoadCommand => GetAsyncCommand(() => LoadCommand, Load, CanLoad);

        public AsyncDelegateCommand<BaseChildControl> SaveCommand => GetAsyncCommand(() => SaveCommand, Save);

        public AsyncDelegateCommand<BaseChildControl> UndoCommand => GetAsyncCommand(() => UndoCommand, Undo);

        #endregion

        #region Properties

        public ReportTypes SelectedReportType { get => _selectedReportType; set => SetProperty(ref _selectedReportType, value); }

        /// <summary>
        /// Recomputed on every read from the current SelectedReportType, so HasSubTypes and CanLoad
        /// always see the subtypes of the type selected now.
        /// </summary>
        public IEnumerable ReportSubTypes => _reportTypeInitializer.LoadReportSubTypes(SelectedReportType);

        public object SelectedReportSubType { get => _selectedReportSubType; set => SetProperty(ref _selectedReportSubType, value); }

        public bool HasSubTypes
        {
            get
            {
                // Read once into a local so the initializer is asked only once per check; null and
                // an empty sequence both mean the type has no subtypes.
                var subTypes = ReportSubTypes;

                return subTypes is not null && subTypes.Cast<object>().Any();
            }
        }

        public bool HasSelectedSubType => SelectedReportSubType is not null;

        /// <summary> Report that should be uploaded to designer. </summary>
        public XtraReport SelectedReport { get => _selectedReport; set => SetProperty(ref _selectedReport, value); }

        /// <summary> Id of custom report from db. </summary>
        public long? ReportId => _reportId;

        /// <summary> Whether report was changed or not. </summary>
        public bool IsChanged { get => _isChanged; set => SetProperty(ref _isChanged, value); }

        #endregion

        #region Methods

        /// <summary>
        /// The view parameter under which the designer is handed a report to start from.
        /// </summary>
        public const string DesignerParamsKey = "DesignerParams";

        /// <summary>
        /// When the designer is opened on a report to start from, that report (with its rows) is the
        /// selected report, tied to its saved template; the parameter is used once.
        /// </summary>
        protected override void InitViewParamsInternal()
        {
            base.InitViewParamsInternal();

            // The parameter is removed right after it is read, so a later call on the same
            // ViewParams finds nothing and leaves the current report alone.
            var input = ViewParams.Get<OMS.Reports.ReportDesigner.DesignerParams>(DesignerParamsKey)?.Input;
            ViewParams.RemoveParams(DesignerParamsKey);

            if (input?.InitialReport == null)
            {
                return;
            }

            // Attaching the passed data sources makes the report carry those rows into the
            // designer.
            input.InitialReport.DataSource = input.DataSources;
            // The backing fields are set directly, so no change notification is raised here.
            _selectedReport = input.InitialReport;
            _reportId = input.TemplateId;
        }

        private bool CanLoad()
        {
            // A type without subtypes can load as soon as it is chosen, while a type with subtypes
            // also needs a subtype selected. For example, a type whose ReportSubTypes is empty
            // gives true with no subtype selected, and ReportTypes.None gives false whatever the
            // subtype.
            var canLoadSubType = !HasSubTypes || HasSelectedSubType;

            return SelectedReportType != ReportTypes.None && canLoadSubType;
        }

        private async Task Load()
        {
            try
            {
                Wait(true);

                var subTypeValue = GetSubType();

                var reports = await _customReportService.Load(new CustomReportFilter
                {
                    Type = SelectedReportType,
                    ReportSubType = subTypeValue
                });

                // Only the first matching custom record is used. With none, the cached default for
                // the type and subtype is shown and _reportId keeps its previous value.
                var report = reports.FirstOrDefault();

                if (report is null)
                {
                    SelectedReport = _reportSettingsCacheManager.GetReportByType(SelectedReportType, subTypeValue);

                    return;
                }

                SelectedReport = await _reportSettingsCacheManager.GetById(report.Id, true);
                _reportId = report.Id;
            }
            finally
            {
                Wait(false);
            }
        }

        protected override async Task<bool> CloseMdi(IBaseChildControl window)
        {
            if (IsChanged)
            {
                // Only a changed report prompts. Answering No, or closing an unchanged report,
                // runs DestroyInternal and closes the window as cancelled.
                var info = _messageDialog.Show(Dictionary.m_DoYouWantSaveReport, MessageType.Error, MessageBoxButton.YesNo);

                if (info == MessageBoxResult.Yes)
                {
                    // Save closes the window itself when it succeeds, so this path does not call
                    // CloseWindow.
                    await Save(window);

                    return true;
                }
            }

            DestroyInternal();
            NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = true });

            return true;
        }

        /// <summary>
        /// Returns false without saving when no type is selected, when a new record gets no id
        /// back, or when the existing record has no id; in each of these cases the window stays
        /// open.
        /// </summary>
        private async Task<bool> Save(IBaseChildControl window)
        {
            if (SelectedReportType == ReportTypes.None)
            {
                return false;
            }

            try
            {
                Wait(true);

                var subTypeValue = GetSubType();

                var reports = await _customReportService.Load(new CustomReportFilter
                {
                    Type = SelectedReportType,
                    ReportSubType = subTypeValue
                });
                
                if (!reports.Any())
                {
                    // The layout is written to memory first so the same bytes can be uploaded once
                    // a record id exists; await using disposes the stream when this block ends.
                    await using var stream = new MemoryStream();

                    SelectedReport.SaveLayoutToXml(stream);

                    // A new record is saved first without a file id, because the file entry needs
                    // the record id as its SourceId. The second Save below, carrying that id and
                    // the uploaded file id, links the two.
                    var reportId = await _customReportService.Save(GetReportDto());

                    if (reportId is null)
                    {
                        return false;
                    }

                    var fileId = await _fileStorageService.Save(new FileStreamModel { FileInfo = GetFileModel(reportId.Value), File = stream });
                    await _customReportService.Save(GetReportDto(reportId, fileId));
                    await SendClearMessage(reportId);
                }
                else
                {
                    // When several records match, only the first is updated, the same one Load
                    // opens.
                    var rep = reports.First();

                    if (rep.Id is null)
                    {
                        return false;
                    }

                    // The old layout file is deleted only after the new one is uploaded and the
                    // record points at it, so a failed upload or save leaves the old file in place.
                    await using var stream = new MemoryStream();

                    SelectedReport.SaveLayoutToXml(stream);

                    var fileId = await _fileStorageService.Save(new FileStreamModel { FileInfo = GetFileModel(rep.Id.Value), File = stream });
                    var reportId = await _customReportService.Save(GetReportDto(rep.Id, fileId));

                    if (reportId is not null)
                    {
                        await _fileStorageService.Delete(new FileModel { Id = rep.FileId });
                    }

                    // SendClearMessage does nothing when reportId is null, so a failed update
                    // clears no cache.
                    await SendClearMessage(reportId);
                }

                // Reached after a successful save on either path, closing the designer as a
                // cancel.
                NavigationManager.CloseWindow(window, new CloseParameter { IsCancel = true });
            }
            finally
            {
                Wait(false);
            }

            return true;
        }

        private async Task<bool> Undo(IBaseChildControl window)
        {
            // Undo asks first, and any answer but Yes leaves the records and the designer
            // unchanged.
            var info = _messageDialog.Show(Dictionary.m_DoYouWantUndoReportToDefault, MessageType.Error, MessageBoxButton.YesNo);

            if (info != MessageBoxResult.Yes)
            {
                return false;
            }

            var subTypeValue = GetSubType();

            // This lookup runs before Wait(true), so the busy state covers only the deletions and
            // the reload.
            var reports = await _customReportService.Load(new CustomReportFilter
            {
                Type = SelectedReportType,
                ReportSubType = subTypeValue
            });

            try
            {
                Wait(true);

                // Each matching record is removed from the settings cache first and then from the
                // custom report store.
                foreach (var report in reports)
                {
                    await _reportSettingsCacheManager.Delete(report.Id);
                    await _customReportService.Delete(new IdModel(report.Id));
                }

                // The ids are sent in one call, skipping records without an id; with no matching
                // records the list is empty.
                await _clearCompanySettingsHub.ClearReportCacheHub(new IdsModel(reports.Where(x=>x.Id.HasValue).Select(x=>x.Id!.Value).ToList()));
                // With the custom records gone, Load falls back to the default report for the type
                // and subtype.
                await Load();
            }
            finally
            {
                Wait(false);
            }

            return true;
        }

        private int? GetSubType()
        {
            if (SelectedReportSubType is null)
            {
                return null;
            }

            // Convert.ToInt32 turns the boxed subtype, such as an enum member, into its integer
            // value; with no selection the result is null, so filters and DTOs carry no subtype.
            return Convert.ToInt32(SelectedReportSubType);
        }

        private CustomReportDto GetReportDto(long? reportId = null, long? fileId = null)
        {
            // Name and Description both use the type's enum description. Save's first call, with
            // no ids, is the one that creates a record, and passing reportId with a fileId points
            // that record at the file.
            return new CustomReportDto
            {
                Id = reportId,
                Name = SelectedReportType.GetEnumDescription(),
                Description = SelectedReportType.GetEnumDescription(),
                ReportType = SelectedReportType,
                ReportSubType = GetSubType(),
                FileId = fileId
            };
        }

        private FileModel GetFileModel(long sourceId)
        {
            // Every layout file gets the same fixed path and name; SourceId and the RuntimeReport
            // source type tie it to its custom report record.
            var file = new FileModel
            {
                SourceId = sourceId,
                SourceType = StorageSourceType.RuntimeReport,
                FilePath = "runtime-report",
                OriginalFileName = "runtime-report"
            };

            return file;
        }

        private async Task SendClearMessage(long? id)
        {
            // A null id, as from a failed save, skips both steps. Otherwise the local cache entry
            // is cleared first and the same id is then sent through the hub.
            if (id != null)
            {
                _reportSettingsCacheManager.Clear(id);
                await _clearCompanySettingsHub.ClearReportCacheHub(new IdsModel([id.Value]));
            }
        }

        #endregion
    }
}
