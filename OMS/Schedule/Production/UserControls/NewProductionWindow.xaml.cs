using System.Net.NetworkInformation;
using OMS.Utils.Helpers;

namespace OMS.Schedule.Production.UserControls;

/// <summary>
/// Interaction logic for NewProductionWindow.xaml
/// </summary>
public partial class NewProductionWindow
{
    /// <summary>
    /// The constructor just builds the XAML tree. Grid and scheduling behaviour lives elsewhere, so
    /// this code-behind holds no state that other code has to keep in step.
    /// </summary>
    public NewProductionWindow()
    {
        InitializeComponent();

    }

}
