using DevExpress.Xpf.Editors;
using OMS.CrmInventoryOverview.Models;
using OMS.UserControls.CrmInventoryOverview.Contracts;
using OMS.UserControls.CrmInventoryOverview.Core;
using OMS.UserControls.TimeStamps;
using OMS.Utils;
using OMS.View.Core.Controls.Dialog;
using System.Windows;
using System.Windows.Controls;
using OMS.CrmInventoryOverview.TransferContracts;

namespace OMS.UserControls.CrmInventoryOverview.Dialogs
{
    /// <summary>
    /// Interaction logic for AddCatalogItemsWindow.xaml
    /// </summary>
    public partial class AddCatalogItemsWindow : View.Core.Controls.Dialog.BaseDialogContent<object>
    {
        /// <summary>
        /// The class is AddCatalogItemsWindow even though the file is named AddCatalogItemsForm,
        /// and its XAML must declare the same x:Class and x:TypeArguments.
        /// </summary>
        public AddCatalogItemsWindow()
        {
            // Loads a body that is only an empty Grid.
            this.InitializeComponent();
        }
    }
}
