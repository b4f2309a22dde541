using MireDex.Client.Utils;
using OMS.Reports.ReportDesigner;
using OMS.UserControls.Reports.Designer;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Reports.Designer;

namespace OMS.Navigation;

/// <summary>
/// Opens the report designer on a report to start from.
/// </summary>
public static class ReportDesignerNavigation
{
    /// <summary>
    /// Opens the report designer with the report of the parameters (and its rows); the designer takes
    /// them from the shared view parameters when it starts.
    /// </summary>
    public static void OpenReportDesigner(this NavigationManager navigationManager, DesignerParams designerParams)
    {
        DependencyLocatorBase.Resolve<ViewParams>()[ReportBuilderViewModel.DesignerParamsKey] = designerParams;
        _ = navigationManager.ShowMdi<ReportBuilder>("Report Designer", allowMultiple: true);
    }
}
