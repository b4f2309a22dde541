/*
 * Contract that resolves an address line to a Geocode.GeocodeResult asynchronously and takes a
 * cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace OMS.Shared.Common.Managers.Address.Models.Interfaces;

public interface IGeocodeManager
{
    Task<Geocode.GeocodeResult> ResolveAsync(
        string addressLine,
        CancellationToken cancellationToken);
}
