/*
 * Address label size with one value, six by four inches.
 */
using System.ComponentModel;
namespace OMS.Models.Shared.Enums.LabelSize;

public enum SoPoAddressLabelSize
{
    [Description("6.00\" x 4.00\"")]
    Size60X40 = 0
}
