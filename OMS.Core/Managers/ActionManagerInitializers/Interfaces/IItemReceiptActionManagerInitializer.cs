/*
 * Builds int/string pairs for one item receipt item synchronously, taking no status values.
 */
using OMS.Models.Shared;
using OMS.Shared.Common.Enums.ActionsManager;

namespace OMS.Core.Managers.ActionManagerInitializers.Interfaces;

public interface IItemReceiptActionManagerInitializer
{
	List<KeyValuePair<int, string>> InitializeOrderItems(long orderItemId, ActionType actionType, IEnumerable<ConnectedObjectDto> connectedObjects);
}
