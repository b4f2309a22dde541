/*
 * Code-behind for a plain WPF UserControl, not a BaseChildControl; its constructor only loads the
 * XAML and adds no members.
 */
using MireDex.Common.Extensions;
using OMS.View.Core.Extensions;
using OMS.View.Core.UserControls.Base;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Grid;
using GridControl = DevExpress.Xpf.Grid.GridControl;

namespace OMS.Quoting.UserControls.VendorQuote
{
    public partial class TransactionQuoteControl : UserControl
    {
        public TransactionQuoteControl()
        {
            InitializeComponent();
        }
    }
}
