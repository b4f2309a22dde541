/*
 * Dialog content that derives from BaseDialogContent with object as its parameter type; its only
 * code is a constructor that loads the paired XAML markup through InitializeComponent.
 */
using OMS.Models;
using OMS.Shared.Common;
using OMS.Shared.Common.Extensions;
using OMS.UserControls.Orders.PickOrder.Dialogs;
using OMS.Utils;
using OMS.View.Core.Controls.Dialog;
using OMS.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.LocationTags.Dialogs
{
    /// <summary>
    /// Interaction logic for LocationTagHistoryDialog.xaml
    /// </summary>
    public partial class LocationTagHistoryDialog : BaseDialogContent<object>
    {
        public LocationTagHistoryDialog()
        {
            InitializeComponent();
        }
    }
}
