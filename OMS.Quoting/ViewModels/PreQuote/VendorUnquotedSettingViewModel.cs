/*
 * Holds a vendor's id and name and a ShowUnquotedSoItems flag that can be true only while
 * IsEnabled is true. Map copies the vendor, and a null vendor leaves Vendor as it was.
 */
using MireDex.Client.Utils;
using OMS.Domain.Base;
using OMS.Models.Shared.Vendor;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;

namespace OMS.Quoting.ViewModels.PreQuote
{
    public class VendorUnquotedSettingViewModel : BaseViewModel
    {
        private NameModel _vendor;
        private bool _showUnquotedSoItems;
        private bool _isEnabled;

        public VendorUnquotedSettingViewModel(NavigationManager navigationManager,
            Messenger messenger,
            ViewParams viewParams) : base(navigationManager, messenger, viewParams)
        {
        }

        public NameModel Vendor
        {
            get => _vendor;
            set => SetProperty(() => Vendor, ref _vendor, value);
        }

        public bool ShowUnquotedSoItems
        {
            get => _showUnquotedSoItems;
            set
            {
                // Any attempt to turn the flag on while disabled is stored as false.
                if (!IsEnabled && value)
                {
                    value = false;
                }

                SetProperty(() => ShowUnquotedSoItems, ref _showUnquotedSoItems, value);
            }
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                // Disabling clears the flag: IsEnabled true with ShowUnquotedSoItems true, then
                // IsEnabled set to false, leaves the flag false. Enabling again does not turn the
                // flag back on.
                if (SetProperty(() => IsEnabled, ref _isEnabled, value) && !value)
                {
                    ShowUnquotedSoItems = false;
                }
            }
        }

        public void Map(VendorListDto vendor)
        {
            if (vendor != null)
            {
                Vendor = new NameModel
                {
                    Id = vendor.Id,
                    Name = vendor.Name,
                };
            }
        }
    }
}
