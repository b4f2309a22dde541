namespace OMS.Models.Shared
{
    /// <summary>
    /// A looked-up value; Val is null when nothing was found.
    /// </summary>
    public class ValueResult<T>
    {
        public T Val { get; set; }
    }
}
