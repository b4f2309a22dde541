/*
 * Code-behind for a BaseChildControl whose constructor only loads its XAML layout.
 */
using MireDex.Common.Extensions;
using OMS.View.Core.UserControls.Base;

namespace OMS.Quoting.UserControls.RequestedItems
{
    public partial class RequestedItemsEditWindow : BaseChildControl
    {
        public RequestedItemsEditWindow()
        {
            InitializeComponent();
        }
    }
}
