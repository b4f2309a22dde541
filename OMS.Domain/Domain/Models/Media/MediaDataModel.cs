namespace OMS.Domain.Models.Media
{
    /// <summary>
    /// A stored image or file, given by its path.
    /// </summary>
    public class MediaDataModel
    {
        public string Path { get; set; }
    }
}
