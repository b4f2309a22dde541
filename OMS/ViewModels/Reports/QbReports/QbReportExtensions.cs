using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Win32;
using OMS.Core.Managers;
using OMS.View.Core.Controls.Notification;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Locators;

namespace OMS.ViewModels.Reports.QbReports
{
    /// <summary>
    /// What the user did that a notification tells of.
    /// </summary>
    public enum NotificationAction
    {
        Download = 0,
    }

    /// <summary>
    /// Texts of the QuickBooks report screens (read from the key names).
    /// </summary>
    public static class ApplicationLocalizations
    {
        public const string DownloadFileEntityName = "File";
        public const string DownloadSuccess = "The file was downloaded.";
        public const string InvoicesReSyncMessage = "Re-sync the selected records with QuickBooks? This may take a while.";
    }

    public static class QbReportExtensions
    {
        /// <summary>
        /// Shows the notification of the finished action: the title and the message, as a
        /// success, warning, error or information notice. The notice closes by itself; autoHide
        /// does not change that.
        /// </summary>
        public static void InvokeNotify(this SyncEntityManager syncEntityManager, string title, string message, NotificationType type,
            NotificationAction action, bool autoHide)
        {
            var notifications = DependencyLocatorBase.Resolve<ISendNotificationManager>();
            var text = $"{title}: {message}";

            switch (type)
            {
                case NotificationType.Success:
                    notifications.Success(text);
                    break;
                case NotificationType.Warning:
                    notifications.Warning(text);
                    break;
                case NotificationType.Error:
                    notifications.Error(text);
                    break;
                default:
                    notifications.Info(text);
                    break;
            }
        }

        /// <summary>
        /// Shows the dialog and opens the chosen file for writing (an existing one is replaced);
        /// null when the user cancels.
        /// </summary>
        public static Task<Stream> OpenFileAsync(this SaveFileDialog dialog)
        {
            return Task.FromResult(dialog.ShowDialog() == true ? (Stream)new FileStream(dialog.FileName, FileMode.Create, FileAccess.Write) : null);
        }
    }

    /// <summary>
    /// The columns of a QuickBooks report screen as the server knows them: the server controller
    /// the report's calls go to.
    /// </summary>
    public class ReportColumnDefinitions
    {
        private readonly string _controllerName;

        public ReportColumnDefinitions(string controllerName)
        {
            _controllerName = controllerName;
        }

        public string GetControllerName() => _controllerName;
    }

    /// <summary>
    /// Names of report types as the user reads them.
    /// </summary>
    public static class ReflectionHelper
    {
        /// <summary>
        /// The type's name without its namespace and "Dto" ending, in words: e.g.
        /// "OMS.Models.QbVendorListDto" gives "Qb Vendor List".
        /// </summary>
        public static string GetName(string typeName)
        {
            var name = typeName?.Substring(typeName.LastIndexOf('.') + 1) ?? string.Empty;
            if (name.EndsWith("Dto", StringComparison.Ordinal))
                name = name[..^3];

            var words = new System.Text.StringBuilder();
            for (var i = 0; i < name.Length; i++)
            {
                if (i > 0 && char.IsUpper(name[i]) && !char.IsUpper(name[i - 1]))
                    words.Append(' ');
                words.Append(name[i]);
            }

            return words.ToString();
        }
    }
}
