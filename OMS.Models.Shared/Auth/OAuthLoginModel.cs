/*
 * External sign-in request that carries an identity token and a version type.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Auth
{
    public class OAuthLoginModel
    {
        public string IdToken { get; set; }

        public VersionType VersionType { get; set; }
    }
}
