namespace OMS.Shared.Common.Comparer.OrderLines
{
    /// <summary>
    /// Numbered from 1, so default(OrderLineChangeType), which is 0, matches no named member. Treat
    /// 0 as "not set".
    /// </summary>
    public enum OrderLineChangeType
    {
        QuantityChanged = 1,   //Кол-во элемента изменилось
        Added = 2,             //Элемент добавлен
        Removed = 3,           //Элемент удален
        Substituted = 4        //Элемент сменен на другой (замена свойства ItemId)
    }
}
