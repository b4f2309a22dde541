using Microsoft.VisualBasic;
using System;
using System.ComponentModel;
using xCore.xGateway.Transaction;

namespace xCore
{
    /// <summary>
    /// Serialised by name, so reordering the members does not change the JSON.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
    public enum CalendarType
    {
        Gregorian,
        Hebrew
    }

    // Do not remove any, or change the order they appear below.  The indexes are used for client exception messages.
    public enum EnumHttpMethod
    {
        GET,
        HEAD,
        POST,
        PUT,
        PATCH,
        DELETE,
        OPTIONS,
        TRACE
    }
}

namespace xCore.xGateway
{
    // Note: All new enum values must be added at the end.
    public enum eHost
    {
        /// <summary>
        /// Values are stored and sent as numbers, so an existing number must never be reused or
        /// changed.
        /// </summary>
        X1 = 0,
        X2 = 1,
        B1 = 2,
        W5 = 3,
        W8 = 4,
        STG1 = 5,
        STG_A = 6,
        E2 = 7,
        W2 = 8,
        W2S = 9,
        API = 10,
        DEV_API = 11,
        TST_API = 12,
        CDN = 13,
        DEV_CDN = 14,
        TST_CDN = 15,
        LB1 = 16,
        /// <summary>
        /// None sits in the middle as 17; hosts added after it keep counting upward from 18.
        /// </summary>
        None = 17,

        X1_STANDBY = 18,
        X1_GB = 19,
        B1_GB = 20,
        X1_CB = 21,
        B1_CB = 22,
        US_WEST_2 = 23,
        US_EAST_2 = 24,
        STANDBY_US_WEST_2 = 25,
        STANDBY_US_EAST_2 = 26,
        STG_US_WEST_2 = 27,
        STG_US_EAST_2 = 28,
        QA_US_WEST_2 = 29,
        QA_US_EAST_2 = 30,

        xAdminHost = 31,
        xPatchHost = 32,
    }

    // Note: All new enum values must be added at the end.  Additionally, there cannot be gaps in the enum numbering
    public enum EnumIndustryType
    {
        /// <summary>
        /// The members are numbered implicitly from 0, so inserting one shifts every later value.
        /// </summary>
        none,
        retail,
        moto,
        ecommerce,
        autorental,
        lodging,
        restaurant,
        supermarket,
        fuel,
        charity
    }

    public enum SecCode
    {
        /// <summary>
        /// ACH standard entry class codes, with None as the default value 0.
        /// </summary>
        None,
        CCD,
        POS,
        PPD,
        TEL,
        WEB
    }

    public enum RefundFee
    {
        /// <summary>
        /// The Description text is the display form of each value.
        /// </summary>
        [Description("Auth Fee Only")]
        AuthFeeOnly,
        [Description("No Fee")]
        NoFee
    }

    public enum EnumCheckType
    {
        Personal,
        Business
    }

    public enum ChargebackStatus
    {
        /// <summary>
        /// Pending is 0 implicitly; the remaining numbers are explicit and are not in declaration
        /// order.
        /// </summary>
        Pending,
        Awaiting_Response = 6,
        Cancelled = 5,
        Retrieval = 13,
        Chargeback = 14,
        Funded = 15,
        Settled = 16,
        ChargebackReversal = 17,
        Returned = 18,
        Hold = 19,
        Rejected = 20,
        UnauthorizedReturn = 21
    }

    // Represents the entity making the request
    public enum Entity
    {
        /// <summary>
        /// The numbers are explicit so the value sent does not depend on declaration order.
        /// </summary>
        Quarevo = 0,
        Belvilix = 1
    }

    // Do not remove any, or change the order they appear below.  The indexes are used for client exception messages.
    [Obsolete("This is not currently implemented.")]
    public enum EnumFinalAuthInd
    {
        Unknown,
        PreAuth,
        Final
    }

    /// <summary>
    /// The numbers are wire values. Explicit anchors reset the count at each group, so a member
    /// inserted inside a group shifts every later member up to the next anchor.
    /// </summary>
    public enum EnumCommandType
    {
        None,
        CC_Sale,
        CC_AuthOnly,
        CC_Capture,
        CC_PostAuth,
        CC_VoidRelease,
        CC_Credit,
        CC_Void,
        CC_CreditVoid,
        CC_Refund,
        CC_Save,
        CC_VoidRefund,
        CC_Settle,
        CC_Balance,
        Check_Sale,
        Check_Credit,
        Check_Void,
        Check_Save,
        Check_Refund,
        Check_VoidRefund,
        /// <summary>
        /// Set explicitly to 20, which follows directly from Check_VoidRefund at 19.
        /// </summary>
        Report_Approved = 20,
        Report_Declined,
        Report_Log,
        Report_All,
        Report_Auth,
        Report_Transaction,
        Report_Transactions,
        Report_Liability,
        Report_RequestResponse,
        Report_GiftApproved,
        Report_GiftSummary,
        Report_GiftDetailed,
        Report_Batch,
        Report_Close,
        Report_CurDay,
        Report_PrevDay,
        Report_ThirdDay,
        Report_EBTWApl,
        Ebtfs_AuthOnly = 38,
        Ebtfs_Sale,
        Ebtfs_Return,
        Ebtfs_Credit,
        Ebtfs_Balance,
        Ebtfs_Voucher,
        Ebtfs_Void,
        Ebtcb_AuthOnly = 45,
        Ebtcb_Cash,
        Ebtcb_Sale,
        Ebtcb_Balance,
        Ebtcb_Void,
        Ebtw_AuthOnly = 50,
        Ebtw_Capture,
        Ebtw_Sale,
        Ebtw_Balance,
        Ebtw_Voucher,
        Ebtw_Void,
        /// <summary>
        /// Ebtw_Void is 55 implicitly, so the explicit 56 adds no gap.
        /// </summary>
        Fraud_Submit = 56,
        Fraud_ReSubmit,
        Fraud_Adjust,
        Fraud_Save,
        Gift_Issue = 60,
        Gift_Redeem,
        Gift_Balance,
        Gift_AddCard,
        Gift_Deactivate,
        Gift_Activate,
        Gift_UpdateCard,
        PrepaidGift_Activate = 67,    // inserted in update 2039
        PrepaidGift_Deactivate,       // inserted in update 2039
        PrepaidGift_Reload,           // inserted in update 2039
        PrepaidGift_ReloadVoid,       // inserted in update 2039
        Admin_GiftAddCard = 71,       // inserted in update 2039
        Gift_Expire,                  // inserted in update 2045
        Grant_Void = 73,              // inserted in update 2061
        Grant_Refund,                 // inserted in update 2061
        Grant_Recommendation,         // inserted in update 2061
        Trn_Signature = 76,           // Added for EMV Signature Mode in 2065
        EMV_CAPK,                     // Added for EMV Certificate Authority Public Key in 2065
        File_EMVRead,                 // Added for EMV Certificate Authority Public Key in 2065
        OOS_Validate,                 // Added for OOS allow in 2069
        Report_RecentBatches,         // Added in 2070 for getting new report
        EMV_AID,                      // Added in 2073 for EMV AID
        CC_Encrypt,                   // Added in 2073
        Cash_Sale,                     // Added in 2073
        CC_Adjust,                    // Added in 2080
        CC_Authenticate3D,            // Added in 2080
        Device_SendData,              // Added in 2080
        Device_GetData,               // Added in 2080
        Device_GetSignature,          // Added in 2080
        Device_GetFormEvent,          // Added in 2080
        Device_ShowWelcomeScreen,     // Added in 2080
        Device_Download,              // Added in 2080
        /// <summary>
        /// Unlike the members around it, this one has no note, but it still takes the next implicit
        /// number.
        /// </summary>
        Device_GetScreenshot,
        Device_GetSignatureData,      // Added in 2080
        Device_ShowItems,             // Added in 2080
        Device_Initialize,            // Added in 2080
        Device_PromptForConfirmation, // Added in 2080
        Report_MerMCC,                // Added in 2080
        ERP_UpdateStatus,             // Added in 3081
        ERP_FulfillOrder,             // Added in 3081
        ERP_CancelOrder,              // Added in 3081
        Settle_Closed,                // Added in 3081
        Check_Adjust,                 // Added in 3081
        L3,                           // Added in 4082
        Xfer_Out,                     // Added in 4082
        Xfer_In,                      // Added in 4082
        Admin_BuildResponseOutgoing,  // Added in 4082
        Report_Net,                   // Added in 4082
        Xfer_Void,                    // Added in 4082
        CC_Uncapture,                 // Added in 4082
        Report_Related,               // Added in 4082
        // No unit tests required for below command types.  Additional command types is required per Settlement Architecture.
        Settle_GetUnsettledBatches,
        Settle_Batch,
        Report_GetUnsettledBatches,
        Report_GetFailedBatches,
        Settle_ClearingFile,
        Settle_GetUnprocessedClearingFiles,
        Settle_ProcessAckFile,
        CC_Lookup,
        EbtOnline_Initiate,
        EbtOnline_Balance,
        EbtOnline_FsSale,
        EbtOnline_CbSale,
        EbtOnline_Refund,
        EbtOnline_Void,
        CC_SplitCapture,
        Report_InProgressTransactions,
        Admin_FieldEdit,
        Admin_SetError,
        CC_AuthClose,
        Crypto_Initiate,
        Crypto_Sale,
        Admin_AuthenticateEngine,
        Processor_Keys,
        Report_FSAEpl,
        AvsOnly,
        Report_Deposit,
        Xfer_OutRefund,
        Xfer_InRefund,
        Admin_GiftLinkAccount
    }

}

namespace xCore.xGateway.Transaction
{
    /// <summary>
    /// Raised with the request and its response once a transaction has finished.
    /// </summary>
    public delegate void OnTransactionComplete(Request request, Response response);
}
