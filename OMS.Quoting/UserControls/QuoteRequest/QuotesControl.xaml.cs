/*
 * Code-behind for a plain WPF UserControl; the constructor loads its XAML and nothing more.
 */
using OMS.Managers;
using OMS.ViewModels.Core.Base;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace OMS.Quoting.UserControls.QuoteRequest
{
    public partial class QuotesControl : UserControl
    {
        public QuotesControl()
        {
            InitializeComponent();
        }
    }
}
