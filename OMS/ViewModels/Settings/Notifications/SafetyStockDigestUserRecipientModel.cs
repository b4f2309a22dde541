/*
 * Holds one user as a safety stock digest recipient. HasEmail is false when UserEmail is null,
 * empty or whitespace, and Email is a bindable opt-in flag.
 */
using System.Linq.Expressions;
using MireDex.Client.ViewModels;

namespace OMS.ViewModels.Settings.Notifications;

public class SafetyStockDigestUserRecipientModel : NotificationObject
{
    private bool _email;

    public long UserId { get; set; }
    public string UserName { get; set; }
    public string? UserEmail { get; set; }

    public bool HasEmail => !string.IsNullOrWhiteSpace(UserEmail);

    public bool Email { get => _email; set => SetProperty(ref _email, value); }
}
