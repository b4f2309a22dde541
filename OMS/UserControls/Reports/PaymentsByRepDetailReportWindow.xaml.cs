/*
 * Code-behind for the PaymentsByRepDetailReportWindow XAML view; a BaseChildControl with no logic
 * beyond building its markup.
 */
using System.Linq.Expressions;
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
/// Interaction logic for PaymentsByRepDetailReportWindow.xaml
/// </summary>

public partial class PaymentsByRepDetailReportWindow : BaseChildControl
{
    /// <summary>
    /// Takes no arguments; the base constructor runs first.
    /// </summary>
    public PaymentsByRepDetailReportWindow()
    {
        // Loads the compiled XAML, creating its elements and filling named fields; without it the
        // control shows nothing.
        InitializeComponent();
    }
}
