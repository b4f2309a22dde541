/*
 * Configures an onboarding detail panel with two panel-mode flags, a callback that receives a plan
 * filter and a value type, and a set of visible column names.
 */
using OMS.Models.Shared.Dashboard.Filter;
using OMS.Models.Shared.Enums.Onboarding;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dashboard;

public class DashboardOnboardingDetailPanelParamsModel
{
    public bool CountPanel { get; set; }
    public bool IncorrectCountPanel { get; set; }
    public Action<OnboardingPlanFilterModel, OnboardingValueType> FilterFunction { get; set; }
    public HashSet<string> VisibleColumns { get; set; }
}
