namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// The kind of production a flow of a production line does.
    /// </summary>
    public enum ProductionFlowType
    {
        None = 0,
        KnifeProduction = 1
    }
}
