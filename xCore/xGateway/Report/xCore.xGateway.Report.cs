/*
 * Sends report requests to a gateway and wraps the replies. Request reads its own fields when it
 * is processed, so xKey, xVersion, xSoftwareName, xSoftwareVersion, the dates and xCommand must be
 * set before any Process call. ProcessAsync copies those fields into a dictionary, posts it,
 * retries on timeouts and, when xMaxTransactions is nonzero, pages through results by moving the
 * begin date past the last row received. It then merges the pages and trims them to the cap.
 * Response is filled from the reply dictionary and exposes the report data as a table, view, JSON,
 * XML or CSV. The APL quick reports run a synchronous Process, look up a download URL by type
 * among the returned rows, fetch it and reshape the text.
 */
namespace xCore.xGateway.Report
{
    using System;
    using System.Data;
    using System.Diagnostics;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Xml.Linq;
    using System.Xml.Serialization;
    using Microsoft.VisualBasic;
    using Newtonsoft.Json;
    
    /// <summary>
    /// Request Report
    /// </summary>
    public class Request : xGatewayBaseReport
    {
        /// <summary>
        /// Zero sends one request and returns the gateway's page as is; any other value turns on
        /// paging in ProcessAsync and caps the merged row count at this number.
        /// </summary>
        public int xMaxTransactions;

        public void xBeginDate_Set(DateTime beginDate)
        {
            // Passes false, so the stored begin date keeps the seconds of the given time.
            xBeginDate_Set(beginDate, false);
        }
        public void xBeginDate_Set(DateTime beginDate, bool secondsToZero = false)
        {
            string DateFormat = "yyyy-MM-dd HH:mm:ss";
            if (secondsToZero)
            {
                // Mid keeps the first Length - 2 characters, which drops the trailing "ss", and
                // "00" takes its place. A time of 14:05:37 is then stored as 14:05:00.
                DateFormat = Strings.Mid(DateFormat, 1, DateFormat.Length - 2) + "00";
            }
            // Invariant culture keeps the dash and colon separators fixed whatever the machine's
            // regional settings are.
            xBeginDate = beginDate.ToString(DateFormat, System.Globalization.CultureInfo.InvariantCulture);
        }
        public void xEndDate_Set(DateTime endDate)
        {
            xEndDate_Set(endDate, false);
        }
        public void xEndDate_Set(DateTime endDate, bool secondsTo59 = false)
        {
            string DateFormat = "yyyy-MM-dd HH:mm:ss";
            if (secondsTo59)
            {
                // Same trim as the begin date, but "59" is appended, so 14:05:37 is stored as
                // 14:05:59 and the whole final minute falls inside the range.
                DateFormat = Strings.Mid(DateFormat, 1, DateFormat.Length - 2) + "59";
            }
            xEndDate = endDate.ToString(DateFormat, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Creates a Request based on RequestSettings.
        /// </summary>
        /// <param name="settings">RequestSettings</param>
        public Request(RequestSettings settings) : this()
        {
            // The chained this() has already filled in the computer and user names, so only the
            // credential fields are copied from settings here.
            xKey = settings.xKey;
            xVersion = settings.xVersion;
            xSoftwareName = settings.xSoftwareName;
            xSoftwareVersion = settings.xSoftwareVersion;
        }

        /// <summary>
        /// Creates a Request.
        /// </summary>
        public Request()
        {
            // Every constructor path sets these two fields, because the settings constructor
            // chains to this one.
            xComputerName = solvodexCore.ComputerName();
            xUserName = solvodexCore.Username();
        }

        /// <summary>
        /// Sends a Report request to your gateway.
        /// </summary>
        /// <param name="host">Destination Host</param>
        /// <param name="timeout">Request Timeout (in milliseconds)</param>
        public Response Process(string host = "", int timeout = 45000)
        {
            try
            {
                modLogger.Logger.Log("Enter", "Process");
                // Converting the host string happens inside the try, so a bad host comes back as
                // an error Response, like every other failure, instead of being thrown.
                return Process(modGateway.Host_eHost(host), timeout);
            }
            catch (Exception ex)
            {
                Exception logEx = ex;
                modLogger.Logger.LogException_LogOnly(logEx, "Process");
                return new Response(modGateway.ExceptionResponse(logEx));
            }
            finally
            {
                modLogger.Logger.Log("Exit", "Process");
            }
        }

        /// <summary>
        /// Sends a Report request to your gateway.
        /// </summary>
        /// <param name="host">Destination Host</param>
        /// <param name="timeout">Request Timeout (in milliseconds)</param>
        public Response Process(eHost host, int timeout = 45000)
        {
            try
            {
                modLogger.Logger.Log("Enter", "Process");
                // Blocks the caller until the async send finishes. There is no catch here, because
                // ProcessAsync already turns its own failures into an error Response.
                return ProcessAsync(host, timeout).Result;
            }
            finally
            {
                modLogger.Logger.Log("Exit", "Process");
            }
        }

        /// <summary>
        /// Sends a Report request to your gateway.
        /// </summary>
        /// <param name="host">Destination Host</param>
        /// <param name="timeout">Request Timeout (in milliseconds)</param>
        public async Task<Response> ProcessAsync(eHost host, int timeout = 45000)
        {
            try
            {
                modLogger.Logger.Log("Enter", "ProcessAsync");

                // Adjust Request Values
                {
                    // These checks throw into the outer catch below, so a missing value reaches
                    // the caller as an error Response, not as an exception.
                    if (solvodexExtensions.IsNullOrEmpty(xKey))
                    {
                        throw new MissingRequiredValueException("Required: xKey");
                    }
                    if (solvodexExtensions.IsNullOrEmpty(xVersion))
                    {
                        throw new MissingRequiredValueException("Required: xVersion");
                    }
                    if (solvodexExtensions.IsNullOrEmpty(xSoftwareName))
                    {
                        throw new MissingRequiredValueException("Required: xSoftwareName");
                    }
                    if (solvodexExtensions.IsNullOrEmpty(xSoftwareVersion))
                    {
                        throw new MissingRequiredValueException("Required: xSoftwareVersion");
                    }

                    // REQ is the dictionary that is actually posted. Later edits to REQ, such as
                    // the paging begin date or the version suffix, leave this object's fields
                    // unchanged.
                    solvodexDictionary REQ = new solvodexDictionary(this, solvodexDictionary.EnumListTypes.Properties);

                    // Runs once, before the retry loop, so a retried request does not get the
                    // build marker appended a second time.
                    REQ["xSoftwareVersion"] = solvodexCore.F("{0} (IS: {1})", REQ["xSoftwareVersion"], "2.88.2606.10129");

                    Response RESP;

                    // Attempts is checked before it is incremented. That allows four posts, the
                    // first and three retries. On the fifth pass Attempts is 4 and the loop
                    // throws.
                    int Attempts = 0;
                    while (true)
                    {
                        if (Attempts > 3)
                        {
                            // This throw is outside the inner try, so it is not retried. The outer
                            // catch turns it into an error Response.
                            throw new TimeoutException("Operation Timed Out (3A)");
                        }

                        if (Attempts > 0)
                        {
                            // Thread.Sleep blocks the current thread for the 500 ms pause between
                            // attempts, even though the method is async.
                            Thread.Sleep(500);

                            // A retry starts the report over, so the begin date goes back to the
                            // value set on this request before any paging moved it.
                            REQ["xBeginDate"] = xBeginDate;
                        }

                        Attempts += 1;

                        modLogger.Logger.Log("Start Report " + Attempts, "ProcessAsync");

                        try
                        {
                            // A TimeoutException from this post, or from any paging post below,
                            // lands in the catch that retries the whole report.
                            RESP = new Response(await xWeb.PostAsync(REQ, modGateway.UrlReport(host), timeout, true).ConfigureAwait(false));
                            modLogger.Logger.Log(RESP.FormattedResponse(), "ProcessAsync");
                            modLogger.Logger.Log("xMaxTransactions: " + xMaxTransactions, "ProcessAsync");
                            modLogger.Logger.Log("xRecordsReturned: " + RESP.xRecordsReturned, "ProcessAsync");
                            modLogger.Logger.Log("xReportingMaxTransactions: " + RESP.xReportingMaxTransactions, "ProcessAsync");

                            // Paging and trimming run only when the caller set a cap. Otherwise
                            // the single response is returned as the gateway sent it.
                            if (xMaxTransactions != 0)
                            {
                                // Each read of xReportData_DataTable parses a new table, so this
                                // local table is the one that gathers the merged pages while RESP
                                // is replaced on each page.
                                DataTable resultDataTable = RESP.xReportData_DataTable;

                                // Paging continues while the last page was full, meaning it
                                // returned rows and exactly the gateway's per-request maximum, and
                                // the merged total is still below the cap. Example: with a gateway
                                // max of 1000 and a cap of 2500, pages of 1000 and 1000 lead to a
                                // third request. If that page returns 600, it is not full and
                                // paging stops at 2600 rows.
                                while (RESP.xRecordsReturned > 0 && RESP.xRecordsReturned == RESP.xReportingMaxTransactions && resultDataTable.Rows.Count < xMaxTransactions)
                                {
                                    // The next page starts one second after the xEnteredDate of
                                    // the last row merged so far, formatted the same way as
                                    // xBeginDate_Set formats dates.
                                    REQ["xBeginDate"] = solvodexCore.NzDate(resultDataTable.Rows[resultDataTable.Rows.Count - 1]["xEnteredDate"]).AddSeconds(1).ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                                    RESP = new Response(await xWeb.PostAsync(REQ, modGateway.UrlReport(host), timeout, true).ConfigureAwait(false));
                                    modLogger.Logger.Log(RESP.FormattedResponse(), "ProcessAsync");
                                    // Only the accumulated table grows. RESP now holds just the
                                    // latest page until its fields are rewritten below.
                                    resultDataTable.Merge(RESP.xReportData_DataTable);
                                }


                                if (resultDataTable.Rows.Count > xMaxTransactions)
                                {
                                    // The loop walks backward, so removing a row never shifts an
                                    // index it has not yet visited. With 2600 rows and a cap of
                                    // 2500, indexes 2599 down to 2500 are removed.
                                    for (int intRemove = resultDataTable.Rows.Count - 1; intRemove >= 0; intRemove += -1)
                                    {
                                        if (intRemove > xMaxTransactions - 1)
                                        {
                                            resultDataTable.Rows.RemoveAt(intRemove);
                                        }
                                    }
                                }
                                // RESP keeps the status, error and reference of the last page it
                                // came from. Its count, data and max fields are overwritten here
                                // to describe the merged, trimmed table.
                                RESP.xRecordsReturned = resultDataTable.Rows.Count;
                                RESP.xReportData = solvodexExtensions.ToJSON(resultDataTable);
                                RESP.xReportingMaxTransactions = xMaxTransactions;
                            }

                        }
                        catch (TimeoutException ex)
                        {
                            // A timeout starts the report over on the next pass, and any pages
                            // merged so far are discarded.
                            modLogger.Logger.LogException_LogOnly(ex, "ProcessAsync");
                            continue;
                        }
                        catch (Exception ex)
                        {
                            modLogger.Logger.LogException_LogOnly(ex, "ProcessAsync");
                            // Errors other than timeouts are not retried. Rethrowing sends them to
                            // the outer catch, which builds the error Response.
                            throw;
                        }

                        // Reached only when the attempt finished without an exception, so this
                        // ends the retry loop.
                        break;
                    }

                    modLogger.Logger.Log("End Report", "ProcessAsync");
                    modLogger.Logger.Log(RESP.FormattedResponse(), "ProcessAsync");

                    return RESP;
                }
            }
            catch (Exception ex)
            {
                Exception logEx = ex;
                modLogger.Logger.LogException_LogOnly(logEx, "ProcessAsync");
                // Every failure in this method, including validation and the retry limit, becomes
                // a Response built by ExceptionResponse instead of an exception.
                Response Resp = new Response(modGateway.ExceptionResponse(logEx));
                modLogger.Logger.Log(Resp.FormattedResponse(), "ProcessAsync");
                return Resp;
            }
            finally
            {
                modLogger.Logger.Log("Exit", "ProcessAsync");
            }
        }

        /// <summary>
        /// Returns a string of the APL (Products) in XML format.
        /// </summary>
        public string QuickReportAPLProducts_XML()
        {
            try
            {
                modLogger.Logger.Log("Enter", "QuickReportAPLProducts_XML");

                string tempText = QuickReportAPL_JSON("products");
                // The doubled braces escape to a literal brace, giving the text {"Products": for
                // comparison.
                string tempLookFor = solvodexCore.F("{{\"{0}\":", "Products");
                if (!tempText.ToLower().StartsWith(tempLookFor.ToLower(), StringComparison.OrdinalIgnoreCase))
                {
                    // Downloaded text that does not already start with that key is wrapped as
                    // {"Products": ... }, which gives the JSON a single named root before it is
                    // converted to XML.
                    tempText = tempLookFor + tempText + "}";
                }

                return solvodexExtensions.JsonToXDocument(tempText, "Products").ToString();
            }
            catch (Exception ex)
            {
                Exception logEx = ex;
                // Whatever the logger returns is thrown, so these quick reports throw on failure,
                // unlike Process, which returns an error Response.
                throw modLogger.Logger.LogException_LogOnly(logEx, "QuickReportAPLProducts_XML");
            }
            finally
            {
                modLogger.Logger.Log("Exit", "QuickReportAPLProducts_XML");
            }
        }

        /// <summary>
        /// Returns a string of the APL (Products) in CSV format.
        /// </summary>
        public string QuickReportAPLProducts_CSV()
        {
            try
            {
                modLogger.Logger.Log("Enter", "QuickReportAPLProducts_CSV");
                // The downloaded JSON goes through a DataTable, so its columns become the CSV
                // columns.
                return solvodexExtensions.ToCsv(solvodexExtensions.JsonToDataTable(QuickReportAPL_JSON("products"), null, null));
            }
            catch (Exception ex)
            {
                Exception logEx = ex;
                throw modLogger.Logger.LogException_LogOnly(logEx, "QuickReportAPLProducts_CSV");
            }
            finally
            {
                modLogger.Logger.Log("Exit", "QuickReportAPLProducts_CSV");
            }
        }

        /// <summary>
        /// Returns a string of the APL (Products) in JSON format.
        /// </summary>
        public string QuickReportAPLProducts_JSON()
        {
            try
            {
                modLogger.Logger.Log("Enter", "QuickReportAPLProducts_JSON");
                return QuickReportAPL_JSON("products");
            }
            catch (Exception ex)
            {
                Exception logEx = ex;
                throw modLogger.Logger.LogException_LogOnly(logEx, "QuickReportAPLProducts_JSON");
            }
            finally
            {
                modLogger.Logger.Log("Exit", "QuickReportAPLProducts_JSON");
            }
        }

        /// <summary>
        /// Returns a string of the APL (Categories) in XML format.
        /// </summary>
        public string QuickReportAPLCategories_XML()
        {
            try
            {
                modLogger.Logger.Log("Enter", "QuickReportAPLCategories_XML");

                string tempText = QuickReportAPL_JSON("categories");
                string tempLookFor = solvodexCore.F("{{\"{0}\":", "Categories");
                if (!tempText.ToLower().StartsWith(tempLookFor.ToLower(), StringComparison.OrdinalIgnoreCase))
                {
                    // Same wrapping as for products, with the root named Categories.
                    tempText = tempLookFor + tempText + "}";
                }

                return solvodexExtensions.JsonToXDocument(tempText, "Categories").ToString();
            }
            catch (Exception ex)
            {
                Exception logEx = ex;
                throw modLogger.Logger.LogException_LogOnly(logEx, "QuickReportAPLCategories_XML");
            }
            finally
            {
                modLogger.Logger.Log("Exit", "QuickReportAPLCategories_XML");
            }
        }

        /// <summary>
        /// Returns a string of the APL (Categories) in CSV format.
        /// </summary>
        public string QuickReportAPLCategories_CSV()
        {
            try
            {
                modLogger.Logger.Log("Enter", "QuickReportAPLCategories_CSV");
                return solvodexExtensions.ToCsv(solvodexExtensions.JsonToDataTable(QuickReportAPL_JSON("categories"), null, null));
            }
            catch (Exception ex)
            {
                Exception logEx = ex;
                throw modLogger.Logger.LogException_LogOnly(logEx, "QuickReportAPLCategories_CSV");
            }
            finally
            {
                modLogger.Logger.Log("Exit", "QuickReportAPLCategories_CSV");
            }
        }

        /// <summary>
        /// Returns a string of the APL (Categories) in JSON format.
        /// </summary>
        public string QuickReportAPLCategories_JSON()
        {
            try
            {
                modLogger.Logger.Log("Enter", "QuickReportAPLCategories_JSON");
                return QuickReportAPL_JSON("categories");
            }
            catch (Exception ex)
            {
                Exception logEx = ex;
                throw modLogger.Logger.LogException_LogOnly(logEx, "QuickReportAPLCategories_JSON");
            }
            finally
            {
                modLogger.Logger.Log("Exit", "QuickReportAPLCategories_JSON");
            }
        }

        private string QuickReportAPL_JSON(string type)
        {
            try
            {
                modLogger.Logger.Log("Enter", "QuickReportAPL_JSON");

                // Sets the command on this instance before Process reads it, and it stays set for
                // later calls on the same object.
                xCommand = "report:ebtwapl";

                // Uses the default host and the 45 second timeout. Failures come back as a
                // Response with xError set, which the next check turns into an exception.
                Response RESP = Process();

                if (!string.IsNullOrEmpty(RESP.xError))
                {
                    throw new Exception_Info(RESP.FormattedResponse());
                }

                if (RESP.xRecordsReturned == 0)
                {
                    // A reply with no error but no rows is also treated as a failure, because
                    // there is nothing to look the URL up in.
                    throw new Exception_Info(string.Format("Unable to obtain {0} (No Records)", type.ToLower()));
                }

                // Builds a lookup from the returned rows, keyed by the Type column, with the URL
                // column as the value.
                solvodexDictionary ADT = new solvodexDictionary(RESP.xReportData_DataTable, "Type", "URL");

                // The key is the lowercase type passed by the callers, "products" or "categories".
                string URL = ADT.TryGetValue(type);

                if (solvodexExtensions.IsNullOrEmpty(URL))
                {
                    throw new Exception_Info(string.Format("Unable to obtain {0} (URL)", type.ToLower()));
                }

                // The result is the body of the downloaded URL, not the report data from the
                // gateway.
                return xWeb.DownloadString(URL);
            }
            catch (Exception ex)
            {
                Exception logEx = ex;
                throw modLogger.Logger.LogException_LogOnly(logEx, "QuickReportAPL_JSON");
            }
            finally
            {
                modLogger.Logger.Log("Exit", "QuickReportAPL_JSON");
            }
        }
    }

    /// <summary>
    /// Report Response
    /// </summary>
    public class Response : IymwDictionary
    {
        /// <summary>
        /// Holds the names of several Response properties as strings. They are taken from lambda
        /// expressions, so renaming a property changes the matching string with it.
        /// </summary>
        public sealed class N
        {
            /// <summary>
            /// Each line casts the lambda body to a MemberExpression and reads its Member.Name,
            /// which gives "AdditionalParameters" here.
            /// </summary>
            public static readonly string AdditionalParameters = ((MemberExpression)((Expression<Func<Response, solvodexDictionary>>)(x => x.AdditionalParameters)).Body).Member.Name;
            public static readonly string xResult = ((MemberExpression)((Expression<Func<Response, string>>)(x => x.xResult)).Body).Member.Name;
            public static readonly string xStatus = ((MemberExpression)((Expression<Func<Response, string>>)(x => x.xStatus)).Body).Member.Name;
            public static readonly string xError = ((MemberExpression)((Expression<Func<Response, string>>)(x => x.xError)).Body).Member.Name;
            public static readonly string xRefNum = ((MemberExpression)((Expression<Func<Response, string>>)(x => x.xRefNum)).Body).Member.Name;
            public static readonly string xReportData = ((MemberExpression)((Expression<Func<Response, string>>)(x => x.xReportData)).Body).Member.Name;
            public static readonly string xReportingMaxTransactions = ((MemberExpression)((Expression<Func<Response, int>>)(x => x.xReportingMaxTransactions)).Body).Member.Name;
            public static readonly string xRecordsReturned = ((MemberExpression)((Expression<Func<Response, int>>)(x => x.xRecordsReturned)).Body).Member.Name;
            public static readonly string xReceipt = ((MemberExpression)((Expression<Func<Response, string>>)(x => x.xReceipt)).Body).Member.Name;
        }

        private solvodexDictionary.EnumListTypes _ListType;

        public solvodexDictionary.EnumListTypes ListType
        {
            get { return _ListType; }
            set
            {
                _ListType = value;
            }
        }

        private solvodexDictionary _AdditionalParameters = null;

        public solvodexDictionary AdditionalParameters
        {
            get { return _AdditionalParameters; }
            set
            {
                _AdditionalParameters = value;
            }
        }

        private string _xResult = null;

        public string xResult
        {
            get { return _xResult; }
            set
            {
                _xResult = value;
            }
        }

        private string _xStatus = null;

        public string xStatus
        {
            get { return _xStatus; }
            set
            {
                _xStatus = value;
            }
        }

        private string _xError = null;

        public string xError
        {
            get { return _xError; }
            set
            {
                _xError = value;
            }
        }

        private string _xRefNum = null;

        public string xRefNum
        {
            get { return _xRefNum; }
            set
            {
                _xRefNum = value;
            }
        }

        private string _xReportData = null;

        public string xReportData
        {
            get { return _xReportData; }
            set
            {
                _xReportData = value;
            }
        }

        private string _xReportUrl = null;

        public string xReportUrl
        {
            get { return _xReportUrl; }
            set
            {
                _xReportUrl = value;
            }
        }

        private int _xReportingMaxTransactions = 0;

        public int xReportingMaxTransactions
        {
            get { return _xReportingMaxTransactions; }
            set
            {
                _xReportingMaxTransactions = value;
            }
        }

        private int _xRecordsReturned = 0;

        public int xRecordsReturned
        {
            get { return _xRecordsReturned; }
            set
            {
                _xRecordsReturned = value;
            }
        }

        private string _xReceipt = null;

        public string xReceipt
        {
            get { return _xReceipt; }
            set
            {
                _xReceipt = value;
            }
        }

        private string _xAdditionalData = null;

        public string xAdditionalData
        {
            get { return _xAdditionalData; }
            set
            {
                _xAdditionalData = value;
            }
        }

        public Response()
        {
            ListType = solvodexDictionary.EnumListTypes.Properties;
            // AdditionalParameters must exist before the dictionary constructor runs, because that
            // constructor passes it to ToClass.
            AdditionalParameters = new solvodexDictionary();

            // Empty report data makes xReportData_DataTable return an empty table instead of
            // trying to parse null.
            xReportData = "";
            xReportUrl = "";
        }

        public Response(solvodexDictionary response) : this()
        {
            // The chained this() runs first and supplies the defaults and the AdditionalParameters
            // dictionary. The reply values are then applied on top of them.
            response.ToClass(this, AdditionalParameters, solvodexDictionary.EnumListTypes.Properties);
        }

        public string FormattedResponse()
        {
            // Builds the status, then the error prefixed with ": " from IIfNotNull, then the
            // reference number in parentheses. ProcessAsync uses this text both in its log lines
            // and in the exception message of the quick reports.
            return solvodexCore.F("{0}{1} ({2})", xStatus, solvodexCore.IIfNotNull(": ", xError), xRefNum);
        }

        public override string ToString()
        {
            return FormattedResponse();
        }

        public bool Approved()
        {
            // Accepts either "Approved" or "Success", ignoring case. A null status is compared as
            // an empty string, so it returns false instead of throwing.
            return string.Equals(xStatus ?? "", "Approved", StringComparison.CurrentCultureIgnoreCase) | string.Equals(xStatus ?? "", "Success", StringComparison.CurrentCultureIgnoreCase);
        }

        [xNonSerialized]
        public DataTable xReportData_DataTable
        {
            get
            {
                // Every read parses xReportData again, so changes made to a returned table are not
                // kept. Callers that edit the table must hold on to their own reference.
                if (solvodexExtensions.IsNullOrEmpty(xReportData))
                {
                    return new DataTable();
                }
                else
                {
                    return solvodexExtensions.JsonToDataTable(xReportData, null, null);
                }
            }
        }

        [xNonSerialized]
        public DataView xReportData_DataView
        {
            // The view wraps a freshly parsed table on each read.
            get { return new DataView(xReportData_DataTable); }
        }

        [xNonSerialized]
        public string xReportData_JSON
        {
            // The XDocument and XML views are built from this adjusted JSON rather than from the
            // raw xReportData.
            get { return solvodexExtensions.JsonFix(xReportData, "Rows", "Table"); }
        }

        [xNonSerialized]
        public XDocument xReportData_XDocument
        {
            get { return solvodexExtensions.JsonToXDocument(xReportData_JSON); }
        }

        [xNonSerialized]
        public string xReportData_XML
        {
            // Converts again on every read instead of reusing the xReportData_XDocument property.
            get { return solvodexExtensions.JsonToXDocument(xReportData_JSON).ToString(); }
        }

        [xNonSerialized]
        public string xReportData_CSV
        {
            // CSV is produced from a newly parsed table, so its columns match the DataTable view.
            get { return solvodexExtensions.ToCsv(xReportData_DataTable); }
        }
    }
}
