namespace OMS.Attributes
{
    /// <summary>
    /// How GreaterOrEqualsThanValueNumericRule compares the value with the opposite value.
    /// </summary>
    public enum ComparisonType
    {
        GreaterOrEqual
    }
}
