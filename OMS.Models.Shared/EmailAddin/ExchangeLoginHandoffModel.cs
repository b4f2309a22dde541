/*
 * A request to exchange a handoff code, accompanied by an identity token.
 */
namespace OMS.Models.Shared.EmailAddin
{
    public class ExchangeLoginHandoffModel
    {
        public string Code { get; set; }
        public string IdToken { get; set; }
    }
}
