/*
 * Drives OMS.Remote services through a real HttpApiClient while Flurl's HttpTest intercepts every
 * request. Each test queues canned JSON replies, calls one service method, and then inspects the
 * captured call log for the method, URL, query and body. Replies are used in the order they were
 * queued, which is how tests that make two calls give each call its own answer. ConnectionLog
 * records the last connection status the client reports. The nested test doubles supply
 * configuration, online state and a connection helper that ignores reports, for other test classes
 * that call Client(string).
 */
using System.Net.Http;
using System.Text;
using Flurl.Http;
using Flurl.Http.Content;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using Newtonsoft.Json.Linq;
using OMS.Core.Base;
using OMS.Core.Base.Helpers;
using OMS.Core.Base.Offline;
using OMS.Core.Base.Security;
using OMS.Domain.Enums;
using OMS.Domain.Models.Invoice;
using OMS.Domain.Models.Payment;
using OMS.Domain.Models.Storage;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Dictionaries.Brand;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Storage;
using OMS.Models.Shared.WorkOrder;
using OMS.Remote.Mappers;
using OMS.Remote.Mappers.CustomerCredit;
using OMS.Remote.Mappers.SaleOrder;
using OMS.Remote.Services;
using OMS.Remote.Services.Customer;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Invoice;
using OMS.Remote.Services.Orders.Bill;
using OMS.Remote.Services.Orders.ShipOrder;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.Files;
using OMS.Shared.Common.Helpers;
using OMS.Utils;
using OMS.Utils.Exceptions;
using Xunit;

namespace OMS.Tests.Remote;

/// <summary>
/// Server calls of OMS.Remote through HttpApiClient against Flurl's HttpTest (no server), with the
/// Newtonsoft serializer set as App.xaml.cs sets it.
/// </summary>
public class RemoteServiceTests : IDisposable
{
    /// <summary>
    /// Every expected URL is built from this base, which TestAppConfig hands the client as its
    /// BaseUrl.
    /// </summary>
    private const string BaseUrl = "https://oms.test/api";
    /// <summary>
    /// xUnit makes a new instance for each test, so each test starts with an empty call log and
    /// reply queue; Dispose ends the interception.
    /// </summary>
    private readonly HttpTest _http = new();
    /// <summary>
    /// Every client from Client() reports to this one log, so a test can read the last status
    /// reported.
    /// </summary>
    private readonly ConnectionLog _connection = new();

    public RemoteServiceTests()
    {
        // Sets Newtonsoft on Flurl's global client cache, so request bodies and canned replies are
        // written and read with that serializer.
        FlurlHttp.Clients.UseNewtonsoft();
    }

    public void Dispose() => _http.Dispose();

    /// <summary>
    /// Builds a fresh client on each call, all sharing the same _connection log.
    /// </summary>
    private HttpApiClient Client() => new(new TestAppConfig(), new SecurityManager(), new LoggerFactory("RemoteTests"),
        new HttpErrorManager(), new Online(), new TimeZoneHelper(), _connection);

    [Fact]
    public async Task Query_sends_a_GET_with_query_values_and_reads_the_model()
    {
        // The server wraps a single object under Model, and the service returns the object inside
        // it.
        _http.RespondWith("{\"Model\":{\"Id\":7,\"OriginalFileName\":\"invoice.pdf\",\"FileSize\":2048}}");

        var file = await new FileStorageService(Client()).LoadFileModel(7);

        var call = Assert.Single(_http.CallLog);
        Assert.Equal(HttpMethod.Get, call.HttpRequestMessage.Method);
        // The id travels as the fileId query value of a GET.
        Assert.Equal($"{BaseUrl}/StreamStorage/LoadFileModel?fileId=7", call.Request.Url.ToString());
        Assert.Equal("invoice.pdf", file.OriginalFileName);
        Assert.Equal(2048, file.FileSize);
        // A successful call reports Connected to the connection helper.
        Assert.Equal(InternetConnectionStatus.Connected, _connection.Last);
    }

    [Fact]
    public async Task Deleting_a_ship_order_sends_the_saved_lines_it_keeps_and_reads_the_outcome()
    {
        _http.RespondWith("{\"Model\":{\"IsSuccess\":true,\"Message\":\"Deleted\"}}");

        // Ids of lines that were never saved are null and are dropped, so 4, null, 9 goes out as
        // ItemIds [4, 9]. The null dependencies are ones this path does not use.
        var result = await new ShipOrderService(null!, Client(), null!, null!, null!).Delete(new List<long?> { 4, null, 9 }, 31, false);

        var call = Assert.Single(_http.CallLog);
        Assert.Equal($"{BaseUrl}/ShipOrder/Delete", call.Request.Url.ToString());
        var body = JObject.Parse(call.RequestBody);
        Assert.Equal(31, (long)body["ShipOrderId"]);
        Assert.Equal(new long[] { 4, 9 }, body["ItemIds"].Select(x => (long)x));
        Assert.False((bool)body["Force"]);
        Assert.True(result.IsSuccess);
        Assert.Equal("Deleted", result.Message);
    }

    [Fact]
    public async Task Save_posts_the_model_as_json_and_reads_the_saved_model()
    {
        _http.RespondWith("{\"Model\":{\"Id\":12,\"Name\":\"Acme\",\"Priority\":3}}");

        var saved = await new BrandService(Client()).Save(new BrandDto { Name = "Acme", Priority = 3 });

        var call = Assert.Single(_http.CallLog);
        Assert.Equal(HttpMethod.Post, call.HttpRequestMessage.Method);
        Assert.Equal($"{BaseUrl}/Dictionaries/Brand/Save", call.Request.Url.ToString());
        var body = JObject.Parse(call.RequestBody);
        Assert.Equal("Acme", (string)body["Name"]);
        Assert.Equal(3, (int)body["Priority"]);
        Assert.Equal(12, saved.Id);
        Assert.Equal("Acme", saved.Name);
    }

    [Fact]
    public async Task Adding_a_work_order_station_saves_it_and_reads_it_back_by_the_returned_id()
    {
        // Two replies are queued in order: the save answers with the new id 41, and the follow-up
        // Get answers with the stored station.
        _http.RespondWith("{\"Model\":41}").RespondWith("{\"Model\":{\"Id\":41,\"Name\":\"Cutting\",\"Index\":2}}");

        var station = await new WorkOrderStationService(Client()).Add(new WorkOrderStationDto { Name = "Cutting", Index = 2 });

        Assert.Equal(2, _http.CallLog.Count);
        Assert.Equal(HttpMethod.Post, _http.CallLog[0].HttpRequestMessage.Method);
        Assert.Equal($"{BaseUrl}/WorkOrderStation/Save", _http.CallLog[0].Request.Url.ToString());
        Assert.Equal("Cutting", (string)JObject.Parse(_http.CallLog[0].RequestBody)["Name"]);
        // The second call reads back by the id the first one returned, so the returned station
        // comes from the Get rather than from the input.
        Assert.Equal($"{BaseUrl}/WorkOrderStation/Get?id=41", _http.CallLog[1].Request.Url.ToString());
        Assert.Equal(41, station.Id);
        Assert.Equal(2, station.Index);
    }

    [Fact]
    public async Task Upload_posts_multipart_with_the_file_info_json_and_the_file_from_its_first_byte()
    {
        _http.RespondWith("{\"Model\":42}");
        var stream = new MemoryStream(Encoding.UTF8.GetBytes("file-bytes"));
        // The stream is left at its end. The File part still carries all the bytes, which shows
        // the upload rewinds the stream first.
        stream.Seek(0, SeekOrigin.End);

        var id = await new FileStorageService(Client()).Save(new FileStreamModel
        {
            File = stream,
            FileInfo = new FileModel { OriginalFileName = "logo.png", KeepFileExtension = true },
        });

        Assert.Equal(42, id);
        var call = Assert.Single(_http.CallLog);
        Assert.Equal($"{BaseUrl}/StreamStorage/SaveFile", call.Request.Url.ToString());
        // HttpTest keeps multipart content as CapturedMultipartContent, whose parts are named by
        // Content-Disposition: fileInfo carries JSON and File carries the raw bytes.
        var parts = ((CapturedMultipartContent)call.HttpRequestMessage.Content).Parts.ToList();
        var info = (CapturedJsonContent)parts.Single(p => p.Headers.ContentDisposition.Name == "fileInfo");
        Assert.Equal("logo.png", (string)JObject.Parse(info.Content)["OriginalFileName"]);
        var file = parts.Single(p => p.Headers.ContentDisposition.Name == "File");
        Assert.Equal("file-bytes", await file.ReadAsStringAsync());
    }

    [Fact]
    public async Task Bill_import_uploads_the_file_to_parse_then_sends_the_chosen_row_ids_under_the_result_id()
    {
        // The first reply answers the parse with no errors and a FileStreamContent that the test
        // expects back as bytes 1 and 2. The second reply answers the import with one error row.
        _http.RespondWith("{\"Model\":{\"Errors\":[],\"FileStreamContent\":\"AQI=\"}}")
            .RespondWith("{\"List\":[{\"Errors\":[{\"BillItemId\":5,\"FieldErrors\":[\"Vendor is required\"]}]}]}");
        // The service is given a path, so a real file must exist there. The finally block deletes
        // it even when an assertion fails.
        var path = Path.Combine(Path.GetTempPath(), $"bills-{Guid.NewGuid():N}.xlsx");
        await File.WriteAllTextAsync(path, "bill-rows");
        // The null dependencies are ones these two calls do not use.
        var service = new BillService(null!, null!, Client(), null!, null!);
        var ids = new List<Guid> { Guid.NewGuid(), Guid.NewGuid() };
        var resultId = Guid.NewGuid();

        try
        {
            var parsed = await service.ParseExcelToImportBills(path);
            var progress = await service.ImportBills(ids, path, resultId);

            Assert.False(parsed.HasErrors());
            Assert.Equal(new byte[] { 1, 2 }, parsed.FileStreamContent);
            Assert.Equal(2, _http.CallLog.Count);
            Assert.Equal($"{BaseUrl}/Bill/ParseExcelToImportBills", _http.CallLog[0].Request.Url.ToString());
            var parts = ((CapturedMultipartContent)_http.CallLog[0].HttpRequestMessage.Content).Parts.ToList();
            // The model part's FileName is the full path that was passed in, not just the file's
            // name.
            Assert.Equal(path, (string)JObject.Parse(((CapturedJsonContent)parts.Single(p => p.Headers.ContentDisposition.Name == "model")).Content)["FileName"]);
            Assert.Single(parts, p => p.Headers.ContentDisposition.Name == "File");
            Assert.Equal($"{BaseUrl}/Bill/ImportBills", _http.CallLog[1].Request.Url.ToString());
            var body = JObject.Parse(_http.CallLog[1].RequestBody);
            // The chosen row ids go in order in the JSON body of the second call, next to the
            // caller's result id.
            Assert.Equal(ids, body["Ids"].Select(x => (Guid)x));
            Assert.Equal(resultId, (Guid)body["ResultId"]);
            // The import answers a list of progress entries; here there is one entry with one
            // error, for bill item 5.
            Assert.Equal(5, Assert.Single(Assert.Single(progress).Errors).BillItemId);
        }
        finally
        {
            File.Delete(path);
        }
    }

    [Fact]
    public async Task Debt_holds_are_asked_under_the_DebtHold_route_with_the_customer_ids_in_the_body()
    {
        // This endpoint answers a bare List rather than a Model.
        _http.RespondWith("{\"List\":[9]}");

        var held = await new DebtHoldService(Client()).ListCurrentHoldingCustomerIds(new List<long> { 4, 9 });

        var call = Assert.Single(_http.CallLog);
        Assert.Equal($"{BaseUrl}/DebtHold/ListCurrentHoldingCustomerIds", call.Request.Url.ToString());
        Assert.Equal(new long[] { 4, 9 }, JObject.Parse(call.RequestBody)["Ids"].Select(x => (long)x));
        // Of the ids asked, 4 and 9, only 9 is held, and the server's list is returned as it came.
        Assert.Equal(new long[] { 9 }, held);
    }

    [Fact]
    public async Task Written_orders_ask_the_server_to_leave_out_in_review_and_proforma_invoices()
    {
        _http.RespondWith("{\"List\":[]}");

        // The named flags go into the query string. The values are compared without case, so
        // either spelling of the boolean passes.
        await new DashboardService(Client()).LoadWrittenOrders(5, null, true, false, excludeInReview: true, excludeProforma: true);

        var query = Assert.Single(_http.CallLog).Request.Url.QueryParams;
        Assert.Equal("true", query.FirstOrDefault("excludeInReview")?.ToString(), ignoreCase: true);
        Assert.Equal("true", query.FirstOrDefault("excludeProforma")?.ToString(), ignoreCase: true);
    }

    [Fact]
    public async Task Saving_an_invoice_whose_payment_only_writes_off_sends_the_write_off()
    {
        _http.RespondWith("{\"Model\":15}");
        // Real mappers are used so that the request body reflects the actual invoice and payment
        // mapping.
        var paymentMapper = new PaymentMapper(new CustomerCreditMapper(new OrderNoteMapper()));
        var invoiceMapper = new InvoiceMapper(new OrderNoteMapper(), paymentMapper, new OrderTagMapper(), new SaleOrderItemMapper(new OrderNoteMapper(), new OrderTagMapper()));
        // The payment has no transactions, only a write-off of 5 to chart-of-account 8.
        var invoice = new InvoiceModel
        {
            Customer = new CustomerShortDto { Id = 3 },
            InvoiceDate = new DateTime(2024, 3, 1),
            OrderItems = new List<InvoiceItemModel>(),
            Expenses = new List<InvoiceItemModel>(),
            Payment = new ReceivePaymentModel
            {
                Transactions = new List<ReceivePaymentTransactionModel>(),
                WriteOffAmount = 5m,
                WriteOffChartOfAccount = new ChartOfAccountShortInfoDto { Id = 8 }
            }
        };

        var id = await new InvoiceService(invoiceMapper, Client(), null!, paymentMapper, new OrderNoteMapper()).Save(invoice, "closing", false);

        Assert.Equal(15, id);
        // Even with no transactions, Payment.Amounts holds exactly one entry, and that entry
        // carries the write-off.
        var amount = Assert.Single(JObject.Parse(Assert.Single(_http.CallLog).RequestBody)["Payment"]["Amounts"]);
        Assert.Equal(5m, (decimal)amount["WriteOffAmount"]);
        Assert.Equal(8, (long)amount["WriteOffChartOfAccount"]["Id"]);
    }

    [Fact]
    public async Task Bad_request_reaches_the_caller_as_BadRequest_with_the_server_message_and_errors()
    {
        // The canned reply is a 400 whose body has a message and an Errors object with a
        // ContractLockBlocked entry.
        _http.RespondWith("{\"Message\":\"Name is taken\",\"Errors\":{\"ContractLockBlocked\":\"locked\"}}", 400);

        // The client raises the 400 as a RequestException instead of returning a model.
        var ex = await Assert.ThrowsAsync<RequestException>(() => new BrandService(Client()).Save(new BrandDto { Name = "Acme" }));

        Assert.Equal(RequestExceptionType.BadRequest, ex.ExceptionType);
        Assert.Equal("Name is taken", ex.Message);
        // The server's Errors reach the exception: the ContractLockBlocked entry shows up as
        // IsContractLockBlocked.
        Assert.True(ex.IsContractLockBlocked);
    }

    /// <summary>
    /// Keeps only the most recent status the client reports. RetryHttpCallOnSocketException stays
    /// false unless a test sets it.
    /// </summary>
    private sealed class ConnectionLog : ILostServerConnectionHelper
    {
        /// <summary>
        /// Null until the client reports a status.
        /// </summary>
        public InternetConnectionStatus? Last { get; private set; }
        public bool RetryHttpCallOnSocketException { get; set; }
        public void ServerConnectionLost(InternetConnectionStatus status) => Last = status;
    }

    /// <summary>A client of the test configuration, online, whose lost connections nothing reads.</summary>
    internal static HttpApiClient Client(string logName) => new(new TestAppConfig(), new SecurityManager(), new LoggerFactory(logName),
        new HttpErrorManager(), new Online(), new TimeZoneHelper(), new NoConnectionLoss());

    /// <summary>
    /// Ignores every reported status, for clients whose connection state no test checks.
    /// </summary>
    internal sealed class NoConnectionLoss : ILostServerConnectionHelper
    {
        public bool RetryHttpCallOnSocketException { get; set; }
        public void ServerConnectionLost(InternetConnectionStatus status) { }
    }

    /// <summary>
    /// IsOffline defaults to false, so clients built with this double act as online.
    /// </summary>
    internal sealed class Online : IOfflineManager
    {
        public bool IsOffline { get; set; }
    }

    /// <summary>
    /// Only BaseUrl, AppName and AppMode carry values. Every other member returns null, zero, false
    /// or the default.
    /// </summary>
    internal sealed class TestAppConfig(ApplicationMode mode = default) : IAppConfig
    {
        /// <summary>
        /// The name is qualified because this property has the same name as the outer constant it
        /// reads.
        /// </summary>
        public string BaseUrl => RemoteServiceTests.BaseUrl;
        public short ThermalPrintSpeed => 0;
        public string ApiKey => null;
        public string PlaceApiKey => null;
        public string BarcodeLookupApiKey => null;
        public string AppName => "OMS";
        public string DataFolderName => null;
        public string BaseWebPortalUrl => null;
        public string GetFileUrl(long? itemImageId) => null;
        public string GetImageUrl(long itemImageId, ImageSize imageSize) => null;
        public double UserTaskPoolInterval => 0;
        public double CheckOpenTransferOrdersInterval => 0;
        public double CheckVersionInterval => 0;
        public int PosPrinterCharacterSet => 0;
        public bool AutoLogin => false;
        public ApplicationMode AppMode => mode;
        public OMS.Domain.Enums.ClientTier ClientTier => default;
        public bool EvmeTo => false;
    }
}
