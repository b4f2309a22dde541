using System.Collections.Generic;

namespace OMS.Domain.Models.User;

/// <summary>
/// Settings of the signed-in user that are kept between sessions on this machine.
/// </summary>
public class CurrentUserSettingsModel
{
    /// <summary>
    /// The sales reps last chosen on the dashboard's sales rep tab.
    /// </summary>
    public IList<long> DashboardSelectedSalesReps { get; set; } = new List<long>();
}
