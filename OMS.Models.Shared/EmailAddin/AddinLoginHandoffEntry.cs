/*
 * A handoff record holding its status, token and minter email.
 */
namespace OMS.Models.Shared.EmailAddin
{
   
    public class AddinLoginHandoffEntry
    {
        public AddinLoginHandoffStatus Status { get; set; }
        public string Token { get; set; }
        public string MinterEmail { get; set; }
    }
}
