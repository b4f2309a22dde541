/*
 * Dispatches print jobs to print stations. SendPrintMessage fills in a missing station id from
 * printer settings and records the job over HTTP to obtain its id. It then pushes the message
 * through the print station hub. The remaining methods are thin posts and gets for claiming,
 * acknowledging and listing pending jobs, and for registering a station, all sent under the
 * "PrintStation" root segment.
 */
using OMS.Core.Base;
using OMS.Models.Shared;
using OMS.Remote.Hubs.Interfaces;
using OMS.Shared.Common.Helpers;
using OMS.Utils.Settings;

namespace OMS.Remote.Services.Print
{
    public class PrintStationService
    {
        private readonly HttpApiClient _httpClient;
        private readonly IPrintStationHub _printStationHub;
        private readonly PrinterSettingManager _printerSettingManager;
        private readonly LoggerFactory _logger;

        public PrintStationService(HttpApiClient httpClient, IPrintStationHub printStationHub, PrinterSettingManager printerSettingManager, LoggerFactory logger)
        {
            _httpClient = httpClient;
            _printStationHub = printStationHub;
            _printerSettingManager = printerSettingManager;
            _logger = logger;
            _httpClient.SetRootSegments("PrintStation");
        }

        public async Task SendPrintMessage(PrintMessageDto message)
        {
            // An empty Guid means the caller named no station, so the configured one is used
            // instead.
            if (message.PrintStationId == Guid.Empty)
            {
                if (!_printerSettingManager.Settings.PrintStationId.HasValue)
                {
                    // With neither a station on the message nor one in settings, the message is
                    // dropped: no job is registered and nothing reaches the hub.
                    return;
                }

                message.PrintStationId = _printerSettingManager.Settings.PrintStationId!.Value;
            }

            // A failed registration is only logged. message.Id then keeps whatever value it
            // already had, and the hub push below still happens.
            try
            {
                message.Id = await RegisterPrintJob(message);
            }
            catch (Exception ex)
            {
                _logger.Logger.Error(ex);
            }

            await _printStationHub.PrintMessage(message);
        }

        public async Task<Guid> RegisterPrintJob(PrintMessageDto message)
        {
            return await _httpClient.Post<PrintMessageDto, Guid>("RegisterPrintJob", message);
        }

        public async Task<bool> TryClaimPrintJob(Guid jobId, Guid printStationId)
        {
            return await _httpClient.Post<ClaimPrintJobModel, bool>("TryClaimPrintJob", new ClaimPrintJobModel
            {
                JobId = jobId,
                PrintStationId = printStationId
            });
        }

        public async Task<bool> AckPrintJob(Guid jobId, Guid printStationId, bool success, string? error)
        {
            // nameof ties the action name to this method's name, so renaming the method changes
            // the endpoint it calls.
            return await _httpClient.Post<AckPrintJobModel, bool>(nameof(AckPrintJob), new AckPrintJobModel
            {
                JobId = jobId,
                PrintStationId = printStationId,
                Success = success,
                Error = error
            });
        }

        public async Task<IList<PrintMessageDto>> LoadPendingPrintJobs(Guid printStationId)
        {
            var printJobs = await _httpClient.GetList<object, PrintMessageDto>("LoadPendingPrintJobs", new { printStationId });

            // Copies the received list into a new List before returning it.
            return printJobs.List.ToList();
        }

        public async Task<bool> RegisterPrintStation(Guid printStationId, string name)
        {
            // As in AckPrintJob, the action name comes from nameof.
            return await _httpClient.Post<PrintStationRegistrationModel, bool>(nameof(RegisterPrintStation), new PrintStationRegistrationModel
            {
                PrintStationId = printStationId,
                Name = name
            });
        }
    }
}
