/*
 * Code-behind for the SaleOrderAndInvoicePaymentDifferenceReportWindow XAML view; a
 * BaseChildControl that only builds its markup when constructed.
 */
using DevExpress.XtraReports.UI;
using OMS.Domain;
using OMS.Reports;
using OMS.Reports.DataSources;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums;
using OMS.View.Core.Helpers;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Core.Helpers;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace OMS.UserControls.Reports;

/// <summary>
/// Interaction logic for SaleOrderAndInvoicePaymentDifferenceReportWindow.xaml
/// </summary>

public partial class SaleOrderAndInvoicePaymentDifferenceReportWindow : BaseChildControl
{
    /// <summary>
    /// Takes no arguments; the base constructor runs first, then the layout is built.
    /// </summary>
    public SaleOrderAndInvoicePaymentDifferenceReportWindow()
    {
        // Loads the compiled XAML, creating its elements and assigning named fields; without it
        // the control shows nothing.
        InitializeComponent();
    }
}
