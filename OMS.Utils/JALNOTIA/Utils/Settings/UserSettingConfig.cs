/*
 * A serializable class that carries a single user flag, ViewAll.
 */
using System;

namespace OMS.Utils.Settings
{
    [Serializable]
    public class UserSettingConfig
    {
        public bool ViewAll { get; set; }
    }
}
