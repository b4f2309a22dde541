/*
 * Carries an upload check outcome, and with no initializers Error starts false and ErrorReason
 * starts null.
 */
namespace OMS.Shared.Common.Columns.Reports;

public class UploadErrorResult
{
    public bool Error { get; set; }
    public string ErrorReason { get; set; }
}
