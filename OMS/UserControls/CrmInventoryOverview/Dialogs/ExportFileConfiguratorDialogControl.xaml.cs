/*
 * Dialog content derived from BaseDialogContent<Object>; the constructor only calls
 * InitializeComponent, which creates the element tree declared in the matching XAML file.
 */
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.CrmInventoryOverview.Dialogs;
using System;

namespace OMS.UserControls.CrmInventoryOverview.Dialogs
{
    /// <summary>
    /// Interaction logic for ExportFileConfiguratorDialogControl.xaml
    /// </summary>
    public partial class ExportFileConfiguratorDialogControl : BaseDialogContent<Object>
    {
        public ExportFileConfiguratorDialogControl()
        {
            InitializeComponent();
        }
    }
}
