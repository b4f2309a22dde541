/*
 * A BaseChildControl whose code-behind adds nothing beyond loading the layout defined in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;
using OMS.ViewModels.Notes;

namespace OMS.UserControls
{
    /// <summary>
    /// Interaction logic for PercentSelectorControl.xaml
    /// </summary>
    public partial class PercentSelectorControl : BaseChildControl
    {
        public PercentSelectorControl()
        {
            InitializeComponent();
        }
    }
}
