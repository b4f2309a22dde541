/*
 * Code-behind for a BaseChildControl dialog that only loads its XAML-declared content; its
 * constructor adds no event handlers or state of its own.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.View.Core;
using OMS.View.Core.UserControls.Base;
using DevExpress.Xpf.Editors;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.SaleOrder.Dialogs
{
    /// <summary>
    /// Interaction logic for BulkSaveSaleOrdersControl.xaml
    /// </summary>
    public partial class BulkSaveSaleOrdersControl : BaseChildControl
    {
        public BulkSaveSaleOrdersControl()
        {
            // Builds the XAML-defined elements; it must run before any of them is used.
            InitializeComponent();
        }
    }
}
