/*
 * Gathers the gateway's shared static helpers. It builds endpoint URLs by joining a host's base
 * address with a path, turns exceptions into response dictionaries, and converts AVS codes and
 * batch numbers between two forms. RequestFailedToConnectRecovery handles a transaction whose
 * outcome is unknown: it polls the transaction report for the same invoice and rebuilds a response
 * from the newest non-voided row. The line-item helpers share one key scheme in the request's
 * AdditionalParameters. LineItems_Remove clears keys of the form x plus a digit before new items
 * are written, and for commands starting with ebtw, entries with equal UPC and unit price are
 * merged by summing their quantities.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Newtonsoft.Json;
using xCore.xGateway.Report;
using xCore.xGateway.Transaction;

namespace xCore.xGateway
{
    [StandardModule]
    public sealed class modGateway
    {
        /// <summary>
        /// Exception for a declined outcome rather than a fault. ExceptionResponse tests for this
        /// exact type to report xResult D instead of E, and the constructor flags it for info-level
        /// logging and as exposable.
        /// </summary>
        public sealed class DeclinedException : Exception, IExceptionMetadata
        {
            /// <summary>
            /// Cached once so type checks such as the one in ExceptionResponse compare against a
            /// stored Type instead of evaluating typeof each time.
            /// </summary>
            private static Type _CachedType = typeof(DeclinedException);
            public static Type CachedType => _CachedType;

            /// <summary>
            /// Nothing shown assigns this field, so AdditionalTextToLog stays null for every
            /// instance.
            /// </summary>
            private string _AdditionalTextToLog;

            private bool _IsInfoLogLevel;

            private bool _IsExposable;

            public string AdditionalTextToLog => _AdditionalTextToLog;

            public bool IsInfoLogLevel => _IsInfoLogLevel;

            public bool IsExposable => _IsExposable;

            public DeclinedException(string message)
                : base(message)
            {
                _IsInfoLogLevel = true;
                _IsExposable = true;
            }
        }

        /// <summary>
        /// Wraps another exception so callers can tell a retry may succeed; the original is kept as
        /// the inner exception.
        /// </summary>
        public sealed class TransientException : Exception
        {
            private static Type _CachedType = typeof(TransientException);
            public static Type CachedType => _CachedType;

            /// <summary>
            /// The message is prefixed, so an inner message of "Timeout" becomes "Try again.
            /// (Timeout)".
            /// </summary>
            public TransientException(Exception exception)
                : base(string.Format("Try again. ({0})", exception.Message), exception)
            {
            }
        }

        /// <summary>
        /// Base addresses for each eHost value; Url appends a path to the one chosen, so each must
        /// end with a slash.
        /// </summary>
        private const string xGatewayURL_X1 = "https://x1.belvilix.example/";

        private const string xGatewayURL_X2 = "https://x2.belvilix.example/";

        private const string xGatewayURL_B1 = "https://b1.belvilix.example/";

        private const string xGatewayURL_US_WEST_2 = "https://us-west-2.gateway.belvilix.example/";

        private const string xGatewayURL_US_EAST_2 = "https://us-east-2.gateway.belvilix.example/";

        private const string xGatewayURL_STANDBY_US_WEST_2 = "https://standby-us-west-2.gateway.belvilix.example/";

        private const string xGatewayURL_STANDBY_US_EAST_2 = "https://standby-us-east-2.gateway.belvilix.example/";

        private const string xGatewayURL_STG_US_WEST_2 = "https://stg-us-west-2.gateway.belvilix.example/";

        private const string xGatewayURL_STG_US_EAST_2 = "https://stg-us-east-2.gateway.belvilix.example/";

        private const string xGatewayURL_X1_GB = "https://x1.secondary-route.example/";

        private const string xGatewayURL_B1_GB = "https://b1.secondary-route.example/";

        private const string xGatewayURL_X1_CB = "https://x1.belvilixbackup.example/";

        private const string xGatewayURL_B1_CB = "https://b1.belvilixbackup.example/";

        private const string xGatewayURL_W8 = "https://w8.belvilix.example/";

        private const string xGatewayURL_LB1 = "https://lb1.belvilix.example/";

        private const string xGatewayURL_STG1 = "https://stg1.belvilix.example/";

        private const string xGatewayURL_E2 = "https://e2.belvilix.example/";

        private const string xGatewayURL_W2 = "https://w2.belvilix.example/";

        private const string xGatewayURL_W2S = "https://w2s.belvilix.example/";

        private const string xGatewayURL_API = "https://api.belvilix.example/";

        private const string xGatewayURL_DEV_API = "https://devapi.belvilix.example/";

        private const string xGatewayURL_TST_API = "https://tstapi.belvilix.example/";

        private const string xGatewayURL_CDN = "https://cdn.belvilix.example/";

        private const string xGatewayURL_DEV_CDN = "https://devcdn.belvilix.example/";

        private const string xGatewayURL_TST_CDN = "https://tstcdn.belvilix.example/";

        private const string xGatewayURL_OB_CDN = "http://ob-cdn.belvilix.example/";

        private const string xGatewayURL_OB1_59433 = "https://ob1.belvilix.example:59443/";

        private const string xGatewayURL_OB2_59433 = "https://ob2.belvilix.example:59443/";

        private const string xGatewayURL_STG1_59433 = "https://stg1.belvilix.example:59433/";

        private const string xGatewayURL_X1_60443 = "https://x1.belvilix.example:60443/";

        private const string xGatewayURL_STG1_60443 = "https://stg1.belvilix.example:60443/";

        private const string xGatewayURL_QA_US_WEST_2 = "https://us-west-2.devgateway.belvilix.example/";

        private const string xGatewayURL_QA_US_EAST_2 = "https://us-east-2.devgateway.belvilix.example/";

        /// <summary>
        /// Values for the xStatus field; ExceptionResponse writes the Declined and Error texts as
        /// literals that must stay equal to these.
        /// </summary>
        public const string xStatus_Approved = "Approved";

        public const string xStatus_Declined = "Declined";

        public const string xStatus_Error = "Error";

        public const string xStatus_Success = "Success";

        public const string xStatus_InProgress = "InProgress";

        public const string EncryptedNeo2 = "|EncryptedNEO2";

        public const string EncryptedPaxSuffix = "|EncryptedPax";

        /// <summary>
        /// Builds an xResult/xStatus/xError dictionary from any exception; failures inside are
        /// logged and rethrown through the logger rather than swallowed.
        /// </summary>
        public static solvodexDictionary ExceptionResponse(Exception ex)
        {
            solvodexDictionary result;

            try
            {
                modLogger.Logger.Log("Enter", System.Reflection.MethodInfo.GetCurrentMethod().Name);

                solvodexDictionary response = new solvodexDictionary();
                // Exact type match: only a DeclinedException yields D/Declined, and every other
                // exception becomes E/Error.
                if (ex.GetType() == DeclinedException.CachedType)
                {
                    response.Add("xResult", "D");
                    response.Add("xStatus", "Declined");
                }
                else
                {
                    response.Add("xResult", "E");
                    response.Add("xStatus", "Error");
                }

                // The message is passed through unchanged, so a TransientException's "Try again."
                // prefix reaches the caller.
                response.Add("xError", ex.Message);

                // xFailedToConnect is set only when the failure looks like the request never
                // reached the host, which RequestFailedToConnectRecovery-style handling depends
                // on.
                WebException? firstInnerException = ex.FirstInnerException<WebException>();

                // Two checks cover both HTTP stacks: a WebException with a connect or DNS status,
                // or else an HttpRequestException whose message holds either listed phrase.
                if (firstInnerException is object && firstInnerException!.Status.In(WebExceptionStatus.ConnectFailure, WebExceptionStatus.NameResolutionFailure))
                    response.Add("xFailedToConnect", "True");
                else if (ex.FirstInnerException<HttpRequestException>() is object && ex.FirstInnerException<HttpRequestException>().Message.ContainsAny("no such host", "a connection attempt failed"))
                    response.Add("xFailedToConnect", "True");

            // The key is added only when true, so callers must treat an absent xFailedToConnect as
            // not set.
            result = response;
        }
        catch (Exception exception)
        {
            ProjectData.SetProjectError(exception);
            Exception ex2 = exception;
            // The logger's return value is thrown, so the caller receives whatever exception
            // LogException_LogOnly produces.
            throw modLogger.Logger.LogException_LogOnly(ex2, System.Reflection.MethodInfo.GetCurrentMethod().Name);
        }
        finally
        {
            modLogger.Logger.Log("Exit", System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        return result;
    }

    public static string UrlPax(eHost webServer, string urlType)
    {
        // Path is formatted before Url adds the host base, so urlType "Sale" gives
        // ws/transact.asmx/Sale after that base.
        return Url(webServer, solvodexCore.F("ws/transact.asmx/{0}", new object[1] { urlType }));
    }

    public static string UrlSps(eHost webServer, string urlType)
    {
        return Url(webServer, solvodexCore.F("sps.apl/{0}", new object[1] { urlType }));
    }

    public static string UrlConverge(eHost webServer, string urlType)
    {
        return Url(webServer, solvodexCore.F("virtualmerchant/{0}", new object[1] { urlType }));
    }

    public static string UrlGate(eHost webServer)
    {
        return Url(webServer, "gate");
    }

    public static string UrlRl(eHost webServer)
    {
        return Url(webServer, "rl");
    }

    public static string URL_Authorize(eHost webServer)
    {
        return Url(webServer, "authorize");
    }

    public static string UrlGateway(eHost webServer)
    {
        return Url(webServer, "gateway");
    }

    public static string UrlGatewayJson(eHost webServer)
    {
        return Url(webServer, "gatewayjson");
    }

    public static string GenerateAdjustHash(string Refnum, string SettlementStatus, string Key)
    {
        // Concatenation order and the fixed suffix must match on both sides for the hash to
        // verify; changing either yields a different MD5.
        return solvodexCore.MD5(Refnum + SettlementStatus + Key + "<ADJUST_HASH_SALT>");
    }

    public static string GenerateGiftLinkHash(string locationId, string giftAction, string key)
    {
        // Same pattern as GenerateAdjustHash with its own suffix, so the two hashes never match
        // for equal inputs.
        return solvodexCore.MD5(locationId + giftAction + key + "<GIFT_LINK_HASH_SALT>");
    }

    public static string UrlGatewayXML(eHost webServer)
    {
        return Url(webServer, "gatewayxml");
    }

    public static string UrlGatewayTls1()
    {
        string result;
        // Every DataEnvironment value falls to default, so this always returns the same fixed
        // endpoint.
        switch (solvodexCore.DataEnvironment)
        {
            default:
                result = "https://ob1.belvilix.example:59443/gateway";
                break;
        }

        return result;
    }

    public static string UrlSettle(eHost webServer)
    {
        return Url(webServer, "settle");
    }

    public static string UrlGatewayAdmin(eHost webServer)
    {
        return Url(webServer, "gatewaya");
    }

    public static string UrlAdminTest(eHost webServer)
    {
        return Url(webServer, "admintest");
    }

    public static string UrlEngineAdmin(eHost webServer)
    {
        return Url(webServer, "enginea");
    }

    public static string UrlReport(eHost webServer)
    {
        return Url(webServer, "report");
    }

    public static string UrlStatus(eHost webServer)
    {
        return Url(webServer, "status");
    }

    public static string UrlData(eHost webServer)
    {
        return Url(webServer, "data");
    }

    public static string UrlVersion(eHost webServer)
    {
        return Url(webServer, "version");
    }

    public static string UrlVerify(eHost webServer)
    {
        return Url(webServer, "verify");
    }

    public static string UrlUid(eHost webServer)
    {
        return Url(webServer, "Prod/");
    }

    public static string UrlEmailResponsesSummary(eHost webServer, string interval)
    {
        string result;
        // Compares case-insensitively: "daily" and "DAILY" both take the daily path, "hourlynew"
        // switches to the log-data endpoint with interval 60, and any other text, including empty,
        // gets the hourly summary.
        if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(interval, "daily", true) == 0)
            result = Url(webServer, "email/responsesummary/daily");
        else if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(interval, "hourlynew", true) == 0)
            result = UrlGatewayLogData(webServer, "enginesummary", "60");
        else
            result = Url(webServer, "email/responsesummary/hourly");

        return result;
    }

    public static string UrlGatewayLogData(eHost webServer, string logType, string interval)
    {
        // For logType enginesummary and interval 60 the path is logdata/enginesummary/60.
        return Url(webServer, string.Format("logdata/{0}/{1}", logType, interval));
    }

    public static string Url(eHost webServer, string path)
    {
        string result;
        // Every case prefixes a base address except None; a host with no case here throws
        // NotImplementedException, so adding an eHost value requires adding a case.
        switch (webServer)
        {
            // X1 and X2 share a case and both resolve to the X2 base.
            case eHost.X1:
            case eHost.X2:
                {
                    result = xGatewayURL_X2 + path;
                    break;
                }

            case eHost.US_WEST_2:
                {
                    result = xGatewayURL_US_WEST_2 + path;
                    break;
                }

            case eHost.US_EAST_2:
                {
                    result = xGatewayURL_US_EAST_2 + path;
                    break;
                }

            case eHost.STANDBY_US_WEST_2:
                {
                    result = xGatewayURL_STANDBY_US_WEST_2 + path;
                    break;
                }

            case eHost.STANDBY_US_EAST_2:
                {
                    result = xGatewayURL_STANDBY_US_EAST_2 + path;
                    break;
                }

            case eHost.STG_US_WEST_2:
                {
                    result = xGatewayURL_STG_US_WEST_2 + path;
                    break;
                }

            case eHost.STG_US_EAST_2:
                {
                    result = xGatewayURL_STG_US_EAST_2 + path;
                    break;
                }

            case eHost.B1:
                {
                    result = xGatewayURL_B1 + path;
                    break;
                }

            // W5 and W8 share the W8 base.
            case eHost.W5:
            case eHost.W8:
                {
                    result = xGatewayURL_W8 + path;
                    break;
                }

            case eHost.STG1:
                {
                    result = xGatewayURL_STG1 + path;
                    break;
                }

            // STG_A uses the STG1 host on its alternate port, not the plain STG1 base.
            case eHost.STG_A:
                {
                    result = xGatewayURL_STG1_60443 + path;
                    break;
                }

            case eHost.E2:
                {
                    result = xGatewayURL_E2 + path;
                    break;
                }

            case eHost.W2:
                {
                    result = xGatewayURL_W2 + path;
                    break;
                }

            case eHost.W2S:
                {
                    result = xGatewayURL_W2S + path;
                    break;
                }

            case eHost.API:
                {
                    result = xGatewayURL_API + path;
                    break;
                }

            case eHost.DEV_API:
                {
                    result = xGatewayURL_DEV_API + path;
                    break;
                }

            case eHost.TST_API:
                {
                    result = xGatewayURL_TST_API + path;
                    break;
                }

            case eHost.CDN:
                {
                    result = xGatewayURL_CDN + path;
                    break;
                }

            case eHost.DEV_CDN:
                {
                    result = xGatewayURL_DEV_CDN + path;
                    break;
                }

            case eHost.TST_CDN:
                {
                    result = xGatewayURL_TST_CDN + path;
                    break;
                }

            case eHost.LB1:
                {
                    result = xGatewayURL_LB1 + path;
                    break;
                }

            // With None the path is returned alone, giving a relative URL.
            case eHost.None:
                {
                    result = path;
                    break;
                }

            // X1_STANDBY maps to the X1 host on its alternate port.
            case eHost.X1_STANDBY:
                {
                    result = xGatewayURL_X1_60443 + path;
                    break;
                }

            case eHost.X1_GB:
                {
                    result = xGatewayURL_X1_GB + path;
                    break;
                }

            case eHost.B1_GB:
                {
                    result = xGatewayURL_B1_GB + path;
                    break;
                }

            case eHost.X1_CB:
                {
                    result = xGatewayURL_X1_CB + path;
                    break;
                }

            case eHost.B1_CB:
                {
                    result = xGatewayURL_B1_CB + path;
                    break;
                }

            case eHost.QA_US_WEST_2:
                {
                    result = xGatewayURL_QA_US_WEST_2 + path;
                    break;
                }

            case eHost.QA_US_EAST_2:
                {
                    result = xGatewayURL_QA_US_EAST_2 + path;
                    break;
                }

            default:
                {
                    throw new System.NotImplementedException("Host type not supported");
                }
        }

        return result;
    }

    public static bool TryHost_eHost(string host, ref eHost result)
    {
        string value = host;
        bool ignoreCase = true;
        // Enum.TryParse also accepts numeric strings such as "3", even when no member has that
        // value; on failure result is set to the enum default.
        return Enum.TryParse(value, ignoreCase, out result);
    }

    public static eHost Host_eHost(string host)
    {
        eHost result = default;
        // Unparseable or empty text falls back to X1, so this never throws for bad input.
        if (!Enum.TryParse(host, ignoreCase: true, out result))
        {
            result = eHost.X1;
        }

        return result;
    }

    public static bool IsUNIXTimestamp(string value)
    {
        bool result;
        if (value.IsNullOrEmpty())
        {
            result = false;
        }
        else
        {
            // Current whole seconds since 1970 in UTC, as text, form the reference the input is
            // checked against.
            string text = solvodexCore.Nz(solvodexCore.NzInt(DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds, 0), "");
            // A shape check, not a parse: the value must have the same digit count as the current
            // seconds value and share its first four characters, so a seconds value from the same
            // era passes and a millisecond count fails on length.
            result = value.Length == text.Length && Microsoft.VisualBasic.CompilerServices.Operators.CompareString(value.xLeft(4), text.xLeft(4), true) == 0;
        }

        return result;
    }

    public static bool IsTick(string value)
    {
        bool result;
        if (value.IsNullOrEmpty())
        {
            result = false;
        }
        else
        {
            // Reference is the tick count of NowLambda's current time as text.
            string text = solvodexCore.NowLambda().Ticks.ToString();
            // Same heuristic as IsUNIXTimestamp but with five leading characters, since tick
            // counts are much longer and change more slowly in their high digits.
            result = value.Length == text.Length && Microsoft.VisualBasic.CompilerServices.Operators.CompareString(value.xLeft(5), text.xLeft(5), true) == 0;
        }

        return result;
    }

    /// <summary>
    /// Used after a failed connection to find out whether the gateway recorded the transaction
    /// anyway. It returns a rebuilt response on success, and throws if the request is unsuitable or
    /// seven attempts find nothing final.
    /// </summary>
    public static Transaction.Response RequestFailedToConnectRecovery(Transaction.Request request, DateTime transactionDate, eHost host, Action<string> updateStatus = null)
    {
        Transaction.Response result;

        try
        {
            modLogger.Logger.Log("Enter", System.Reflection.MethodInfo.GetCurrentMethod().Name);

            // The invoice is the only key tying the report rows to this request, so recovery
            // cannot proceed without it.
            if (request.xInvoice.IsNullOrEmpty())
                throw new MissingRequiredValueException("Requires Invoice");

            // Balance and OOS validation commands are rejected; every other command type goes to
            // the report lookup.
            switch (request.xCommandType)
            {
                case EnumCommandType.CC_Balance:
                    throw new InvalidValueException($"Command excluded: {request.xCommand}");

                case EnumCommandType.OOS_Validate:
                    throw new InvalidValueException($"Command excluded: {request.xCommand}");

                default:
                    {
                        // The report is asked only for transactions with the same invoice and
                        // amount, and xFields lists the columns later read back into the response.
                        var reportRequest = new xCore.xGateway.Report.Request(new RequestSettings(request.xKey, "4.5.4", request.xSoftwareName, request.xSoftwareVersion))
                        {
                            xCommandType = EnumCommandType.Report_Transactions,
                            xInvoice = request.xInvoice,
                            xAmount = solvodexCore.Nz(request.xAmount, ""),
                            xFields = "xInvoice,xCardType,xEntryMethod,xExp,xErrorCode,xRefNum,xCommand,xName,xMaskedCardNumber,xToken,xAmount,xEnteredDate,xResponseResult,xResponseAuthCode,xResponseError,xResponseAVSCode,xResponseCVVCode,xResponseBatch,xResponseEMVData"
                        };

                        // Search window runs from 3 minutes before the transaction time to 3 hours
                        // 17 minutes after it.
                        reportRequest.xBeginDate_Set(transactionDate.AddMinutes(-03));
                        reportRequest.xEndDate_Set(transactionDate.AddMinutes(17).AddHours(3));

                        Report.Response? reportResponse = null;

                        // Attempt counter, 1 to 7; it scales the waits so later attempts give the
                        // gateway more time to record the transaction.
                        int y = 1;
                        do
                        {
                            try
                            {
                                updateStatus?.Invoke(solvodexCore.F("Validating Transaction ({0})", y) + "\r\n\r\n\r\n\r\n");
                                // Each attempt waits three times 2000×y ms before querying: 6
                                // seconds on attempt 1 and 42 seconds on attempt 7, 168 seconds of
                                // waiting over all seven.
                                Thread.Sleep(2000 * y);

                                updateStatus?.Invoke(solvodexCore.F("Validating Transaction ({0}).", y) + "\r\n\r\n\r\n\r\n");
                                Thread.Sleep(2000 * y);

                                updateStatus?.Invoke(solvodexCore.F("Validating Transaction ({0})..", y) + "\r\n\r\n\r\n\r\n");
                                Thread.Sleep(2000 * y);

                                updateStatus?.Invoke(solvodexCore.F("Validating Transaction ({0})...", y) + "\r\n\r\n\r\n\r\n");

                                // Report call for this host with 20000 passed as its timeout; the
                                // checks that follow gate the result.
                                reportResponse = reportRequest.Process(host, 20000);
                                // Every check below throws, and the catch logs it, so a failing
                                // check moves on to the next attempt.
                                if (!reportResponse.Approved())
                                    throw new Exception_Info(reportResponse.FormattedResponse());

                                if (reportResponse.xReportData.IsNullOrEmpty())
                                    throw new Exception_Info("ReportData: ''");

                                // Report data arrives as JSON and is turned into a DataView so it
                                // can be filtered and sorted.
                                var dataView = reportResponse.xReportData.JsonToDataView();

                                if (dataView.Count == 0)
                                    throw new Exception_Info("Rows: 0");

                                // Voided transactions are excluded so a reversed attempt is never
                                // taken as the outcome.
                                dataView.RowFilter = "xVoid = 0";

                                if (dataView.Count == 0)
                                    throw new Exception_Info("Rows (V): 0");

                                // When several rows remain, the newest entered one is placed first
                                // and used.
                                if (dataView.Count > 1)
                                    dataView.Sort = "xEnteredDate DESC";

                                // The chosen row is copied into a response and the report's
                                // xResponse* columns are moved into the standard response fields.
                                var response = new Transaction.Response(new solvodexDictionary(dataView[0]));
                                response.xStatus = response.TryGetValue("xResponseResult");
                                // xResult is the first letter of the status text, so Approved
                                // gives A and Declined gives D.
                                response.xResult = response.xStatus.xLeft(1);
                                response.xError = response.TryGetValue("xResponseError");
                                response.xAuthCode = response.TryGetValue("xResponseAuthCode");
                                response.xAuthAmount = response.TryGetValue("xAmount");
                                response.xAvsResultCode = response.TryGetValue("xResponseAVSCode");
                                response.xCvvResultCode = response.TryGetValue("xResponseCVVCode");
                                response.xEMVResponseData = response.TryGetValue("xResponseEMVData");
                                response.xBatch = response.TryGetValue("xResponseBatch");

                                // Case-insensitive text comparison: the recorded amount must equal
                                // the request amount exactly as text, so "10.0" and "10.00" count
                                // as a mismatch.
                                if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(response.xAuthAmount, solvodexCore.Nz(request.xAmount, ""), true) != 0)
                                    throw new Exception_Info("Amount Mismatch (R)");

                                // Guards against taking a different command that was run under the
                                // same invoice and amount.
                                if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(response.xCommand, request.xCommand, true) != 0)
                                    throw new Exception_Info("Command Mismatch (R)");

                                string resultCode = response.xResult;
                                // Only A, S, D or E are accepted as final; any other letter leaves
                                // the loop to try again after a longer wait.
                                if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(resultCode, "A", true) == 0
                                    || Microsoft.VisualBasic.CompilerServices.Operators.CompareString(resultCode, "S", true) == 0
                                    || Microsoft.VisualBasic.CompilerServices.Operators.CompareString(resultCode, "D", true) == 0
                                    || Microsoft.VisualBasic.CompilerServices.Operators.CompareString(resultCode, "E", true) == 0)
                                {
                                    modLogger.Logger.Log("Recovery Successful", System.Reflection.MethodInfo.GetCurrentMethod().Name);
                                    result = response;
                                    return result;
                                }
                            }
                            catch (Exception exception)
                            {
                                // Per-attempt failures are logged and cleared so the loop
                                // continues instead of ending recovery.
                                ProjectData.SetProjectError(exception);
                                Exception ex2 = exception;
                                modLogger.Logger.LogException_LogOnly(ex2, System.Reflection.MethodInfo.GetCurrentMethod().Name);
                                ProjectData.ClearProjectError();
                            }

                            // Reached when the result letter was not final or a check failed.
                            y = checked(y + 1);
                        }
                        while (y <= 7);

                        // Reached only after all seven attempts fail; the outer catch logs it and
                        // rethrows to the caller.
                        throw new Exception_Info("Recovery Attempts Failed");
                    }
            }
        }
        catch (Exception exception2)
        {
            ProjectData.SetProjectError(exception2);
            Exception ex3 = exception2;
            modLogger.Logger.LogException_LogOnly(ex3, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            // Rethrows the original exception after logging, unlike methods that throw the
            // logger's result.
            throw;
        }
        finally
        {
            modLogger.Logger.Log("Exit", System.Reflection.MethodInfo.GetCurrentMethod().Name);
        }
    }

    /// <summary>
    /// Writes one block of parameters per DataView row, numbered from 1, replacing any earlier
    /// line-item keys.
    /// </summary>
    internal static void AddLineItems(Transaction.Request request, DataView dv)
    {
        try
        {
            modLogger.Logger.Log("Enter", System.Reflection.MethodInfo.GetCurrentMethod().Name);

            // Existing numbered line-item keys are cleared first so leftover lines from an earlier
            // call cannot mix with the new ones.
            LineItems_Remove(request);

            int lineCount = 0;

            // With an empty view this is -1, the first check fails and the loop ends without
            // adding anything.
            int lastRowIndex = checked(dv.Count - 1);
            int x = 0;
            while (true)
            {
                if (x <= lastRowIndex)
                {
                    // For ebtw commands a row is first offered for merging; only rows that merge
                    // nothing get their own line number, so lineCount can end below the row count.
                    if ((!request.xCommand.StartsWith("ebtw", StringComparison.OrdinalIgnoreCase) || !CombineLineItemsByUpc(request, dv[x])))
                    {
                        lineCount = checked(lineCount + 1);

                        DataRowView dataRow = dv[x];

                        foreach (DataColumn col in dv.Table.Columns)
                        {
                            // The line number is placed after the first character of the column
                            // name, producing keys like x2qty and x2upc that CombineLineItemsByUpc
                            // and LineItems_Remove look for; a duplicate key here would make Add
                            // fail.
                            request.AdditionalParameters.Add(col.ColumnName.xLeft(1) + lineCount + col.ColumnName.xMid(2), solvodexCore.Nz(dataRow[col.ColumnName], ""));
                        }
                    }

                    // Stops after the last row so x never passes the end of the view.
                    if (x == lastRowIndex)
                        break;

                    x = checked(x + 1);
                    continue;
                }

                break;
            }
        }
        catch (Exception exception)
        {
            ProjectData.SetProjectError(exception);
            Exception ex2 = exception;
            throw modLogger.Logger.LogException_LogOnly(ex2, System.Reflection.MethodInfo.GetCurrentMethod().Name);
        }
        finally
        {
            modLogger.Logger.Log("Exit", System.Reflection.MethodInfo.GetCurrentMethod().Name);
        }
    }

    /// <summary>
    /// Object-based version of the DataView overload: for ebtw commands items are grouped before
    /// numbering, otherwise they are numbered as given.
    /// </summary>
    internal static void AddLineItems(Transaction.Request request, IEnumerable<LineItem> items)
    {
        try
        {
            modLogger.Logger.Log("Enter", System.Reflection.MethodInfo.GetCurrentMethod().Name);

            var finalItems = new List<LineItem>();

            LineItems_Remove(request);
            if (request.xCommand.StartsWith("ebtw", StringComparison.OrdinalIgnoreCase))
            {
                // Groups by UPC and unit price together and sums quantities: two items with the
                // same UPC and price, quantities 2 and 3, become one item of quantity 5, while the
                // same UPC at another price stays separate.
                var grouped = items.GroupBy(x => new { x.UPC, x.UnitPrice }).Select(g => new { item = g.Key, Qty = g.Sum(x => x.Quantity) });
                foreach (var res in grouped)
                {
                    finalItems.Add(new LineItem()
                    {
                        UPC = res.item.UPC,
                        Quantity = res.Qty,
                        UnitPrice = res.item.UnitPrice
                    });
                }
            }
            else
            {
                finalItems.AddRange(items);
            }

            // Each item gets a 1-based line number from its position, and AddOrUpdateRange is used
            // so existing keys are overwritten rather than causing a failure.
            request.AdditionalParameters.AddOrUpdateRange(finalItems.SelectMany((i, index) => i.ToDictionary(checked(index + 1))));
        }
        catch (Exception exception)
        {
            ProjectData.SetProjectError(exception);
            Exception ex2 = exception;
            modLogger.Logger.LogException_LogOnly(ex2, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            throw;
        }
        finally
        {
            modLogger.Logger.Log("Exit", System.Reflection.MethodInfo.GetCurrentMethod().Name);
        }
    }

    /// <summary>
    /// Returns true when the row's quantity was added onto an existing line with the same UPC and
    /// unit price, telling the caller not to create a new line.
    /// </summary>
    private static bool CombineLineItemsByUpc(Transaction.Request request, DataRowView dataRow)
    {
        bool result;
        try
        {
            modLogger.Logger.Log("Enter", System.Reflection.MethodInfo.GetCurrentMethod().Name);

            // Candidates are existing keys ending in upc whose value equals the row's xupc; the
            // value check is exact, not case-insensitive.
            var existingItem = from x in request.AdditionalParameters
                               where x.Key.EndsWith("upc", StringComparison.OrdinalIgnoreCase) && x.Value.Equals(solvodexCore.Nz(dataRow["xupc"], ""))
                               select x;
            if (existingItem != null && existingItem.Count() > 0)
            {
                // Among UPC matches, the first whose line number also has a case-insensitively
                // equal unit price is chosen.
                var sequenceMatch = existingItem.FirstOrDefault((x) =>
                {
                    var sequenceNumber = ExtracttSequenceNumber(x.Key);
                    return sequenceNumber.IsNotNullOrEmpty() && Microsoft.VisualBasic.CompilerServices.Operators.CompareString(request.AdditionalParameters[$"x{sequenceNumber}unitprice"], solvodexCore.Nz(dataRow["xunitprice"], ""), true) == 0;
                });

                // A default KeyValuePair has a null key, so this test detects that no candidate
                // matched.
                if (sequenceMatch.Key.IsNotNullOrEmpty())
                {
                    var sequenceNumber = ExtracttSequenceNumber(sequenceMatch.Key);
                    // The quantity key must already exist for the merge; if it does not, the
                    // method falls through and returns false.
                    var existingValueQty = request.AdditionalParameters.FirstOrDefault((x) => x.Key.Equals($"x{sequenceNumber}qty"));
                    if (existingValueQty.Key.IsNotNullOrEmpty())
                    {
                        // Quantities are summed as decimals with blanks counted as 0, so 2 plus
                        // 1.5 stores "3.5".
                        request.AdditionalParameters[$"x{sequenceNumber}qty"] = solvodexCore.Nz(solvodexCore.NzDec(existingValueQty.Value, 0) + solvodexCore.NzDec(dataRow["xqty"], 0), "");
                        result = true;
                        return result;
                    }
                }
            }

            result = false;
        }
        catch (Exception exception)
        {
            // Any failure during lookup is logged and treated as no merge, so the row is then
            // added as its own line.
            ProjectData.SetProjectError(exception);
            Exception ex2 = exception;
            modLogger.Logger.LogException(ex2, "CombineLineItemsByUpc");
            result = false;
            ProjectData.ClearProjectError();
        }
        finally
        {
            modLogger.Logger.Log("Exit", System.Reflection.MethodInfo.GetCurrentMethod().Name);
        }

        return result;
    }

    private static string? ExtracttSequenceNumber(string value)
    {
        string? result;
        try
        {
            modLogger.Logger.Log("Enter", System.Reflection.MethodInfo.GetCurrentMethod().Name);

            // Pulls the digits after an x, so x12unitprice yields 12. The pattern is not anchored,
            // so the first x followed by a digit anywhere in the key is used.
            Match? match = Regex.Match(value, @"x(?<num>\d+)(\w*)");
            // Regex.Match does not return null; when nothing matches, the group value is an empty
            // string, which callers reject through IsNotNullOrEmpty.
            result = ((match is not null) ? match!.Groups["num"]?.Value : null);
        }
        catch (Exception exception)
        {
            ProjectData.SetProjectError(exception);
            Exception ex2 = exception;
            modLogger.Logger.LogException(ex2, System.Reflection.MethodInfo.GetCurrentMethod().Name);
            result = null;
            ProjectData.ClearProjectError();
        }
        finally
        {
            modLogger.Logger.Log("Exit", System.Reflection.MethodInfo.GetCurrentMethod().Name);
        }

        return result;
    }

    internal static void LineItems_Remove(Transaction.Request request)
    {
        try
        {
            System.Reflection.MethodBase currentMethod = System.Reflection.MethodInfo.GetCurrentMethod();
            modLogger.Logger.Log("Enter", currentMethod.Name);

            // Empty parameters leave nothing to remove; the finally block still logs Exit.
            if (request.AdditionalParameters.Count == 0)
                return;

            // Keys are walked from last to first so removing one does not shift the positions
            // still to be visited.
            int x = checked(request.AdditionalParameters.Keys.Count - 1);
            for (int i = x; i >= 0; i = checked(i - 1))
            {
                // A key counts as a line-item key when it starts with x and its second character
                // is a digit, so x1upc is removed while xAmount is kept.
                if (request.AdditionalParameters.Keys.ElementAtOrDefault(i).StartsWith("x", StringComparison.OrdinalIgnoreCase)
                    && request.AdditionalParameters.Keys.ElementAtOrDefault(i).xMid(2, 1).IsNumeric_0to9())
                {
                    request.AdditionalParameters.RemoveIfExists(request.AdditionalParameters.Keys.ElementAtOrDefault(i));
                }
            }
        }
        catch (Exception exception)
        {
            ProjectData.SetProjectError(exception);
            Exception ex2 = exception;
            throw modLogger.Logger.LogException_LogOnly(ex2, System.Reflection.MethodInfo.GetCurrentMethod().Name);
        }
        finally
        {
            modLogger.Logger.Log("Exit", System.Reflection.MethodInfo.GetCurrentMethod().Name);
        }
    }

    /// <summary>
    /// Maps three-letter AVS codes, and a few single letters, to one-letter codes
    /// case-insensitively: YYA gives Y, U gives R. Unrecognised input, including empty, is returned
    /// unchanged.
    /// </summary>
    public static string AVS_3to1(string avsResultCode)
    {
        string result;
        string text = avsResultCode;
        if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "YYY", true) == 0 || Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "YYA", true) == 0 || Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "YYD", true) == 0)
        {
            result = "Y";
        }
        else if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "NYZ", true) == 0)
        {
            result = "Z";
        }
        else if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "YNA", true) == 0 || Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "YNY", true) == 0)
        {
            result = "A";
        }
        else if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "NNN", true) == 0 || Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "NN", true) == 0)
        {
            result = "N";
        }
        else if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "YYX", true) == 0)
        {
            result = "X";
        }
        else if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "NYW", true) == 0)
        {
            result = "W";
        }
        else if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "XXR", true) == 0 || Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "U", true) == 0 || Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "E", true) == 0)
        {
            result = "R";
        }
        else if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "XXS", true) == 0)
        {
            result = "S";
        }
        else if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "XXG", true) == 0 || Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "C", true) == 0 || Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "I", true) == 0)
        {
            result = "G";
        }
        else if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "YYG", true) == 0 || Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "M", true) == 0)
        {
            result = "B";
        }
        else if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "GGG", true) == 0)
        {
            result = "D";
        }
        else if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "YGG", true) == 0)
        {
            result = "P";
        }
        else
        {
            // Passing unknown codes through lets a value that is already one letter survive the
            // call.
            result = avsResultCode;
        }

        return result;
    }

    /// <summary>
    /// Reverse of AVS_3to1 for twelve letters, always choosing the first three-letter code of each
    /// group, so YYA goes to Y and comes back as YYY; other input is returned unchanged.
    /// </summary>
    public static string AVS_1to3(string avsResultCode)
    {
        string result;
        string text = avsResultCode;
        result = Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "Y", true) == 0
            ? "YYY"
            : Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "Z", true) == 0
                ? "NYZ"
                : Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "A", true) == 0
                    ? "YNA"
                    : Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "N", true) == 0
                        ? "NNN"
                        : Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "X", true) == 0
                            ? "YYX"
                            : Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "W", true) == 0
                                ? "NYW"
                                : Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "R", true) == 0
                                    ? "XXR"
                                    : Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "S", true) == 0
                                        ? "XXS"
                                        : Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "G", true) == 0
                                            ? "XXG"
                                            : Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "B", true) == 0
                                                ? "YYG"
                                                : Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "D", true) == 0
                                                    ? "GGG"
                                                    : Microsoft.VisualBasic.CompilerServices.Operators.CompareString(text, "P", true) == 0 ? "YGG" : avsResultCode;
        return result;
    }

    /// <summary>
    /// Combines a platform number and a batch number into one value, as platform×100000 plus the
    /// batch: platform 3 and batch "42" give "300042".
    /// </summary>
    public static string CalculatedBatchNumber(int platform, string batchNumber)
    {
        string result;
        // Platform -1 means no combining; the batch is returned as given.
        if (platform == -1)
        {
            result = batchNumber;
        }
        else if (Microsoft.VisualBasic.CompilerServices.Operators.CompareString(batchNumber, "0", true) == 0 | Microsoft.VisualBasic.CompilerServices.Operators.CompareString(batchNumber, "", true) == 0)
        {
            // "0" and empty batches are kept as is, so they never gain a platform prefix.
            result = batchNumber;
        }
        else
        {
            // Batches of five or more characters are treated as already combined and returned
            // unchanged; a non-numeric short batch counts as 0, giving "300000" for platform 3.
            result = Strings.Len(batchNumber) >= 5 ? batchNumber : solvodexCore.Nz(checked(platform * 100000 + solvodexCore.NzInt(batchNumber, 0)), "");
        }

        return result;
    }

    public static string GetBatchNumberFromCalculated(string batchNumber)
    {
        string result;
        // Non-numeric input cannot carry a platform prefix and is returned unchanged.
        if (!int.TryParse(batchNumber, out int platform))
        {
            result = batchNumber;
        }
        else
        {
            // Drops the platform part with modulo 100000: "300042" gives "42", and a plain short
            // batch such as "42" also stays "42".
            result = solvodexCore.Nz(platform % 100000, "");
        }

        return result;
    }

    public static string GetPlatformFromCalculatedBatch(string batchNumber)
    {
        // Returns the first character as the platform for values of five or more characters, so
        // "300042" gives "3"; shorter values give "0".
        return Strings.Len(batchNumber) >= 5
            ? batchNumber.Substring(0, 1)
            : "0";
    }
}
}
