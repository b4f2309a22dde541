/*
 * Base access setting with id, name and default flag; Block and Unblock do nothing unless a
 * subclass overrides them.
 */
namespace OMS.Models.Shared.Payment.Merchant.Settings
{
    public class MerchantAccessSettingShortModel
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public bool Default { get; set; }

        public virtual void Block()
        {
        }

        public virtual void Unblock()
        {
        }
    }
}
