/*
 * Carries the raw email body text that EmailManager returns unchanged.
 */
namespace OMS.Shared.Common.Managers.Email
{
  public class BodyModel
  {
    public string Body { get; set; }
  }
}
