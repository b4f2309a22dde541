/*
 * One row in the work order list, wrapping its list DTO. The row keeps the shared work order
 * service so it can fetch its own jobs on demand through LoadJobs, which fills Jobs.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.WorkOrder.Simple;
using OMS.Remote.Services.Orders.WorkOrder;

namespace OMS.ViewModels.SaleOrder.SimpleWorkOrder;

public class SimpleWorkOrderListItemViewModel : NotificationObject<SimpleWorkOrderListDto>
{
    private readonly SimpleWorkOrderService _simpleWorkOrderService;


    private IList<SimpleWorkOrderJobListDto> _jobs;


    public SimpleWorkOrderListItemViewModel(SimpleWorkOrderListDto model, SimpleWorkOrderService simpleWorkOrderService)
    {
        _simpleWorkOrderService = simpleWorkOrderService;
        Model = model;
    }


    public IList<SimpleWorkOrderJobListDto> Jobs { get => _jobs; private set => _jobs = value; }

    public async Task LoadJobs()
    {
        // Id.Value throws InvalidOperationException when the model has no Id. The returned list
        // replaces Jobs wholesale rather than being merged.
        var jobs = await _simpleWorkOrderService.LoadSimpleWorkOrderJobs(Model.Id.Value);
        Jobs = jobs;
    }
}
