/*
 * Supplies a close-confirmation message from resources with the application name filled in, and
 * makes closing this window close the application.
 */
using OMS.View.Core;
using OMS.View.Core.UserControls.Base;

namespace OMS.Windows;

public partial class UnLockWindow : BaseChildControl, ICloseConfirmationWindow
{
    public UnLockWindow()
    {
        InitializeComponent();
    }

    public string Message => string.Format(OMS.Resources.Dictionary.m_closeApplicationConfirmation, "SquidERP");

    public bool CloseApplication => true;
}
