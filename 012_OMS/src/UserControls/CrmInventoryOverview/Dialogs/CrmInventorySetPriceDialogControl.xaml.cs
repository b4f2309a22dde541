using OMS.Managers;
using OMS.Models.CommonModels;
using OMS.Models.Shared;
using OMS.Models.Shared.Base.Enums;
using OMS.Models.Shared.Customer;
using OMS.Models.Schedule.BusinessUnitRequirements;
using OMS.Models.Schedule.BusinessUnitRequirements.Enums;
using OMS.Quoting.Models.Types;
using OMS.Quoting.Types;
using OMS.UserControls.CrmInventoryOverview.Core;
using OMS.UserControls.CrmInventoryOverview.Dialogs.EditLotDialog;
using OMS.UserControls.CrmInventoryOverview.Dialogs.PhotoGalleryDialog;
using OMS.UserControls.Dialogs.RequirementDialog.RequirementCreateDialog;
using OMS.UserControls.Dialogs.RequirementDialog.RequirementEditDialog;
using OMS.UserControls.QuotingClient;
using OMS.Utils;
using OMS.Utils.Utils;
using OMS.UnitOfMeasure.Models;
using OMS.View.Core.Common.Helpers;
using OMS.View.Core.Components.Base;
using OMS.View.Core.Controls.Dialog;
using OMS.View.Core.Controls.Dialog.Return;
using OMS.View.Core.MVVM;
using OMS.View.Core.MVVM.Base;
using System.Windows;
using System.Windows.Controls;
using OMS.UserControls.CrmInventoryOverview.Dialogs.QuickLotDialog;
using OMS.UserControls.SignalR;
using System.Windows.Threading;

namespace OMS.UserControls.CrmInventoryOverview.Dialogs
{
    /// <summary>
    /// Interaction logic for CrmInventorySetPriceDialogControl.xaml
    /// </summary>
    public partial class CrmInventorySetPriceDialogControl : View.Core.UserControls.Base.BaseChildControl
    {
        /// <summary>
        /// This is a BaseChildControl, not a dialog content type, and its XAML root is named
        /// window.
        /// </summary>
        public CrmInventorySetPriceDialogControl()
        {
            // Loads the XAML body, which is an empty Grid.
            this.InitializeComponent();
        }
    }
}
