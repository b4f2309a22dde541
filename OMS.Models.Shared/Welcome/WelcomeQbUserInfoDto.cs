/*
 * Holds an admin user name and password pair as two plain strings.
 */
namespace OMS.Models.Shared.Welcome
{
    public class WelcomeQbUserInfoDto
    {
        public string QbAdminUserName { get; set; }

        public string QbAdminPassword { get; set; }
    }
}
