/*
 * Page orientation for the pick order report; Portrait is 0.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums;

public enum PickOrderReportType
{
    [Description("Portrait")] Portrait,
    [Description("Landscape")] Landscape
}
