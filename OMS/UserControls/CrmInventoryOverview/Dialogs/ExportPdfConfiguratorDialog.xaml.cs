/*
 * Dialog content control derived from BaseDialogContent<Object>, whose constructor only runs
 * InitializeComponent to build the content declared in its XAML markup.
 */
using System;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.CrmInventoryOverview.Dialogs;
using System.Windows.Controls;
using System.Windows;

namespace OMS.UserControls.CrmInventoryOverview.Dialogs
{
    /// <summary>
    /// Interaction logic for ExportPdfConfiguratorDialog.xaml
    /// </summary>
    public partial class ExportPdfConfiguratorDialog : BaseDialogContent<Object>
    {
        public ExportPdfConfiguratorDialog()
        {
            InitializeComponent();
        }
    }
}
