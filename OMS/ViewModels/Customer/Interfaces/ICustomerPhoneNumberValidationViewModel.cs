namespace OMS.ViewModels.Customer.Interfaces
{
	public interface ICustomerPhoneNumberValidationViewModel
	{
		/// <summary>
		/// Null for a customer not yet saved.
		/// </summary>
		long? Id { get; }

		/// <summary>
		/// Checks if phone number is real.
		/// </summary>
		void CheckPhoneNumberValidation();

		void RaiseCanExecuteChanged();
	}
}
