using OMS.Models.Shared.Dictionaries.OrderChecklist;

namespace OMS.Models.Shared.Interfaces
{
    /// <summary>
    /// Shows the required checklist in a grid.
    /// </summary>
    public interface IRequiredChecklist
    {
        /// <summary>
        /// Id and Number identify the order that the checklist belongs to.
        /// </summary>
        long? Id { get; }

        string Number { get;  }

        OrderChecklistDto OrderChecklist { get; }
    }
}
