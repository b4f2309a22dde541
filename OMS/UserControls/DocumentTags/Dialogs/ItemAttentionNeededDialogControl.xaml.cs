/*
 * Code-behind that only loads the dialog's XAML layout; no logic here.
 */
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls.DocumentTags.Dialogs
{
    public partial class ItemAttentionNeededDialogControl : BaseChildControl
    {
        public ItemAttentionNeededDialogControl()
        {
            this.InitializeComponent();
        }
    }
}
