/*
 * Child control derived from BaseChildControl whose constructor only loads its markup layout.
 */
namespace OMS.UserControls.ContainerLoadTracking;

using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;

public partial class ContainerLoadTrackingListControl : BaseChildControl
{
    public ContainerLoadTrackingListControl()
    {
        InitializeComponent();
    }
}
