/*
 * Contract for sending an item update identified by a nullable item id.
 */
namespace OMS.Shared.Common.Interfaces.Items;

public interface IRecalculateItemRabbitProvider
{
    void SendUpdateItem(long? itemId);
}
