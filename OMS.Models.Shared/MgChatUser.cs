/*
 * A chat user: an MgUser plus the time it last read.
 */
using System;

namespace OMS.Models.Shared
{
    public class MgChatUser : MgUser
    {
        public MgChatUser()
        { }

        /// <summary>
        /// Copies only the id and name from the given user; LastReadAt stays null.
        /// </summary>
        public MgChatUser(MgUser user)
        {
            Id = user.Id;
            Name = user.Name;
        }

        #region Properties

        public DateTime? LastReadAt { get; set; }

        #endregion
    }
}
