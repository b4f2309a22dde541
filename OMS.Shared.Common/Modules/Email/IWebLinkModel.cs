/*
 * Model that carries one web link string.
 */
namespace OMS.Shared.Common.Modules.Email;

public interface IWebLinkModel
{
    string WebLink { get; set; }
}
