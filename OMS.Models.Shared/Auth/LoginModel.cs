/*
 * Email and password login request, with a version type and a flag to skip two-factor
 * authentication.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Auth
{
    public class LoginModel
    {
        public string Email { get; set; }

        public string Password { get; set; }

        public VersionType VersionType { get; set; }

        public bool SkipTwoFactorAuth { get; set; }

        /// <summary>
        /// Returns only Email, so the password never appears in the model's string form.
        /// </summary>
        public override string ToString()
        {
            return Email;
        }
    }
}
