using System.Collections.Generic;
using System.Linq;
using OMS.Domain.Models.Item;

namespace OMS.ViewModels.Item.List
{
    /// <summary>
    /// Decides which of the chosen item rows go to a channel sync: only saved rows (with an Id) are
    /// sent, and the sync is valid only when at least one such row is left.
    /// </summary>
    public class ChannelSyncCollectionDeterminant
    {
        public ChannelSyncCollectionDeterminant(IEnumerable<ItemListModel> models)
        {
            Ids = (models ?? Enumerable.Empty<ItemListModel>())
                .Where(x => x.Id.HasValue)
                .Select(x => x.Id.Value)
                .Distinct()
                .ToList();
        }

        public IList<long> Ids { get; }

        public bool IsValid => Ids.Count > 0;
    }
}
