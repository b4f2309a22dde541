using OMS.Models.Shared.Base.Filter;


namespace OMS.Domain.Models.Filter
{
    /// <summary>
    /// Class to store Search criteria for ticket
    /// </summary>
    public class TicketTemplateFilterModel : BaseFilter
    {

        /// <summary>
        /// Gets or sets the ticket name
        /// </summary>
        /// <value>
        /// ticket name
        /// </value>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the ticket type
        /// </summary>
        /// <value>
        /// ticket type
        /// </value>
        public int? Type { get; set; }

    }
}
