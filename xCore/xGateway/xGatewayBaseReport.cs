/*
 * Holds report values for an abstract subclass of xGatewayBase as a set of read/write properties,
 * which derived report types inherit. Each property is a plain get/set pair over its own private
 * field, with no validation, conversion or side effects, so a getter returns exactly what was last
 * assigned. String fields start as null and the four bool fields start as false until something
 * assigns them. No property depends on another and the class imposes no call order, so any
 * required sequence of setting and reading lies in the code that uses these objects.
 */
using System.Data.Common;

namespace xCore.xGateway
{
    /// <summary>
    /// Being abstract with only a protected constructor, this class can be created only as part of
    /// a derived type.
    /// </summary>
    public abstract class xGatewayBaseReport : xGatewayBase
    {
        #region Variables and Constructors

        /// <summary>
        /// This field and the other amount fields (void, auth, request and response auth) are
        /// strings, so no numeric format or range is enforced here, and any parsing falls to the
        /// code reading them.
        /// </summary>
        private string _xAmount;
        private string _xRefNum;
        private string _xExternalRequestId;
        private string _xSTAN;
        private string _xVoid;
        private string _xVoidAmount;
        private string _xVoidable;
        private string _xAuthAmount;
        private string _xRequestAmount;
        private string _xIncomingRequest;
        private string _xOutgoingResponse;
        private string _xOrderID;
        private string _xSourceKey;
        private string _xFilterCommand;
        private string _xFilterSoftwareName;
        private string _xSecondaryKeys;
        private string _xMultiKeyReporting;
        private string _xGetNewest;
        private string _xFields;
        private string _xCardLastFour;
        private string _xNetworkTokenLastFour;
        /// <summary>
        /// Stored as text, not a number, so nothing here checks that it is positive or within any
        /// limit.
        /// </summary>
        private string _xMaxRecords;
        private string _xResponseBatch;
        private string _xResponseAuthCode;
        private string _xResponseAuthAmount;
        /// <summary>
        /// Backs the public xReportValue property, not a property of this field's name, so search
        /// for xReportValue when tracing reads and writes of this value.
        /// </summary>
        private string _xGatewayBaseReport;
        private string _xReportHash;
        private string _xHashValidate;
        /// <summary>
        /// Unlike the string fields, this and the other three bool fields cannot be null, so an
        /// object whose setter never ran reads as false.
        /// </summary>
        private bool _xAutoReversed;
        private string _xEbtwState;
        private bool _xExcludeStaging;
        private bool _xReturnDownloadUrl;
        private bool _xIsFsa;
        private string _xRelatedRefnum;
        private string _xMerchantId;

        /// <summary>
        /// The body is empty: the implicit call to the parameterless xGatewayBase constructor runs
        /// first, then every field keeps its default of null or false.
        /// </summary>
        protected xGatewayBaseReport()
        {

        }

        #endregion

        /// <summary>
        /// Returns the stored text unchanged, null and empty string included, so "10.50" and "10.5"
        /// are different values as far as this property is concerned.
        /// </summary>
        public string xAmount
        {
            get
            {
                return this._xAmount;
            }
            set
            {
                this._xAmount = value;
            }
        }
        public string xRefNum
        {
            get
            {
                return this._xRefNum;
            }
            set
            {
                this._xRefNum = value;
            }
        }

        public string xExternalRequestId
        {
            get
            {
                return this._xExternalRequestId;
            }
            set
            {
                this._xExternalRequestId = value;
            }
        }
        public string xSTAN
        {
            get
            {
                return this._xSTAN;
            }
            set
            {
                this._xSTAN = value;
            }
        }

        /// <summary>
        /// Unlike xAutoReversed, this is a string, so it can hold null or any text rather than a
        /// strict true or false.
        /// </summary>
        public string xVoid
        {
            get
            {
                return this._xVoid;
            }
            set
            {
                this._xVoid = value;
            }
        }
        public string xVoidAmount
        {
            get
            {
                return this._xVoidAmount;
            }
            set
            {
                this._xVoidAmount = value;
            }
        }
        /// <summary>
        /// Also a string, so the setter accepts any text and the meaning of each value is decided
        /// wherever it is read.
        /// </summary>
        public string xVoidable
        {
            get
            {
                return this._xVoidable;
            }
            set
            {
                this._xVoidable = value;
            }
        }
        public string xAuthAmount
        {
            get
            {
                return this._xAuthAmount;
            }
            set
            {
                this._xAuthAmount = value;
            }
        }
        public string xRequestAmount
        {
            get
            {
                return this._xRequestAmount;
            }
            set
            {
                this._xRequestAmount = value;
            }
        }
        /// <summary>
        /// Stored as assigned, with no length limit or copying beyond the reference itself, so
        /// large request bodies stay in memory as long as the object does.
        /// </summary>
        public string xIncomingRequest
        {
            get
            {
                return this._xIncomingRequest;
            }
            set
            {
                this._xIncomingRequest = value;
            }
        }
        /// <summary>
        /// Like xIncomingRequest, this holds whatever text it is given and has no link to that
        /// property.
        /// </summary>
        public string xOutgoingResponse
        {
            get
            {
                return this._xOutgoingResponse;
            }
            set
            {
                this._xOutgoingResponse = value;
            }
        }
        public string xOrderID
        {
            get
            {
                return this._xOrderID;
            }
            set
            {
                this._xOrderID = value;
            }
        }
        public string xSourceKey
        {
            get
            {
                return this._xSourceKey;
            }
            set
            {
                this._xSourceKey = value;
            }
        }
        public string xFilterCommand
        {
            get
            {
                return this._xFilterCommand;
            }
            set
            {
                this._xFilterCommand = value;
            }
        }
        public string xFilterSoftwareName
        {
            get
            {
                return this._xFilterSoftwareName;
            }
            set
            {
                this._xFilterSoftwareName = value;
            }
        }
        public string xSecondaryKeys
        {
            get
            {
                return this._xSecondaryKeys;
            }
            set
            {
                this._xSecondaryKeys = value;
            }
        }
        public string xMultiKeyReporting
        {
            get
            {
                return this._xMultiKeyReporting;
            }
            set
            {
                this._xMultiKeyReporting = value;
            }
        }
        /// <summary>
        /// A string rather than a bool, so a caller must agree with the reader on what text
        /// switches this on.
        /// </summary>
        public string xGetNewest
        {
            get
            {
                return this._xGetNewest;
            }
            set
            {
                this._xGetNewest = value;
            }
        }

        public string xFields
        {
            get
            {
                return this._xFields;
            }
            set
            {
                this._xFields = value;
            }
        }

        /// <summary>
        /// The setter does not check length or content, so holding exactly four characters depends
        /// on whoever assigns it.
        /// </summary>
        public string xCardLastFour
        {
            get
            {
                return this._xCardLastFour;
            }
            set
            {
                this._xCardLastFour = value;
            }
        }

        /// <summary>
        /// Independent of xCardLastFour; setting one leaves the other unchanged.
        /// </summary>
        public string xNetworkTokenLastFour
        {
            get
            {
                return this._xNetworkTokenLastFour;
            }

            set
            {
                this._xNetworkTokenLastFour = value;
            }
        }

        public string xMaxRecords
        {
            get
            {
                return this._xMaxRecords;
            }

            set
            {
                this._xMaxRecords = value;
            }
        }

        public string xResponseBatch
        {
            get
            {
                return this._xResponseBatch;
            }

            set
            {
                this._xResponseBatch = value;
            }
        }

        public string xResponseAuthCode
        {
            get
            {
                return this._xResponseAuthCode;
            }

            set
            {
                this._xResponseAuthCode = value;
            }
        }

        public string xResponseAuthAmount
        {
            get
            {
                return this._xResponseAuthAmount;
            }

            set
            {
                this._xResponseAuthAmount = value;
            }
        }

        /// <summary>
        /// Reads and writes _xGatewayBaseReport, the one property whose backing field has a
        /// different name.
        /// </summary>
        public string xReportValue
        {
            get
            {
                return this._xGatewayBaseReport;
            }

            set
            {
                this._xGatewayBaseReport = value;
            }
        }

        /// <summary>
        /// Setting this does not compute, compare or update xHashValidate; the two are separate
        /// stored strings.
        /// </summary>
        public string xReportHash
        {
            get
            {
                return this._xReportHash;
            }

            set
            {
                this._xReportHash = value;
            }
        }

        /// <summary>
        /// Holds only what is assigned; no hash check runs in this class when it is set or read.
        /// </summary>
        public string xHashValidate
        {
            get
            {
                return this._xHashValidate;
            }

            set
            {
                this._xHashValidate = value;
            }
        }

        public bool xAutoReversed
        {
            get
            {
                return this._xAutoReversed;
            }

            set
            {
                this._xAutoReversed = value;
            }
        }

        public string xEbtwState
        {
            get
            {
                return this._xEbtwState;
            }

            set
            {
                this._xEbtwState = value;
            }
        }

        /// <summary>
        /// Defaults to false, so a report object excludes nothing on this basis until a caller sets
        /// it to true.
        /// </summary>
        public bool xExcludeStaging
        {
            get
            {
                return this._xExcludeStaging;
            }

            set
            {
                this._xExcludeStaging = value;
            }
        }

        public bool xReturnDownloadUrl
        {
            get
            {
                return this._xReturnDownloadUrl;
            }

            set
            {
                this._xReturnDownloadUrl = value;
            }
        }

        /// <summary>
        /// Uses the field without the this qualifier, which behaves the same as the other
        /// accessors.
        /// </summary>
        public bool xIsFsa
        {
            get
            {
                return _xIsFsa;
            }

            set
            {
                _xIsFsa = value;
            }
        }

        /// <summary>
        /// A separate field from xRefNum; assigning one never changes the other.
        /// </summary>
        public string xRelatedRefnum
        {
            get
            {
                return this._xRelatedRefnum;
            }

            set
            {
                this._xRelatedRefnum = value;
            }
        }

        /// <summary>
        /// Like every other property here, a plain stored string with no check against any other
        /// value on the object.
        /// </summary>
        public string xMerchantId
        {
            get
            {
                return this._xMerchantId;
            }

            set
            {
                this._xMerchantId = value;
            }
        }
    }
}
