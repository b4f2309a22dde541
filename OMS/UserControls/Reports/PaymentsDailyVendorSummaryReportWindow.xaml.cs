/*
 * Code-behind for the PaymentsDailyVendorSummaryReportWindow XAML view; a BaseChildControl that
 * only builds its markup when constructed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using DevExpress.XtraReports.UI;
using OMS.Controls;
using OMS.Domain;
using OMS.Reports;
using OMS.Reports.DataSources;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.Helpers;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Helpers;

namespace OMS.UserControls.Reports;

/// <summary>
/// Interaction logic for PaymentsDailyVendorSummaryReportWindow.xaml
/// </summary>

public partial class PaymentsDailyVendorSummaryReportWindow : BaseChildControl
{
    /// <summary>
    /// Takes no arguments; the base constructor runs before this body.
    /// </summary>
    public PaymentsDailyVendorSummaryReportWindow()
    {
        // Loads the compiled XAML, building the layout and assigning named fields; the control
        // stays empty without it.
        InitializeComponent();
    }
}
