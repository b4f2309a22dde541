/*
 * Gates startup on a locally stored activation record. EnsureValid loops: it reads the JSON record
 * from the user's local application data and accepts it when its key matches TestKey and fewer
 * than ValidDays days have passed since ActivatedAt. Otherwise it prompts through AskKey. A
 * matching entry rewrites the record with the current time and the loop checks it again, a wrong
 * entry shows an error and prompts again, and closing the prompt returns false. Read treats a
 * missing or unreadable file as no record.
 */
using System.IO;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;

namespace Oms.Desktop;

internal static class LicenseManager
{
    internal const string TestKey = "OMS-TEST-5550100199-2026";
    private const int ValidDays = 30;
    private const string Contact = "5550100199";
    private static string PathName => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "OmsDesktop", "license.json");

    internal static bool EnsureValid(Window owner)
    {
        while (true)
        {
            var license = Read();
            // Key comparison ignores case, so a record holding the key in lower case still passes.
            if (license is not null && string.Equals(license.Key, TestKey, StringComparison.OrdinalIgnoreCase))
            {
                var expires = license.ActivatedAt.AddDays(ValidDays);
                var remaining = (expires - DateTimeOffset.Now).TotalDays;
                if (remaining > 0)
                {
                    // Worked example: activated 28.5 days ago gives remaining 1.5, so the warning
                    // appears and Math.Ceiling reports 2 day(s); at 2.5 days left no warning is
                    // shown.
                    if (remaining <= 2)
                    {
                        Show(owner, $"The OMS key will expire in {Math.Ceiling(remaining)} day(s). Contact {Contact} to renew.", "OMS key expiry warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                    }
                    return true;
                }
            }

            // A record with a different key falls through here too and gets the expired wording,
            // because only a null record gets the first message.
            var message = license is null ? "Enter the test key to activate OMS." : "The OMS key has expired. Enter a renewal key.";
            var entered = AskKey(owner, message);
            if (entered is null)
            {
                return false;
            }
            if (!string.Equals(entered.Trim(), TestKey, StringComparison.OrdinalIgnoreCase))
            {
                Show(owner, "Invalid key. Contact the developer for a test key.", "OMS activation", MessageBoxButton.OK, MessageBoxImage.Error);
                // Loops back to the prompt, so the user can retry until they enter the key or
                // close the dialog.
                continue;
            }
            // Writing a fresh ActivatedAt restarts the 30-day window. The loop then reads the file
            // back, and that read must succeed before true is returned.
            Directory.CreateDirectory(Path.GetDirectoryName(PathName)!);
            File.WriteAllText(PathName, JsonSerializer.Serialize(new LicenseState(TestKey, DateTimeOffset.Now), new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    private static LicenseState? Read()
    {
        // Any exception, including malformed JSON, is swallowed and yields null, which makes
        // EnsureValid ask for the key as if none were stored.
        try { return File.Exists(PathName) ? JsonSerializer.Deserialize<LicenseState>(File.ReadAllText(PathName)) : null; }
        catch { return null; }
    }

    /// <summary>
    /// WPF's owner overload refuses a null window, so a message without an owner is shown on its own.
    /// </summary>
    private static void Show(Window owner, string text, string caption, MessageBoxButton button, MessageBoxImage image)
    {
        if (owner is null) MessageBox.Show(text, caption, button, image);
        else MessageBox.Show(owner, text, caption, button, image);
    }

    private static string? AskKey(Window owner, string message)
    {
        var dialog = new Window { Title = "OMS activation", Width = 470, Height = 190, WindowStartupLocation = WindowStartupLocation.CenterOwner, ResizeMode = ResizeMode.NoResize };
        // WPF throws when Owner is set to a window that has never been shown, so a hidden owner is
        // left unset.
        if (owner is not null && owner.IsVisible)
        {
            dialog.Owner = owner;
        }
        var panel = new StackPanel { Margin = new Thickness(18) };
        panel.Children.Add(new TextBlock { Text = message, TextWrapping = TextWrapping.Wrap });
        var input = new TextBox { Margin = new Thickness(0, 12, 0, 12), Padding = new Thickness(7) };
        panel.Children.Add(input);
        var button = new Button { Content = "Activate", Padding = new Thickness(18, 5, 18, 5), HorizontalAlignment = HorizontalAlignment.Right, IsDefault = true };
        panel.Children.Add(button);
        dialog.Content = panel;
        // Only the button sets DialogResult true; closing the window any other way makes
        // ShowDialog return false, and AskKey returns null, which EnsureValid treats as cancel.
        button.Click += (_, _) => dialog.DialogResult = true;
        dialog.Loaded += (_, _) => input.Focus();
        return dialog.ShowDialog() == true ? input.Text : null;
    }
    private sealed record LicenseState(string Key, DateTimeOffset ActivatedAt);
}
