namespace OMS.Models.Shared
{
    // Read by the code, not declared in the first commit.
    /// <summary>
    /// A looked-up value; Val is null when nothing was found.
    /// </summary>
    public class ValueResult<T>
    {
        public T Val { get; set; }
    }
}
