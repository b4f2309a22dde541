namespace OMS.Models.Shared.Base
{
    /// <summary>
    /// Name with free description text.
    /// </summary>
    public class NameDescriptionDto : NameDto
    {
        public string Description { get; set; }

        /// <summary>
        /// A placeholder entry of a picker list, one with no Id.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool IsEmptyItem => Id == null;
    }
}
