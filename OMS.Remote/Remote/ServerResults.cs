namespace OMS.Remote;

// Server answers that carry one value.

/// <summary>
/// A server answer carrying an entity.
/// </summary>
public class ServerEntityResult<T>
{
    public T EntityResult { get; set; }
}

/// <summary>
/// A server answer carrying a plain value.
/// </summary>
public class ServerModelResult<T>
{
    public T ModelResult { get; set; }
}
