/*
 * Converts user data between remote DTOs and domain models: name references, user-type counters,
 * full user records, list rows, and a save contract going back. Each overload handles null input
 * in its own way, as noted on it. SMTP settings arrive as a nested object and are flattened onto
 * the user model. On the way out they are gathered again into a new nested object. The class holds
 * no state.
 */
using OMS.Domain.Base;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.User;
using OMS.Shared.Common.Enums;
using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Providers.Smtp;

namespace OMS.Remote.Mappers
{
    public class UserMapper
    {
        /// <summary>
        /// Returns null for a null DTO; otherwise the NameModel constructor builds the result from
        /// the DTO.
        /// </summary>
        public NameModel Map(NameDto dto)
        {
            if (dto == null) return null;

            return new NameModel(dto);
        }

        /// <summary>
        /// Never returns null: a null DTO yields a fresh UserCountersModel with default counts.
        /// </summary>
        public UserCountersModel Map(UserCountersDto dto)
        {
            if (dto == null) return new UserCountersModel();
            return new UserCountersModel
            {
                CustomersCount = dto.CustomersCount,
                InternalCount = dto.InternalCount,
                VendorsCount = dto.VendorsCount
            };
        }

        /// <summary>
        /// Null in gives null out. Active is the inverse of the contract's Deleted flag.
        /// </summary>
        public UserModel Map(UserDto contract)
        {
            if (contract == null) return null;

            var model = new UserModel
            {
                Id = contract.Id,
                Name = contract.Name,
                UserName = contract.UserName,
                Email = contract.Email,
                Phone = contract.Phone,
                Type = contract.UserType,
                CompanyRole = contract.CompanyRole,
                QuickAuthKey = contract.QuickAuthKey,
                Active = !contract.Deleted,
                IsSuperAdmin = contract.IsSuperAdmin,
                Warehouse = contract.Warehouse,
                Customer = contract.Customer,
                ThemeColorMode = contract.ThemeColorMode,
                AutoLogoutInterval = contract.AutoLogoutInterval,
                SupportTwoFactorAuth = contract.SupportTwoFactorAuth,
                DefaultTwoFactorSecurityMethod = contract.DefaultTwoFactorSecurityMethod,
                RoleGroups = contract.RoleGroups,
                SignatureText = contract.SignatureText,
                SignatureImageId = contract.SignatureImageId
            };

            // Without SMTP settings the user is returned early, and all SMTP fields on the model
            // keep their defaults.
            if (contract.SmtpSettings == null) return model;
            
            model.OverrideServerCompanySettings = contract.SmtpSettings.OverrideServerCompanySettings;
            model.OutboundEmail = contract.SmtpSettings.OutboundEmail;
            model.SmtpServer = contract.SmtpSettings.SmtpServer;
            model.SmtpPort = contract.SmtpSettings.SmtpPort;
            model.SmtpUsername = contract.SmtpSettings.SmtpUsername;
            model.SmtpPassword = contract.SmtpSettings.SmtpPassword;
            model.ImapServer = contract.SmtpSettings.ImapServer;
            model.ImapPort = contract.SmtpSettings.ImapPort;
            model.SmtpUseSsl = contract.SmtpSettings.SmtpUseSsl;
            model.SmtpAuthorizationMode = contract.SmtpSettings.SmtpAuthorizationMode;
            model.SmtpAuthorizationToken = contract.SmtpSettings.SmtpAuthorizationToken;

            return model;
        }

        /// <summary>
        /// IsSelected is true only for the row whose Id equals currentAssignedUserId. contract must
        /// not be null, since it has no guard.
        /// </summary>
        public UserListItemModel Map(UserListItemDto contract, long? currentAssignedUserId)
        {
            return new UserListItemModel
            {
                Id = contract.Id,
                Name = contract.Name,
                Email = contract.Email,
                WarehouseName = contract.WarehouseName,
                IsSelected = contract.Id == currentAssignedUserId
            };
        }

        /// <summary>
        /// Builds the contract used to save a user, and unlike the inbound overloads it has no null
        /// guard. A null Type becomes the enum's default value. Warehouse and customer become ids,
        /// and UserName and QuickAuthKey are not sent. Role groups without an Id are dropped, so
        /// ids 3, null, 7 give [3, 7]; null RoleGroups gives null. SmtpSettings is always created,
        /// even when every SMTP field is empty.
        /// </summary>
        public UserContract Map(UserModel model)
        {
            return new UserContract
            {
                Id = model.Id,
                Name = model.Name,
                Email = model.Email,
                Phone = model.Phone,
                Type = model.Type.GetValueOrDefault(),
                CompanyRole = model.CompanyRole,
                Active = model.Active,
                IsSuperAdmin = model.IsSuperAdmin,
                Password = model.Password,
                WarehouseId = model.Warehouse?.Id,
                CustomerId = model.Customer?.Id,
                AutoLogoutInterval = model.AutoLogoutInterval,
                ThemeColorMode = model.ThemeColorMode,
                SupportTwoFactorAuth = model.SupportTwoFactorAuth,
                SignatureText = model.SignatureText,
                SignatureImageId = model.SignatureImageId,
                DefaultTwoFactorSecurityMethod = model.DefaultTwoFactorSecurityMethod,
                RoleGroupIds = model.RoleGroups?.Where(x => x.Id.HasValue).Select(x => x.Id.Value).ToList(),
                SmtpSettings = new UserSmtpSettingsDto
                {
                    OverrideServerCompanySettings = model.OverrideServerCompanySettings,
                    OutboundEmail = model.OutboundEmail,
                    SmtpServer = model.SmtpServer,
                    SmtpPort = model.SmtpPort,
                    SmtpUsername = model.SmtpUsername,
                    SmtpPassword = model.SmtpPassword,
                    ImapServer = model.ImapServer,
                    ImapPort = model.ImapPort,
                    SmtpUseSsl = model.SmtpUseSsl,
                    SmtpAuthorizationMode = model.SmtpAuthorizationMode,
                    SmtpAuthorizationToken = model.SmtpAuthorizationToken,
                }
            };
        }

    }
}
