/*
 * Closes the Popup this control sits in when the user releases the left mouse button over it or
 * clicks its button. Both handlers share one close routine.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using OMS.View.Core.Extensions;

namespace OMS.UserControls.LandedCost;

public partial class LandedCostItemInfoControl
{
    public LandedCostItemInfoControl() => InitializeComponent();
    
    private void UIElement_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e) => ClosePopup();

    private void ButtonBase_OnClick(object sender, RoutedEventArgs e) => ClosePopup();
    
    private void ClosePopup()
    {
        var popup = this.FindParentEx<Popup>();
        // If no Popup is found the call does nothing, so the control also works outside a popup.
        if (popup != null)
            popup.IsOpen = false;
    }

}
