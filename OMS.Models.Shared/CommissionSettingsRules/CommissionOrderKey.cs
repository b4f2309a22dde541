/*
 * Identifies a commission row by id, business object type and an optional sales rep. Value
 * equality covers all three, so it can serve as a dictionary or set key.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.CommissionSettingsRules
{
	public class CommissionOrderKey : IdTypeModel
	{
		public CommissionOrderKey()
		{
		}

		public CommissionOrderKey(long id, BusinessObjectType businessObjectType, long salesRepId)
				: base(id, businessObjectType)
		{
			this.SalesRepId = salesRepId;
		}


		public long? SalesRepId { get; set; }

		public override bool Equals(object obj)
		{
			if (obj is CommissionOrderKey keyObject)
				return this.Id == keyObject.Id &&
						this.BusinessObjectType == keyObject.BusinessObjectType &&
						keyObject.SalesRepId == this.SalesRepId;

			return false;
		}


		/// <summary>
		/// XOR of the three hashes. A null SalesRepId hashes to 0, and keys that are equal always
		/// hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			return this.Id.GetHashCode() ^
					this.BusinessObjectType.GetHashCode() ^
					this.SalesRepId.GetHashCode();
		}

	}
}
