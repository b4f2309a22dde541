/*
 * Window that switches its KioskPanel between compact and normal layouts as its width changes.
 * Each resize compares ActualWidth with MinWidth plus 200 and picks a state. A cached copy of the
 * last applied state makes KioskPanel.State change only on a real transition, not on every resize
 * event.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using OMS.Domain.Enums;
using OMS.View.Core.Windows.Base;
using OMS.Core;
using System.IO.Ports;
using Microsoft.Win32;
using OMS.CashRegister.Services;
using OMS.Domain;
using OMS.Core.Base;
using OMS.Quoting;
using OMS.Remote;
using OMS.View.Core.Windows;
using OMS.Client.Data;
using OMS.Server.ApiResponse.Shared;
using static OMS.View.Core.UserControls.Base.BaseChildControl;
using OMS.Models.Shared;
using OMS.Models.Shared.Orders;

namespace OMS.UserControls.Orders.SaleOrder.MirrorScreen;

/// <summary>
/// Interaction logic for MirrorScreenWindow.xaml
/// </summary>
public partial class MirrorScreenWindow : BaseWindow
{
    #region Private Properties

    /// <summary>
    /// Last state pushed to KioskPanel. It starts at the enum's default value, so the first resize
    /// sets KioskPanel.State only if the computed state differs from that default.
    /// </summary>
    ControlState _currentState;

    #endregion

    #region Constructors

    public MirrorScreenWindow()
    {
        InitializeComponent();

        // Subscribed after InitializeComponent so KioskPanel exists before the first resize can
        // reach it.
        SizeChanged += OnSizeChanged;
    }

    #endregion

    #region Methods

    private void OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
        // Example: with MinWidth 800, a width of 950 is under 1000 and gives Compact, while
        // exactly 1000 gives Normal.
        if (ActualWidth < MinWidth + 200)
        {
            if (_currentState != ControlState.Compact)
            {
                _currentState = ControlState.Compact;
                KioskPanel.State = ControlState.Compact;
            }
        }
        else
        {
            if (_currentState != ControlState.Normal)
            {
                _currentState = ControlState.Normal;
                KioskPanel.State = ControlState.Normal;
            }
        }
    }

    #endregion
}
