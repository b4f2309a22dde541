/*
 * Code-behind for a BaseChildControl view whose content is declared entirely in its XAML.
 */
using OMS.Client.Data;
using OMS.View.Core.UserControls.Base;
using System.Windows;
using DevExpress.Xpf.Core;

namespace OMS.UserControls.Dictionary
{
    /// <summary>
    /// Interaction logic for CustomerContactGroupEditWindow.xaml
    /// </summary>
    public partial class CustomerContactGroupEditWindow : BaseChildControl
    {
        public CustomerContactGroupEditWindow()
        {
            // WPF generates InitializeComponent from the XAML; it builds the elements.
            InitializeComponent();
        }
    }
}
