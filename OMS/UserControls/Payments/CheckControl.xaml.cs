/*
 * Code-behind for a BaseChildControl-derived control whose constructor only builds the content
 * declared in its XAML.
 */
using OMS.View.Core.UserControls.Base;
using System.Windows;

namespace OMS.UserControls.Payments
{
    /// <summary>
    /// Interaction logic for CheckControl.xaml
    /// </summary>
    public partial class CheckControl : BaseChildControl
    {
        public CheckControl()
        {
            InitializeComponent();
        }
    }
}
