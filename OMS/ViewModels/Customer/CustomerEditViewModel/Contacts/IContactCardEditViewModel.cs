using System.Threading.Tasks;
using OMS.Core.Base;

namespace OMS.ViewModels.Customer.CustomerEditViewModel.Contacts
{
	/// <summary>
	/// Represents interface for contact card (with multiple contacts) editing viewmodel.
	/// </summary>
	public interface IContactCardEditViewModel : IBaseViewModel
	{
		/// <summary>
		/// Determines whether the contact cards are shared between customers (if they didn't have them before).
		/// </summary>
		bool ShareContactCardsBetweenCustomers { get; }

		/// <summary>
		/// Adds new contact card (if customer doesn't have it) and its first contact.
		/// </summary>
		/// <param name="name">New contact card name.</param>
		Task<bool> AddNewContactCard(string name);
	}
}
