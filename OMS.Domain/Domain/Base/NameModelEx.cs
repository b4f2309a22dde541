namespace OMS.Domain.Base
{
    /// <summary>
    /// A name typed by the user (e.g. in a lookup) for a record still to be created.
    /// </summary>
    public class NameModelEx : NameModel
    {
        public NameModelEx(string name)
        {
            Name = name;
        }
    }
}
