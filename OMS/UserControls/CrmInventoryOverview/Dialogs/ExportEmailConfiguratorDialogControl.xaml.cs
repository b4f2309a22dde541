/*
 * Dialog content control derived from BaseDialogContent with Object as its type argument; its
 * constructor only runs InitializeComponent to build the XAML-declared content.
 */
using System;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels.CrmInventoryOverview.Dialogs;
using System.Windows.Controls;
using System.Windows;

namespace OMS.UserControls.CrmInventoryOverview.Dialogs
{
    /// <summary>
    /// Interaction logic for ExportEmailConfiguratorDialogControl.xaml
    /// </summary>
    public partial class ExportEmailConfiguratorDialogControl : BaseDialogContent<Object>
    {
        public ExportEmailConfiguratorDialogControl()
        {
            InitializeComponent();
        }
    }
}
