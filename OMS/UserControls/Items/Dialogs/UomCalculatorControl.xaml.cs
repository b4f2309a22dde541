/*
 * Code-behind for a BaseChildControl subclass that only loads its XAML-defined layout through
 * InitializeComponent.
 */
using OMS.View.Core.UserControls.Base;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Items.Dialogs
{
    public partial class UomCalculatorControl : BaseChildControl
    {
        public UomCalculatorControl()
        {
            InitializeComponent();
        }
    }
}
