namespace OMS.Domain.Models.Customer
{
    /// <summary>
    /// The id of the record to delete and whether its orders and its contacts go with it.
    /// </summary>
    public class ModelDeleteInfo<T>(T id, bool deleteOrders, bool deleteContacts)
    {
        public T Id { get; } = id;

        public bool DeleteOrders { get; } = deleteOrders;

        public bool DeleteContacts { get; } = deleteContacts;
    }
}
