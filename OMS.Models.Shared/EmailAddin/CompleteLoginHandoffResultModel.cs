/*
 * A completion reply: whether the handoff completed, plus a minter email hint.
 */
namespace OMS.Models.Shared.EmailAddin
{
    public class CompleteLoginHandoffResultModel
    {
        public bool Completed { get; set; }
        public string MinterEmailHint { get; set; }
    }
}
