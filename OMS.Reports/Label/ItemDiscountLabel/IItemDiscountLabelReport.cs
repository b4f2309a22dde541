/*
 * Declares one read-write flag that every implementing report must expose.
 */
namespace OMS.Reports.Label.ItemDiscountLabel;

public interface IItemDiscountLabelReport
{
    public bool IsVerticalAlignment { get; set; }
}
