/*
 * Code-behind for a BaseChildControl whose constructor only loads its XAML; all other behaviour
 * comes from the markup and the base class.
 */
using MireDex.Common.Extensions;
using OMS.Quoting.ViewModels.VendorQuote;
using OMS.View.Core.Extensions;
using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Windows;
using OMS.ViewModels.Core.Base;
using System.Windows;
using System.Windows.Controls;
using OMS.Managers;
using OMS.Models.Shared;
using DevExpress.Xpf.Grid;


namespace OMS.Quoting.UserControls.QuoteRequest
{
    public partial class QuoteRequestEditWindow : BaseChildControl
    {
        public QuoteRequestEditWindow()
        {
            InitializeComponent();
        }
    }
}
