namespace OMS.View.Core.Behaviors
{
    /// <summary>How CollectionVisibilityDataTrigger compares the bound collection with its Values.</summary>
    public enum CollectionComparisonConditionType
    {
        Or,
        And
    }
}
