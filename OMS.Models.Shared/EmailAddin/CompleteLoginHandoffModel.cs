/*
 * A completion request carrying a handoff code and a consent confirmation flag.
 */
namespace OMS.Models.Shared.EmailAddin
{
    public class CompleteLoginHandoffModel
    {
        public string Code { get; set; }
        public bool ConsentConfirmed { get; set; }
    }
}
