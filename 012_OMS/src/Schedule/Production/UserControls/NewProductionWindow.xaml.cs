using System.Net.NetworkInformation;
using OMS.Core.Services.ProcessManagement;
using OMS.Models.Schedule.Production.ReadModels;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.ProductionWindow.Grid.Models;
using OMS.Shared.Common.Api.Contracts.Modules.ProductionSchedule.Management;
using OMS.Utils.Extensions.Collections;
using OMS.Utils.Extensions.Types;
using OMS.Utils.Helpers;
using OMS.Utils.Models.Logic;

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
