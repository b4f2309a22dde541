/*
 * Code-behind for the quick search window; its constructor only builds the XAML-defined content
 * and adds no other behavior.
 */
using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.QuickSearch;

namespace OMS.UserControls.QuickSearch
{
    /// <summary>
    /// Interaction logic for QuickSearchWindow.xaml
    /// </summary>
    public partial class QuickSearchWindow
    {
        public QuickSearchWindow()
        {
            this.InitializeComponent();
        }
    }
}
