/*
 * Links a named driver to an optional user by id and name, with an inactive flag.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Dictionaries.Driver
{
    public class DriverDto : NameDto
    {
        public long? UserId { get; set; }

        public string UserName { get; set; }
        
        public bool IsInactive { get; set; }
    }
}
