/*
 * Code-behind for a BaseChildControl whose constructor only loads its XAML; behaviour comes from
 * the markup and the base class.
 */
using MireDex.Common.Extensions;
using OMS.View.Core.UserControls.Base;
using System.Windows;
using System.Windows.Controls;
using DataGrid = System.Windows.Controls.DataGrid;

namespace OMS.Quoting.UserControls.RequestForQuote
{
    public partial class RequestForQuoteEditWindow : BaseChildControl
    {
        public RequestForQuoteEditWindow()
        {
            InitializeComponent();
        }
    }
}
