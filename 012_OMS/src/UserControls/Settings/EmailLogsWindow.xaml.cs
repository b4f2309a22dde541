using OMS.View.Core.UserControls.Base;
using OMS.View.Core.Enum;
using System.Windows;

namespace OMS.UserControls.Settings;

public partial class EmailLogsWindow : BaseChildControl
{
    public EmailLogsWindow()
    {
        this.InitializeComponent();
    }
}
