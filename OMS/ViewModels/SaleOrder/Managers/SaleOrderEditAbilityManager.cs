/*
 * Decides whether the current user may edit a sale order in three situations by combining company
 * settings with the user's roles. InitializeAsync must be awaited before any property is read,
 * because it loads the settings the getters depend on. Each getter first checks that the settings
 * are loaded. It returns true when the company setting permits the edit, and otherwise falls back
 * to whether the current user holds the matching role.
 */
using OMS.Core.Base.Security;
using OMS.Core.Providers;
using OMS.Models.Shared.Settings;
using OMS.Shared.Common.Enums;
using System;
using System.Threading.Tasks;

namespace OMS.ViewModels.SaleOrder.Managers
{
    public class SaleOrderEditAbilityManager
    {
        private readonly SecurityManager _securityManager;
        private readonly CompanySettingsProvider _companySettingsProvider;

        /// <summary>
        /// Stays null until InitializeAsync completes, and every getter throws
        /// InvalidOperationException while it is null.
        /// </summary>
        private CompanySettingsDto _companySettings;

        public SaleOrderEditAbilityManager(SecurityManager securityManager, CompanySettingsProvider companySettingsProvider)
        {
            _securityManager = securityManager;
            _companySettingsProvider = companySettingsProvider;
        }

        public async Task InitializeAsync()
        {
            _companySettings = await _companySettingsProvider.Get();
        }

        public bool CanEditSoWithLinkedPickOrder
        {
            get
            {
                CheckInitialization();

                // This setting is phrased as a prohibition, so it is negated: when it is off,
                // anyone may edit, and when it is on, only holders of the role may.
                if (!_companySettings.CantEditSoWithLinkedPickOrder)
                    return true;

                return HasCapability(UserRoles.EDIT_SO_WITH_LINKED_PICK_ORDER);
            }
        }

        public bool AllowEditSoIfDocumentsPrintOnTheShippingSchedule
        {
            get
            {
                CheckInitialization();

                // Here the setting is a permission, so true grants the edit without any role
                // check.
                if (_companySettings.AllowEditSoIfDocumentsPrintOnTheShippingSchedule)
                    return true;

                return HasCapability(UserRoles.EDIT_SO_IF_DOCUMENTS_PRINT_ON_THE_SHIPPING_SCHEDULE);
            }
        }

        public bool AllowEditSoIfDocumentsPrintOnRoutes
        {
            get
            {
                CheckInitialization();

                if (_companySettings.AllowEditSoIfDocumentsPrintOnRoutes)
                    return true;

                return HasCapability(UserRoles.EDIT_SO_IF_DOCUMENTS_PRINT_ON_ROUTES);
            }
        }

        private void CheckInitialization()
        {
            if (_companySettings == null)
                throw new InvalidOperationException($"{nameof(SaleOrderEditAbilityManager)} is not initialized. Call {nameof(InitializeAsync)}() before using this manager.");
        }

        /// <summary>
        /// Looks up the role in the current user's role collection.
        /// </summary>
        private bool HasCapability(UserRoles role)
        {
            return _securityManager.CurrentUser.Roles.Contains(role);
        }
    }
}
