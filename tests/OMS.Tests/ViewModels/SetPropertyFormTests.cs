using System.Linq.Expressions;
using System.Reflection;
using OMS.Models.Shared.Warehouse;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.StartProductionPanel;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Managers;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The setters written <c>SetProperty(() => X, () => _x, value)</c> or <c>SetProperty(() => X, () => Model.X, value)</c>
/// store the value in the member that their second expression names, and raise the property.
/// </summary>
public class SetPropertyFormTests
{
    [Fact]
    public void StartProductionPanel_StoresTheValueInTheMemberItsSecondExpressionNames()
    {
        // The constructor's parameter types need WPF, which does not load here; the fields its setters use are laid as
        // the constructor lays them.
        var panel = LaidViewModels.Lay<StartProductionPanelViewModel>();
        var raised = new List<string>();
        panel.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

        panel.BatchNumber = "B-7";

        Assert.Equal("B-7", panel.BatchNumber);
        Assert.Contains(nameof(panel.BatchNumber), raised);

        // The model form, SetProperty(() => X, () => Model.X, value), as ItemReceiptViewModel's setters write it; their
        // classes declare WPF-typed properties, which expressions over them cannot read here, so it is run on the panel.
        raised.Clear();
        var model = new WarehouseDto();
        var setProperty = typeof(ValidationViewModel).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
            .Single(method => method.Name == "SetProperty" && method.IsGenericMethodDefinition && method.GetParameters() is var parameters
                && parameters.Length == 5 && parameters[1].ParameterType.IsGenericType && parameters[1].ParameterType.GetGenericTypeDefinition() == typeof(Expression<>))
            .MakeGenericMethod(typeof(string));

        setProperty.Invoke(panel, [(Expression<Func<string>>)(() => panel.BatchNumber), (Expression<Func<string>>)(() => model.Name), "Main", false, false]);

        Assert.Equal("Main", model.Name);
        Assert.Contains(nameof(panel.BatchNumber), raised);
    }

    /// <summary>
    /// A view model released from the first commit's SuppressViewModelManager shows what it loaded while suspended: a property
    /// written meanwhile reaches a PropertyChanged listener after the release (by its name, or as all properties).
    /// </summary>
    [Fact]
    public void A_view_model_released_from_suppression_raises_what_was_written_meanwhile()
    {
        var (manager, panel, raised) = (new SuppressViewModelManager(), LaidViewModels.Lay<StartProductionPanelViewModel>(), new List<string>());
        panel.PropertyChanged += (_, e) => raised.Add(e.PropertyName);
        manager.AddSuppressedViewModel(panel);
        panel.BatchNumber = "B-7";

        manager.ReleaseSuppressedViewModels();

        Assert.Contains(raised, name => string.IsNullOrEmpty(name) || name == nameof(panel.BatchNumber));
    }
}
