namespace OMS.Models.Shared.Base
{
    /// <summary>
    /// Name with free description text.
    /// </summary>
    public class NameDescriptionDto : NameDto
    {
        public string Description { get; set; }
    }
}
