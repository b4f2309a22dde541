namespace OMS.ViewModels.Item;

/// <summary>
/// A named value offered in a list filter selector (for example "Low Safety Stock").
/// </summary>
public class ValueSelector<T>
{
    public ValueSelector(string name, T value)
    {
        Name = name;
        Value = value;
    }

    public string Name { get; }

    public T Value { get; }
}
