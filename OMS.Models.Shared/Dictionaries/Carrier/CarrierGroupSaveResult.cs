/*
 * Outcome of saving a carrier group, built through two factory methods.
 */
namespace OMS.Models.Shared.Dictionaries.Carrier
{
    public class CarrierGroupSaveResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public CarrierGroupDto CarrierGroup { get; set; }

        /// <summary>
        /// Marks success and carries the saved group. Message stays null.
        /// </summary>
        public static CarrierGroupSaveResult Saved(CarrierGroupDto carrierGroup)
        {
            return new CarrierGroupSaveResult { Success = true, CarrierGroup = carrierGroup };
        }

        /// <summary>
        /// Marks failure and carries a message. CarrierGroup stays null, so reading it without
        /// checking Success can yield null.
        /// </summary>
        public static CarrierGroupSaveResult Rejected(string message)
        {
            return new CarrierGroupSaveResult { Success = false, Message = message };
        }
    }
}
