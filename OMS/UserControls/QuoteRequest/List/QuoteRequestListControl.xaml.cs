/*
 * Code-behind for the quote request list control; the constructor only builds the XAML-defined
 * content, and no further logic is attached here.
 */
using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;
using System.Windows;
using DevExpress.Xpf.Grid;
using OMS.Utils.Extensions;
using OMS.ViewModels.QuoteRequest.List;
using OMS.Remote;
using OMS.Shared.Common.Enums;
using OMS.Core.Models;
using GridControl = DevExpress.Xpf.Grid.GridControl;

namespace OMS.UserControls.QuoteRequest.List
{
    public partial class QuoteRequestListControl
    {
        public QuoteRequestListControl()
        {
            InitializeComponent();
        }
    }
}
