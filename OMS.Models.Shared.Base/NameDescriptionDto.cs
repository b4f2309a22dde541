namespace OMS.Models.Shared.Base
{
    /// <summary>
    /// Name with free description text.
    /// </summary>
    public class NameDescriptionDto : NameDto
    {
        public string Description { get; set; }

        /// <summary>
        /// Set on a work order station whose tasks are setup tasks: completing such a task narrows
        /// the job's items to those it was done for.
        /// </summary>
        public bool IsSetupTask { get; set; }

        /// <summary>
        /// A placeholder entry of a picker list, one with no Id.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool IsEmptyItem => Id == null;
    }
}
