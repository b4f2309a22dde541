/*
 * Code-behind for a BaseChildControl list view; the constructor only loads the XAML, where the
 * content and bindings are declared.
 */
using DevExpress.Xpf.Grid;
using OMS.View.Core.UserControls.Base;
using System.Windows.Controls;
using OMS.Client.Data;

namespace OMS.UserControls.Dictionary
{
    /// <summary>
    /// Interaction logic for EmailTemplateListWindow.xaml
    /// </summary>
    public partial class EmailTemplateListWindow : BaseChildControl
    {
        public EmailTemplateListWindow()
        {
            // WPF generates this call from the markup.
            InitializeComponent();
        }
    }
}
