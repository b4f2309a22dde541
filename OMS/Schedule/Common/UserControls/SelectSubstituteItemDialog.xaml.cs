/*
 * Code-behind for the substitute item selection dialog, which only loads its XAML layout.
 */
using OMS.View.Core.Controls.Dialog;
using System.Windows;

namespace OMS.Schedule.Common.UserControls
{
    public partial class SelectSubstituteItemDialog : BaseDialogContent<object>
    {
        public SelectSubstituteItemDialog()
        {
            InitializeComponent();
        }
    }
}
