/*
 * Code-behind for a BaseChildControl whose constructor only loads its XAML; it adds no members of
 * its own.
 */
using MireDex.Common.Extensions;
using OMS.View.Core.UserControls.Base;
using System.Windows;
using System.Windows.Controls;
using ComboBox = System.Windows.Controls.ComboBox;

namespace OMS.Quoting.UserControls.QuoteRejectReason
{
    public partial class RejectQuoteWindow : BaseChildControl
    {
        public RejectQuoteWindow()
        {
            InitializeComponent();
        }
    }
}
