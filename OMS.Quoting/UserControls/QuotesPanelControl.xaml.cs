/*
 * Code-behind for a plain WPF UserControl, not a BaseChildControl; its constructor only loads the
 * XAML layout.
 */
using System.Windows;
using System.Windows.Controls;
using MireDex.Common.Extensions;
using OMS.View.Core.Extensions;
using OMS.View.Core.UserControls.Base;
using GridControl = DevExpress.Xpf.Grid.GridControl;

namespace OMS.Quoting.UserControls
{
    public partial class QuotesPanelControl : UserControl
    {
        public QuotesPanelControl()
        {
            InitializeComponent();
        }
    }
}
