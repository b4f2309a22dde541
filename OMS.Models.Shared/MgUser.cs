/*
 * A user reduced to an optional id and a name, built empty or by copying both from any INameModel.
 */
using OMS.Shared.Common.Models;

namespace OMS.Models.Shared
{
    public class MgUser
    {
        public MgUser(INameModel user)
        {
            Id = user.Id;
            Name = user.Name;
        }

        public MgUser()
        { }

        #region Properties

        public long? Id { get; set; }

        public string Name { get; set; }

        #endregion
    }
}
