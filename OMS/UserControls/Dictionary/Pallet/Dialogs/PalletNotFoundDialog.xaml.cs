/*
 * Dialog content that loads its XAML and, once it is shown, puts keyboard focus in its search box.
 */
using OMS.Core.Base;
using OMS.Managers;
using OMS.Resources;
using OMS.View.Core.Controls.Dialog;
using System.Collections.Generic;
using System.Windows;

namespace OMS.UserControls.Dictionary.Pallet.Dialogs
{
    /// <summary>
    /// Interaction logic for PalletNotFoundDialog.xaml
    /// </summary>
    public partial class PalletNotFoundDialog : BaseDialogContent<object>
    {
        public PalletNotFoundDialog()
        {
            InitializeComponent();
            this.Loaded += PalletNotFoundDialog_Loaded;
        }

        private void PalletNotFoundDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // This runs on Loaded, because before then the box is not yet in a displayed visual
            // tree and cannot take focus.
            SearchTbx.Focus();
        }
    }
}
