/*
 * Code-behind for the ReceivingByVendorDetailReportWindow XAML view; it derives from
 * BaseChildControl and its only logic is building the markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using DevExpress.Xpf.Grid;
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
/// Interaction logic for ReceivingByVendorDetailReportWindow.xaml
/// </summary>

public partial class ReceivingByVendorDetailReportWindow : BaseChildControl
{
    /// <summary>
    /// No arguments; the base constructor runs before this body.
    /// </summary>
    public ReceivingByVendorDetailReportWindow()
    {
        // Loads the compiled XAML layout; named elements stay null and the view stays blank until
        // this call runs.
        InitializeComponent();
    }
}
