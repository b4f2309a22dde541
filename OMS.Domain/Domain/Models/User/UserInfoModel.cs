using OMS.Shared.Common.Enums;

namespace OMS.Domain.Models.User;

/// <summary>
/// The signed-in user's information the order screens read: their order print preferences.
/// </summary>
public class UserInfoModel
{
    public UserOrderPreferencesModel OrderPreferences { get; set; }
}

/// <summary>
/// The user's print choices for orders; a null value means the user has made no choice.
/// </summary>
public class UserOrderPreferencesModel
{
    public bool? UserPrintCurrencyValue { get; set; }

    public OrderPrintAction? UserDefaultPrintValue { get; set; }

    public QuickPrintAction? UserDefaultQuickPrintValue { get; set; }
}

/// <summary>
/// The print preferences resolved for one print type.
/// </summary>
public class UserPrintPreferencesModel
{
    public PrintType PrintType { get; set; }

    public bool PrintCurrency { get; set; }

    public OrderPrintAction OrderPrintAction { get; set; }
}
