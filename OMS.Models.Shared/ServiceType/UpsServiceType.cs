/*
 * UPS service types. Each type after None has a readable Description and a CustomCode holding its
 * two-digit code as a string.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.ServiceType;

public enum UpsServiceType
{
    /// <summary>
    /// Zero value, with no description or code attached.
    /// </summary>
    None,

    /// <summary>
    /// Codes are stored as strings, so leading zeros such as those in "02" are kept.
    /// </summary>
    [Description("UPS Print and Mail")]
    [CustomCode("02")]
    UPSPrintAndMail,

    [Description("UPS Return Service (RS1)")]
    [CustomCode("03")]
    UPSReturnService,

    [Description("UPS Return Service 3-Attempt (RS3)")]
    [CustomCode("05")]
    UPSReturnService3Attempt,

    [Description("UPS Electronic Return Label (ERL)")]
    [CustomCode("08")]
    UPSElectronicReturnLabel,

    [Description("UPS Print Return Label (PRL)")]
    [CustomCode("09")]
    UPSPrintReturnLabel,

    [Description("UPS Exchange Print Return Label")]
    [CustomCode("10")]
    UPSExchangePrintReturnLabel,

    /// <summary>
    /// The Pack &amp; Collect codes run 11–15 for the 1-attempt boxes 1 to 5, then 16–20 for the
    /// 3-attempt boxes 1 to 5.
    /// </summary>
    [Description("UPS Pack & Collect Service 1-Attempt Box 1")]
    [CustomCode("11")]
    UPSPackAndCollectService1AttemptBox1,

    [Description("UPS Pack & Collect Service 1-Attempt Box 2")]
    [CustomCode("12")]
    UPSPackAndCollectService1AttemptBox2,

    [Description("UPS Pack & Collect Service 1-Attempt Box 3")]
    [CustomCode("13")]
    UPSPackAndCollectService1AttemptBox3,

    [Description("UPS Pack & Collect Service 1-Attempt Box 4")]
    [CustomCode("14")]
    UPSPackAndCollectService1AttemptBox4,

    [Description("UPS Pack & Collect Service 1-Attempt Box 5")]
    [CustomCode("15")]
    UPSPackAndCollectService1AttemptBox5,

    [Description("UPS Pack & Collect Service 3-Attempt Box 1")]
    [CustomCode("16")]
    UPSPackAndCollectService3AttemptBox1,

    [Description("UPS Pack & Collect Service 3-Attempt Box 2")]
    [CustomCode("17")]
    UPSPackAndCollectService3AttemptBox2,

    [Description("UPS Pack & Collect Service 3-Attempt Box 3")]
    [CustomCode("18")]
    UPSPackAndCollectService3AttemptBox3,

    [Description("UPS Pack & Collect Service 3-Attempt Box 4")]
    [CustomCode("19")]
    UPSPackAndCollectService3AttemptBox4,

    [Description("UPS Pack & Collect Service 3-Attempt Box 5")]
    [CustomCode("20")]
    UPSPackAndCollectService3AttemptBox5,
}
