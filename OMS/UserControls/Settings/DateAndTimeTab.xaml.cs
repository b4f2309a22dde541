/*
 * Settings tab control whose constructor only loads its XAML-defined content.
 */
using System.Windows.Controls;

namespace OMS.UserControls.Settings;

public partial class DateAndTimeTab : UserControl
{
    public DateAndTimeTab()
    {
        this.InitializeComponent();
    }
}
