/*
 * Contract that requests directions through a list of latitude/longitude decimal tuples. It
 * returns a GoogleDirectionsResult asynchronously and takes a cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace OMS.Shared.Common.Managers.Address.Models.Interfaces;

public interface IGoogleDirectionsManager
{
    Task<GoogleDirectionsResult> GetDirectionsAsync(
        IList<(decimal Latitude, decimal Longitude)> points,
        CancellationToken cancellationToken);
}
