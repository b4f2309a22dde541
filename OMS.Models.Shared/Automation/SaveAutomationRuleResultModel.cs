using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Automation
{
    /// <summary>
    /// Id of the saved rule comes from UIdModel.
    /// </summary>
    public class SaveAutomationRuleResultModel : UIdModel
    {
        public bool Success { get; set; } = true;

        /// <summary>
        /// Human-readable outcome for the client.
        /// </summary>
        public string Message { get; set; }
    }
}
