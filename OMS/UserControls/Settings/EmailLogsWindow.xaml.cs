/*
 * Same pattern: a BaseChildControl subclass whose constructor just builds its XAML-declared
 * content.
 */
using OMS.View.Core.UserControls.Base;
using System.Windows;

namespace OMS.UserControls.Settings;

public partial class EmailLogsWindow : BaseChildControl
{
    public EmailLogsWindow()
    {
        this.InitializeComponent();
    }
}
