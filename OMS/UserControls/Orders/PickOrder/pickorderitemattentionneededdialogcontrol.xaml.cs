/*
 * Dialog content that derives from BaseDialogContent with object as its parameter type; the
 * constructor only loads its XAML markup through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;
using OMS.View.Core.Controls.Dialog;
using OMS.Utils;
using OMS.Utils.Extensions;

namespace OMS.UserControls.Orders.PickOrder
{
    /// <summary>
    /// Interaction logic for PickOrderItemAttentionNeededDialogControl.xaml
    /// </summary>
    public partial class PickOrderItemAttentionNeededDialogControl : BaseDialogContent<object>
    {
        public PickOrderItemAttentionNeededDialogControl()
        {
            InitializeComponent();
        }
    }
}
