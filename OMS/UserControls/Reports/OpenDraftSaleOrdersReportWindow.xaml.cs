/*
 * Code-behind for a XAML child control that derives from BaseChildControl and carries a RoleAccess
 * attribute with ViewOpenDraftSaleOrderReport; its only logic is building the markup.
 */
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
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;

namespace OMS.UserControls.Reports
{
    /// <summary>
    /// Interaction logic for OpenDraftSaleOrdersReportWindow.xaml
    /// </summary>

    [RoleAccess(UserRoles.ViewOpenDraftSaleOrderReport)]
    public partial class OpenDraftSaleOrdersReportWindow : BaseChildControl
    {
        /// <summary>
        /// Takes no arguments; the base constructor runs first, then the markup is built.
        /// </summary>
        public OpenDraftSaleOrdersReportWindow()
        {
            // Generated from the XAML; loads the layout and fills the named element fields, so
            // nothing appears without it.
            InitializeComponent();
        }
    }
}
