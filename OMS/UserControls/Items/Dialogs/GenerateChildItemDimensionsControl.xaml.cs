/*
 * Code-behind for a BaseChildControl subclass that only builds its XAML-defined content through
 * InitializeComponent.
 */
using OMS.View.Core.UserControls.Base;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Items.Dialogs
{
    public partial class GenerateChildItemDimensionsControl : BaseChildControl
    {
        public GenerateChildItemDimensionsControl()
        {
            InitializeComponent();
        }
    }
}
