/*
 * A request to create a login handoff from an identity token string.
 */
namespace OMS.Models.Shared.EmailAddin
{
    public class CreateLoginHandoffModel
    {
        public string IdToken { get; set; }
    }
}
