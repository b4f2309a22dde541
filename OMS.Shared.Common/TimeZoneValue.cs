namespace OMS.Shared.Common
{
    /// <summary>
    /// Plain holder. Nothing links Offset, Id and Title or checks their values.
    /// </summary>
    public class TimeZoneValue
    {
        //kind of duplicate for Microsoft time zone information, but a bit more convenient API
        public string Title { get; set; }

        public int Offset { get; set; }

        public string Id { get; set; }
    }
}
