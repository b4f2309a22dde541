/*
 * Holds a list of block parameter sets. The constructor creates the list empty so callers can add
 * to it at once, though the setter can still replace it, even with null.
 */
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dashboard;

public class DashboardGroupBlockParamsModel
{
    public DashboardGroupBlockParamsModel()
    {
        Params = new List<DashboardBlockParamsModel>();
    }
    public IList<DashboardBlockParamsModel> Params { get; set; }
    [Obsolete] public int TimeZoneOffSet { get; set; }
}
