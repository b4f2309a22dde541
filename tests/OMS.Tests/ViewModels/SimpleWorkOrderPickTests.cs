using System.Reflection;
using Flurl.Http;
using Flurl.Http.Newtonsoft;
using Flurl.Http.Testing;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.WorkOrder.AssemblyJob;
using OMS.Models.Shared.WorkOrder.Simple;
using OMS.Remote.Services.Orders.WorkOrder;
using OMS.Shared.Common.Enums;
using OMS.Tests.Remote;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.WorkOrder.Simple;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The simple work order editor's picks: a template applied to an order that exists, and a job row's assembly job.
/// </summary>
public class SimpleWorkOrderPickTests : IDisposable
{
    private const BindingFlags Hidden = BindingFlags.Instance | BindingFlags.NonPublic;
    private readonly HttpTest _http = new();

    public SimpleWorkOrderPickTests()
    {
        FlurlHttp.Clients.UseNewtonsoft();
    }

    public void Dispose() => _http.Dispose();

    [Fact]
    public async Task A_template_picked_on_a_saved_order_keeps_its_id_number_link_and_items()
    {
        var order = LaidViewModels.Lay<SimpleWorkOrderEditViewModel>();
        var item = new SimpleWorkOrderItemDto { Name = "Panel" };
        var saved = new SimpleWorkOrderDto { Id = 4, Number = "WO-4", LinkedToOrderId = 9, LinkedToOrderType = BusinessObjectType.SaleOrder, Jobs = [], Items = [item] };
        typeof(EditViewModel<SimpleWorkOrderDto>).GetField("_model", Hidden)!.SetValue(order, saved);
        order.Jobs = new();
        order.Items = new(new[] { new SimpleWorkOrderItemViewModel { Model = item } });
        typeof(SimpleWorkOrderEditViewModel).GetField("_simpleWorkOrderService", Hidden)!.SetValue(order, new SimpleWorkOrderService(RemoteServiceTests.Client("SimpleWorkOrderPickTests")));
        _http.RespondWith("{\"Model\":{\"Id\":30,\"Number\":\"T-30\",\"Name\":\"Deck\",\"Jobs\":[]}}");

        // The template's jobs are then laid by the container, which is not built here; the model is replaced before that.
        order.Template = new NameDescriptionDto { Id = 30, Name = "Deck" };
        for (var i = 0; i < 500 && order.Model == saved; i++)
            await Task.Delay(10);

        Assert.Equal((4L, "WO-4", 9L, BusinessObjectType.SaleOrder), (order.Model.Id, order.Model.Number, order.Model.LinkedToOrderId, order.Model.LinkedToOrderType));
        Assert.Same(item, Assert.Single(order.Model.Items));
    }

    [Fact]
    public async Task Another_assembly_job_picked_on_a_job_row_brings_that_job()
    {
        var job = LaidViewModels.Lay<SimpleWorkOrderJobViewModel>();
        typeof(EditViewModel<SimpleWorkOrderJobDto>).GetField("_model", Hidden)!.SetValue(job, new SimpleWorkOrderJobDto { Name = "Job 1" });
        job.Tasks = new();
        typeof(SimpleWorkOrderJobViewModel).GetField("_assemblyJobService", Hidden)!.SetValue(job, new AssemblyJobService(RemoteServiceTests.Client("SimpleWorkOrderPickTests")));
        _http.RespondWith("{\"Model\":{\"Id\":5,\"Name\":\"Framing\",\"Tasks\":[]}}");

        job.AssemblyJob = new AssemblyJobListDto { Id = 5, Name = "Framing" };
        for (var i = 0; i < 500 && job.Name == "Job 1"; i++)
            await Task.Delay(10);

        Assert.EndsWith("/AssemblyJob/Load", Assert.Single(_http.CallLog).Request.Url.Path);
        Assert.Equal("Framing", job.Name);
    }

    [Fact]
    public void Removing_the_selected_job_selects_a_job_the_order_keeps()
    {
        // Items moved to a job go to the selected one, which must be a job the order still saves.
        var order = LaidViewModels.Lay<SimpleWorkOrderEditViewModel>();
        var first = LaidViewModels.Lay<SimpleWorkOrderJobViewModel>();
        var second = LaidViewModels.Lay<SimpleWorkOrderJobViewModel>();
        order.Jobs = new QuietJobs([first, second]);
        order.SelectedJob = first;

        order.RemoveJob(first);

        Assert.True(order.SelectedJob == second, $"selected: {(order.SelectedJob == first ? "the removed job" : order.SelectedJob?.ToString() ?? "none")}");
    }

    /// <summary>The jobs, raising no change notice (the collection's own one names a WPF type, which does not load here).</summary>
    private class QuietJobs(IEnumerable<SimpleWorkOrderJobViewModel> jobs) : OMS.Utils.ObservableRangeCollection<SimpleWorkOrderJobViewModel>(jobs)
    {
        protected override void OnCollectionChanged(System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
        }
    }
}
