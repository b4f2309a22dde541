/*
 * Contract that derives a sales-rep filter restriction from a security manager.
 */
using OMS.Core.Base.Security;

namespace OMS.Helpers.Security
{
	public interface ISalesRepFilterRestrictionHelper
	{
		SalesRepFilterRestriction Resolve(SecurityManager securityManager);
	}
}
