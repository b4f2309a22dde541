using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace OMS.ViewModels.BoxLabel.Loading
{
    /// <summary>
    /// Description: Loads APR numbers for assembly order items through reusable mobile data sources.
    /// </summary>
    public interface IAssemblyOrderAprLoader
    {
        /// <summary>
        /// Maps each assembly order item id to the APR numbers found for it, which may be several
        /// per item.
        /// </summary>
        Task<IDictionary<long, IList<string>>> Load(IList<long> assemblyOrderItemIds, CancellationToken cancellationToken = default(CancellationToken));
    }

    public interface IBoxLabelAprDataSource
    {
        /// <summary>
        /// Gives back flat rows; the loader groups them by item id.
        /// </summary>
        Task<IList<OMS.Models.Shared.ProductionRequest.AssemblyOrderItemProductionRequestDto>> LoadNumbersByAssemblyOrderItems(IList<long> assemblyOrderItemIds);
    }
}
