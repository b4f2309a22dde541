/*
 * Code-behind for a XAML child control derived from BaseChildControl and tagged with a RoleAccess
 * attribute using ViewSalesByBrandSummaryReport; its only logic is loading the markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using DevExpress.XtraReports.UI;
using OMS.Controls;
using OMS.Domain;
using OMS.Reports;
using OMS.Reports.DataSources;
using OMS.Resources;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.Helpers;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Helpers;

namespace OMS.UserControls.Reports;

/// <summary>
/// Interaction logic for SalesByBrandSummaryReportWindow.xaml
/// </summary>

[RoleAccess(UserRoles.ViewSalesByBrandSummaryReport)]
public partial class SalesByBrandSummaryReportWindow : BaseChildControl
{
    /// <summary>
    /// Parameterless; the base class is set up before this body runs.
    /// </summary>
    public SalesByBrandSummaryReportWindow()
    {
        // Generated by the WPF build from the XAML; builds the layout and fills named element
        // fields, which stay null without it.
        InitializeComponent();
    }   
}
