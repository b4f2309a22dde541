/*
 * Code-behind for a WPF user control whose constructor only builds the visual tree defined in
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Items.DetailedPanelContentControls
{
    public partial class AssignBrandCategoriesDepartmentContentControl : UserControl
    {
        public AssignBrandCategoriesDepartmentContentControl()
        {
            InitializeComponent();
        }
    }
}
