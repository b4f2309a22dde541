/*
 * Declares a settable flag that reports expose for vertical alignment.
 */
namespace OMS.Reports.Base;

public interface IVerticalAlignmentReport
{
    bool IsVerticalAlignment { get; set; }
}
