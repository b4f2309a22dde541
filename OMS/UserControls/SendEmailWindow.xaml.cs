/*
 * Child control code-behind that only loads its XAML-defined layout.
 */
using System.Windows.Controls;
using OMS.View.Core.UserControls.Base;

namespace OMS.UserControls;

public partial class SendEmailWindow : BaseChildControl
{
    public SendEmailWindow()
    {
        InitializeComponent();
    }
}
