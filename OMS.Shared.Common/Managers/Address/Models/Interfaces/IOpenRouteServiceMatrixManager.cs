/*
 * Contract that requests a distance matrix for latitude/longitude decimal tuples. The result comes
 * back asynchronously as a two-dimensional int array, and the call takes a cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace OMS.Shared.Common.Managers.Address.Models.Interfaces;

public interface IOpenRouteServiceMatrixManager
{
    Task<int[,]> GetDistanceMatrixAsync(
        IList<(decimal Latitude, decimal Longitude)> locations,
        CancellationToken cancellationToken);
}
