/*
 * Declares two dialog calls that each return a bool result.
 */
namespace OMS.Core.Managers.Interfaces;

public interface ISendEmailManager
{
	bool ShowSendEmailDialog();
	bool ShowSendInviteCustomerEmailDialog();
}
