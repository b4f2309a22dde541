/*
 * Key-based login request, with a version type and an option to skip two-factor authentication.
 */
using OMS.Shared.Common.Enums;
using System;

namespace OMS.Models.Shared.Auth
{
    public class QuickLoginModel
    {
        public Guid Key { get; set; }

        public bool SkipTwoFactorAuth { get; set; }

        public VersionType VersionType { get; set; }
    }
}
