/*
 * Dialog content that loads its XAML and moves keyboard focus to the search box once shown.
 */
using OMS.View.Core.Controls.Dialog;
using System.Windows;
using System.Windows.Controls;

namespace OMS.UserControls.Items.Dialogs
{
    public partial class ItemNotFoundDialog : BaseDialogContent<object>
    {
        public ItemNotFoundDialog()
        {
            InitializeComponent();
            Loaded += ItemNotFoundDialog_Loaded;
        }

		/// <summary>
		/// Focus is set on Loaded because an element cannot take focus before it joins a visual
		/// tree.
		/// </summary>
		private void ItemNotFoundDialog_Loaded(object sender, RoutedEventArgs e)
		{
            SearchTbx.Focus();
		}
	}
}
