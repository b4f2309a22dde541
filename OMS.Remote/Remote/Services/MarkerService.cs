/*
 * Wraps marker lookups in POST requests to the "Marker" root segment of the injected HTTP client.
 * Each method posts one request body and unwraps the reply. The list calls copy the reply's List
 * into a new list. The dimension lookup hands back the posted result as it is.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Markers;
using OMS.Models.Shared.Markers.Params;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Remote.Services
{
    public class MarkerService
    {
        private readonly HttpApiClient _httpClient;

        public MarkerService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            // Every method below passes only an action name, so this root segment has to be set
            // before the first request is made.
            _httpClient.SetRootSegments("Marker");
        }
        
        public async Task<IList<MarkerShortDto>> SearchShortMarkers(MarkerFilter filter)
        {
            // The action string comes from nameof, so renaming this method, or any other
            // nameof-named method here, changes the action passed to the client.
            return (await _httpClient.PostList<MarkerFilter, MarkerShortDto>(nameof(SearchShortMarkers), filter)).List.ToList();
        }

        public async Task<IList<MarkerShortDto>> SearchForItemSetItem(MarkerFilter filter)
        {
            return (await _httpClient.PostList<MarkerFilter, MarkerShortDto>(nameof(SearchForItemSetItem), filter)).List.ToList();
        }

        public async Task<IList<MarkerShortDto>> LoadForItemSetItems(long markerId, IList<long> itemSetItemIds)
        {
            // The marker id and the set item ids travel together in one body; a null id list is
            // passed on as null rather than replaced with an empty one.
            var d = new LoadMarkersForItemSetItemsModel()
            {
                MarkerId = markerId,
                ItemSetItemIds = itemSetItemIds
            };

            return (await _httpClient.PostList<LoadMarkersForItemSetItemsModel, MarkerShortDto>(nameof(LoadForItemSetItems), d)).List.ToList();
        }

        public async Task<long?> LoadDefaultForSetsMarkerDimensionId(IList<long> itemIds)
        {
            // The result type is nullable, so a reply without a dimension id comes back as null
            // rather than a default of zero.
            return await _httpClient.Post<IdsModel, long?>(nameof(LoadDefaultForSetsMarkerDimensionId), new IdsModel()
            {
                Ids = itemIds
            });
        }

        /// <summary>
        /// The default marker style of each given set item, keyed by the set item's id; items
        /// without one are left out of the reply.
        /// </summary>
        public async Task<IList<OMS.Models.Shared.Item.ItemSetItem.ItemSetItemMarkerStyle>> LoadDefaultForSetsMarkerStyle(IList<long> itemIds)
        {
            return (await _httpClient.PostList<IdsModel, OMS.Models.Shared.Item.ItemSetItem.ItemSetItemMarkerStyle>(nameof(LoadDefaultForSetsMarkerStyle), new IdsModel()
            {
                Ids = itemIds
            })).List.ToList();
        }
    }
}
