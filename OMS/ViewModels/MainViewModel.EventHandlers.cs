/*
 * Reacts, for the main window, to what the rest of the app raises: hub notifications and incoming
 * calls become toasts, alert providers update the counters and flags the menu binds to, and
 * settings, user, warehouse and permission changes recompute auto-logout and which menu sections
 * are visible. AttachEvents subscribes to the security manager, the alert providers, the version
 * checker, the HTTP error manager and global WPF input, and DestroyInternal undoes those
 * subscriptions and stops the timers. The timers are kept in fields and created or torn down only
 * through UpdateAutoLogoutSettings, StopTimer and StopAutoLogOffTimer. Every mouse-button or key
 * press stamps _lastCheckAutoLogOffTime, and the auto-logoff tick compares that stamp with
 * AutoLogoutInterval to lock the screen. Logging out, locking and the global user-logout event
 * each end in the login window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.VisualStudio.Threading;
using MireDex.Client.Commands;
using NLog;
using OMS.Core.Base;
using OMS.Core.Providers.CheckLastVersion;
using OMS.Core.Providers.CheckLastVersion.Models;
using OMS.Core.Providers.SaleOrder;
using OMS.Core.Providers.SaleOrder.Models;
using OMS.Core.Providers.UserTask;
using OMS.Core.Providers.UserTask.Models;
using OMS.Domain.Enums;
using OMS.Domain.Models.ItemReceipt;
using OMS.Domain.Models.User;
using OMS.Measurements;
using OMS.Models.Shared;
using OMS.Models.Shared.Enums;
using OMS.Models.Shared.Hubs;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Models.Shared.Notification;
using OMS.Models.Shared.Security;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Warehouse;
using OMS.Server.ApiResponse;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Notification;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Modules;
using OMS.UnitOfMeasure;
using OMS.Utils.Events;
using OMS.Utils.Extensions;
using OMS.Utils.Helpers.Messenger;
using OMS.Utils.Helpers;
using OMS.View.Core.Helpers.Settings;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Notification;
using OMS.Windows;
using OMS.Managers;

namespace OMS.ViewModels
{
	public partial class MainViewModel : BaseViewModel
	{
		/// <summary>
		/// Every hub notification bumps the unread counter and lights the alert. A rich toast is
		/// built only when the payload carries workflow, task or tag data, and anything else
		/// becomes a plain info message.
		/// </summary>
		private async Task OnUserNotificationReceived(UserNotificationHubModel model)
		{
			UnreadNotificationsCount++;
			UnreadNotificationAlert = true;

			if (model.WorkflowData != null || model.UserTaskData != null || model.TagData != null)
			{
				if (model.WorkflowData != null)
				{
					// The workflow timestamp is converted to local time in place on the incoming
					// model, so the toast shows local time.
					model.WorkflowData.Timestamp = _timeZoneHelper.GetLocalTime(model.WorkflowData.Timestamp);
				}

				var notificationModel = new UserNotificationDto
				{
					Message = model.Message,
					WorkflowData = model.WorkflowData,
					UserTaskData = model.UserTaskData,
					TagData = model.TagData,
					Category = (UserNotificationCategory)model.Category,
					ReferenceName = model.ReferenceName,
					ReferenceType = model.ReferenceType,
					ReferenceId = model.ReferenceId,
					CreateDate = DateTime.Now
				};

				var viewModel = new NotificationItemViewModel
				{
					Model = notificationModel
				};

				// The toast is clickable only for a task notification. For example, TaskId 42
				// gives an action that opens task 42 in the web portal, while a missing task or
				// TaskId 0 leaves the toast without a click action.
				Action action = null;

				var taskId = model.UserTaskData?.TaskId ?? 0L;
				if (taskId > 0)
				{
					action = () =>
					{
						_webPortalNavigationHelper.NavigateToUserTask(taskId);
					};
				}

				// Fire-and-forget: the handler does not wait for the 10-second toast to be
				// dismissed.
				_notificationManager.ShowAsync(viewModel, expirationTime: TimeSpan.FromSeconds(10), onClick: action).Forget();
			}
			else
			{
				// Without structured data only the reference name is shown, with a fixed fallback
				// text when that name is null.
				_sendNotificationManager.Info(model.ReferenceName ?? "New notification");
			}
		}

		/// <summary>
		/// The flag argument is ignored, and marking notifications as read always resets the
		/// counter and clears the alert.
		/// </summary>
		private void OnNotificationsMarkedAsRead(bool a)
		{
			UnreadNotificationsCount = 0;
			UnreadNotificationAlert = false;
		}

		/// <summary>
		/// Shows what a screen publishes (an export finished, a shipment blocked): its text, or its
		/// message with its description.
		/// </summary>
		private void OnNotificationMessagePublished(NotificationMessage message)
		{
			// A non-null Text takes precedence; otherwise the Message and Description pair is
			// shown with a null third argument.
			if (message.Text != null)
				_sendNotificationManager.Info(message.Text);
			else
				_sendNotificationManager.Info(message.Message, message.Description, null);
		}

		/// <summary>
		/// A null model or a model without a Call is logged as a warning and produces no toast.
		/// Otherwise a 15-second toast opens the call panel when clicked.
		/// </summary>
		private void OnIncomingCallReceived(CallHubModel model)
		{
			_callLog.Info("[MainViewModel] OnIncomingCallReceived fired");
			var call = model?.Call;
			if (call == null)
			{
				_callLog.Warn("[MainViewModel] OnIncomingCallReceived: model.Call is null — skipping toast");
				return;
			}

			_callLog.Info($"[MainViewModel] Showing incoming-call toast: caller='{call.MatchedDisplayName ?? call.CallerNumber}', " +
				$"openBalance={call.OpenBalance}, openTasks={call.OpenTasksCount}, orders90d={call.OrdersCount90d}");
			var viewModel = new IncomingCallNotificationViewModel { Model = model };
			_notificationManager.ShowAsync(viewModel, expirationTime: TimeSpan.FromSeconds(15), onClick: LaunchCallPanel);
		}

		// IncomingCall toast tap → open the Call Panel: run CallPanelCommand and,
		// if the command throws, start the standalone OMS.CallPanel.exe instead.
		private void LaunchCallPanel()
		{
			// Path 1: try the in-app CallPanel first.
			try
			{
				// With a null CallPanelCommand nothing runs and the method still returns here, so
				// the standalone exe is started only when Execute throws.
				CallPanelCommand?.Execute(null);
				return;
			}
			catch { /* fall through to path 2 */ }

			// Path 2: the command threw. Spawn the standalone exe.
			try
			{
				var baseDir = AppDomain.CurrentDomain.BaseDirectory;
				// The fallback exe is looked up in a CallPanel folder under the application's base
				// directory. If it is missing the method gives up silently, and any failure while
				// starting it is swallowed too.
				var exePath = Path.Combine(Path.Combine(baseDir, "CallPanel"), "OMS.CallPanel.exe");
				if (!File.Exists(exePath))
				{
					return;
				}
				// UseShellExecute lets the shell launch the exe as a separate process that is not
				// tied to this one.
				var psi = new System.Diagnostics.ProcessStartInfo(exePath) { UseShellExecute = true };
				System.Diagnostics.Process.Start(psi);
			}
			catch { }
		}

		/// <summary>
		/// Each subscription here is paired with a Remove in DestroyInternal that takes the same
		/// handler, so a handler added here must also be removed there or the providers keep this
		/// view model alive.
		/// </summary>
		protected override void AttachEvents()
		{
			_securityManager.LoggedInfoChanged.Add(LoggedInfoChanged);
			_securityManager.UserLogout.Add(UserLogout);

			_userTaskAlertProvider.Alert.Add(UserTaskAlertProviderOnAlert);

			_saleOrderAlertProvider.Alert.Add(SaleOrderAlertProviderOnAlert);
			_checkLastVersionProvider.NewVersionAvailable.Add(_checkLastVersionProvider_NewVersionAvailable);

			_httpErrorManager.ShowMessage.Add(ShowErrorMessage);

			// InputManager.Current is a process-wide singleton, so this hook sees input from every
			// window of the app and feeds the idle clock that auto-logoff reads.
			InputManager.Current.PostProcessInput += Current_PostProcessInput;
			base.AttachEvents();
		}

		/// <summary>
		/// Removes the subscriptions made in AttachEvents, then stops both timers and disposes the
		/// navigation listener, print station manager and hot-key service. Base cleanup runs last.
		/// </summary>
		protected override void DestroyInternal()
		{
			_securityManager.LoggedInfoChanged.Remove(LoggedInfoChanged);
			_securityManager.UserLogout.Remove(UserLogout);

			_userTaskAlertProvider.Alert.Remove(UserTaskAlertProviderOnAlert);

			_saleOrderAlertProvider.Alert.Remove(SaleOrderAlertProviderOnAlert);
			_checkLastVersionProvider.NewVersionAvailable.Remove(_checkLastVersionProvider_NewVersionAvailable);

			_httpErrorManager.ShowMessage.Remove(ShowErrorMessage);

			_navigationListener.Dispose();

			InputManager.Current.PostProcessInput -= Current_PostProcessInput;

			StopTimer();
			StopAutoLogOffTimer();

			// The notification timer was wired through WeakEventManager, so its Tick handler is
			// removed the same way before the field is cleared.
			if (_notificationTimer != null)
			{
				_notificationTimer.Stop();
				WeakEventManager<DispatcherTimer, EventArgs>.RemoveHandler(_notificationTimer, "Tick", NotificationTimerOnTick);
				_notificationTimer = null;
			}

			_printStationManager.Dispose();

			_hotKeysService.Dispose();

			// These unregistrations cover the messenger subscriptions this view model made for
			// company settings, warehouses, permissions and the user profile.
			Messenger.Unregister(Utils.Helpers.Messenger.EventMessageTypes.CompanySettingsSaved, this);
			Messenger.Unregister(Utils.Helpers.Messenger.EventMessageTypes.AddedWarehouse, this);
			Messenger.Unregister(Utils.Helpers.Messenger.EventMessageTypes.CurrentUserPermissionsUpdated, this);
			Messenger.Unregister(Utils.Helpers.Messenger.EventMessageTypes.CurrentUserProfileUpdated, this);

			base.DestroyInternal();
		}

		/// <summary>
		/// Point-of-sale mode and Default mode are handled separately. In PointOfSale mode both the
		/// start POS screen (POSStationMode role) and a new sale (POSStation role) may open, one
		/// after the other.
		/// </summary>
		private async Task ShowStartScreenAsync()
		{
			var userRoles = CurrentUser.Roles;

			if (userRoles.Contains(UserRoles.POSStationMode) && _appConfig.AppMode == ApplicationMode.PointOfSale)
			{
				_explorer.ShowStartPOSScreen();
			}

			if (_appConfig.AppMode == ApplicationMode.Default)
			{
				var savedSessions = NavigationManager.GetSavedTabSessions();

				// A Dashboard tab among the saved sessions means restoring tabs will reopen it, so
				// it is not opened a second time.
				var alreadyOpen = savedSessions.Any(x => x.ControlTypeName.Contains("Dashboard"));

				// The dashboard needs a connection, the Production History module and both PHS
				// roles, and missing any one of them skips it.
				if (!_offlineManager.IsOffline && !alreadyOpen)
				{
					var phsModuleIsActivated = await _modulesSettingsStorage.CanUseModuleAsync(ModuleType.ProductionHistory);
					if (phsModuleIsActivated &&
					    userRoles.Contains(UserRoles.ViewProductionHistory) &&
					    userRoles.Contains(UserRoles.PHSAnalyzer))
					{
						_explorer.ShowDashBoard();
					}
				}

				// Saved tabs are restored after the dashboard decision, so a freshly opened
				// dashboard comes before the restored tabs.
				if (savedSessions.Count > 0)
				{
					_tabSessionRestoreManager.RestoreAll(savedSessions);
				}
			}
			else if (userRoles.Contains(UserRoles.POSStation))
			{
				_explorer.ShowNewPointOfSale();
			}
		}

		/// <summary>
		/// Opens the quick login (a scanned key signs a user in). The dialog's view model stores the
		/// signed-in user, which the main view follows through the logged-in info change.
		/// </summary>
		private async Task ShowQuickLoginWindow()
		{
			await _explorer.ShowDialogControl<object, AuthResultModel<CurrentUserModel>, QuickLoginWindow>(null, _appConfig.AppName);
		}

		private void OpenReleaseNotes()
		{
			// With no release notes file set nothing happens. Otherwise the shell opens the file
			// with its associated program.
			if (string.IsNullOrEmpty(ReleaseNotesFileName))
				return;

			Process.Start(new ProcessStartInfo
			{
				UseShellExecute = true,
				FileName = ReleaseNotesFileName,
			});
		}

		/// <summary>
		/// Only the first notification is acted on, because LastVersionUri is non-null from then
		/// on. The provider is also stopped, so the "New version available" message appears once
		/// per session.
		/// </summary>
		private void _checkLastVersionProvider_NewVersionAvailable(object sender, LastVersionAlertEventArgs e)
		{
			if (LastVersionUri == null)
			{
				IsLastVersion = e.IsLastVersion;
				LastVersionUri = e.LastVersionUri;
				_checkLastVersionProvider.Stop();

				_sendNotificationManager.Info("New version available");
			}
		}

		/// <summary>
		/// Copies the provider's counts and alert flag straight into bound properties, and the sale
		/// order handler below does the same.
		/// </summary>
		private void UserTaskAlertProviderOnAlert(object sender, UserTaskAlertEventArgs e)
		{
			UserTasksCount = e.UserTasksCount;
			UserTaskAlert = e.NeedAlert;
		}

		private void SaleOrderAlertProviderOnAlert(object sender, SaleOrderAlertEventArgs e)
		{
			UnReadSaleOrdersCount = e.UnReadSaleOrdersCount;
			UnReadSaleOrderAlert = e.NeedAlert;
		}

		/// <summary>
		/// The timer ticks every minute, so a lock happens up to one minute after the limit. For
		/// example, with AutoLogoutInterval 15 and the last click 14.5 minutes ago nothing happens,
		/// and on the next tick (15.5 minutes) the screen locks.
		/// </summary>
		private void _autoLogOffTimer_Tick(object sender, EventArgs e)
		{
			var timeDiff = DateTime.Now - _lastCheckAutoLogOffTime;

			if (timeDiff.TotalMinutes >= AutoLogoutInterval)
			{
				// As the menu's Lock Screen hands its window, so that a logout from the lock closes the main window.
				LockScreen(Application.Current.Windows.OfType<MainWindow>().FirstOrDefault());
			}
		}

		private void Current_PostProcessInput(object sender, ProcessInputEventArgs e)
		{
			// Only mouse-button and key presses count as activity. Mouse movement and wheel events
			// raise other event-argument types and do not reset the idle clock.
			if (e.StagingItem.Input is MouseButtonEventArgs || e.StagingItem.Input is KeyEventArgs)
			{
				_lastCheckAutoLogOffTime = DateTime.Now;
			}
		}

		/// <summary>
		/// The order matters. Open tabs are saved before the auth logout, while the session that
		/// SaveTabSessions may use is still valid, and the hub connection is stopped last.
		/// </summary>
		private async Task<bool> Logout(Window window)
		{
			// Save the open tabs so they can be restored on the next login.
			var openTabs = NavigationManager.GetOpenTabSessions();
			await NavigationManager.SaveTabSessions(openTabs);

			await _authService.LogOut();
			await _hubManager.Stop();
			return true;
		}

		/// <summary>
		/// Errors are shown only while the app is active and the company setting
		/// ShowGlobalErrorMessage (copied into _showErrorMessage) is on.
		/// </summary>
		private void ShowErrorMessage(object sender, ErrorMessageEventArgs eventArgs)
		{
			if (!_activeManager.IsActive())
			{
				return;
			}

			if (_showErrorMessage && !_errorMesssageOpen)
			{
				// The flag is held while the dialog is open, so an error raised during Show does
				// not open a second dialog on top of it.
				_errorMesssageOpen = true;
				_messageDialog.Show(eventArgs.Message, eventArgs.MessageType);
				_errorMesssageOpen = false;
			}
		}

		/// <summary>
		/// Only CurrentUser is re-raised; any property derived from the user must be refreshed by
		/// its own change notification.
		/// </summary>
		private void LoggedInfoChanged(object sender, EventArgs e)
		{
			RaisePropertyChanged(() => CurrentUser, false);
		}

		/// <summary>
		/// Runs when the security manager reports a logout. Clearing the user's order activity is
		/// best effort, and a failure there must not stop the windows from closing.
		/// </summary>
		private async void UserLogout(object sender, EventArgs e)
		{
			try
			{
				await _userOrderActivityService.ClearByUserId();
			}
			catch
			{
				// Ignore
			}

			if (Application.Current.Windows.Count > 0)
			{
				// Every open window, the main one included, first has its view model destroyed so
				// its subscriptions and timers are released, and is then closed.
				foreach (Window window in Application.Current.Windows)
				{
					if (window.DataContext is IBaseViewModel baseVm)
					{
						baseVm.Destroy();
					}
					window.Close();
				}
			}

			_notificationManager.Clear();
			_navigationListener.Dispose();
			// Notifications are cleared and the navigation listener disposed before the login
			// dialog opens, so nothing from the old session shows over it.
			_explorer.ShowLoginWindowDialog();
		}

		private async void ShowNewItemReceipt()
		{
			// A null Id tells the item receipt screen to create a new receipt rather than load an
			// existing one.
			ViewParams["Id"] = null;
			var companySettings = await _companySettingsProvider.Get();
			var need = false;
			// The user is asked about creating a bill only when the company does not auto-approve
			// bills after receipt. Otherwise the answer stays false.
			if (!companySettings.AutoApproveBillAfterReceipt)
			{
				need = _messageDialog.Show(Resources.Dictionary.m_createBillQuestion, MessageType.Question, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
			}

			var inputParameter = new ItemReceiptParamModel
			{
				ItemReceiptNeedCreateBill = need
			};

			ViewParams["InputParameter"] = inputParameter;

			_explorer.ShowItemReceipt();
		}

		/// <summary>
		/// The idle timer is paused while the unlock dialog is open, so no second lock starts from
		/// the tick. LockedScreen is flipped on before the dialog and flipped back afterwards,
		/// which also makes OnTimerTick skip work in between.
		/// </summary>
		private async void LockScreen(Window window)
		{
			if (_autoLogOffTimer != null)
				_autoLogOffTimer.IsEnabled = false;

			LockedScreen = !LockedScreen;

			_notificationManager.Clear();
			NavigationManager.DockAllWindows();
			var result = _explorer.ShowUnLockScreenWindowDialog().GetOutputResult<bool?>();

			// A null result (dialog closed without an answer) is treated like a requested logout:
			// the session ends, the given window closes and the login dialog opens. Only an
			// explicit false resumes the session.
			if (result == null || result.Value)
			{
				await _authService.LogOut();
				window?.Close();
				_explorer.ShowLoginWindowDialog();
			}

			if (_autoLogOffTimer != null)
				_autoLogOffTimer.IsEnabled = true;

			LockedScreen = !LockedScreen;
		}

		/// <summary>
		/// The settings are read again from the provider rather than from the passed model, and
		/// each visibility flag is refreshed from them. Auto-logout is recomputed last because it
		/// may depend on the new company interval.
		/// </summary>
		private async Task CompanySettingsUpdatedAsync(CompanySettingsDto model)
		{
			CompanySettings = await _companySettingsProvider.Get();

			_showErrorMessage = CompanySettings.ShowGlobalErrorMessage;
			ShowPointOfSale = CompanySettings.ShowPointOfSale;
			ShowShipOrderList = CompanySettings.ShowShipOrderList;
			ShowEstimates = CompanySettings.ShowEstimates;
			SupportTicketLink = CompanySettings.SupportTicketLink;
			RemoteConnectLink = CompanySettings.RemoteConnectLink;
			HideSupportChat = CompanySettings.HideSupportChat;

			UpdateControlsSettings();
			await UpdateAutoLogoutSettings();
		}

		private void UpdateControlsSettings()
		{
			var autoCompleteNameWithParent = CompanySettings?.ViewItemWithParentName ?? false;

			// The static dictionary is replaced as a whole, so every auto-complete control reads
			// the new setting for SellingItemModel.
			OMS.View.Core.Controls.AutoComplete.AutoComplete.PreferTooltipOverName = new()
			{
				{ nameof(SellingItemModel), autoCompleteNameWithParent }
			};
		}

		private void GoToWebPortal()
		{
			_webPortalNavigationHelper.NavigateToWebPortal();
		}

		private void OpenSupportLink()
		{
			if (!string.IsNullOrEmpty(SupportTicketLink))
			{
				_webPortalNavigationHelper.OpenUrl(SupportTicketLink);
			}
		}

		private void OpenRemoteConnectLink()
		{
			if (string.IsNullOrEmpty(RemoteConnectLink)) return;

			if (!RemoteConnectLink.StartsWith("http"))
			{
				RemoteConnectLink = "https://" + RemoteConnectLink;
			}

			// A link that does not end in ".exe" is opened as a page. An .exe is downloaded
			// instead, replacing any file already at the target path.
			if (!RemoteConnectLink.EndsWith(".exe"))
			{
				_webPortalNavigationHelper.OpenUrl(RemoteConnectLink);
				return;
			}

			var targetPath = _getDownloadFilePathByUrlHelper.GetFilePath(RemoteConnectLink);

			if (string.IsNullOrEmpty(targetPath)) return;

			if (File.Exists(targetPath))
			{
				File.Delete(targetPath);
			}

			var client = new WebClient();

			// The downloaded file is opened through Explorer only when the download neither failed
			// nor was cancelled.
			client.DownloadFileCompleted += (s, e) =>
			{
				if (e.Error != null || e.Cancelled) return;
				Process.Start("explorer.exe", targetPath);
			};

			client.DownloadFileAsync(new Uri(RemoteConnectLink), targetPath);
		}

		private void Download()
		{
			new DownloadNewVersionWindow().ShowDialog();
		}

		/// <summary>
		/// The field is cleared even when it was already null, so repeated calls do nothing
		/// further. StopAutoLogOffTimer below follows the same pattern.
		/// </summary>
		private void StopTimer()
		{
			if (_timer != null)
			{
				_timer.Stop();
				WeakEventManager<DispatcherTimer, EventArgs>.RemoveHandler(_timer, "Tick", OnTimerTick);
			}

			_timer = null;
		}

		private void StopAutoLogOffTimer()
		{
			if (_autoLogOffTimer != null)
			{
				_autoLogOffTimer.Stop();
				WeakEventManager<DispatcherTimer, EventArgs>.RemoveHandler(_autoLogOffTimer, "Tick", _autoLogOffTimer_Tick);
			}

			_autoLogOffTimer = null;
		}

		/// <summary>
		/// The periodic refresh of unread sale orders is skipped while the app is inactive or the
		/// screen is locked.
		/// </summary>
		private void OnTimerTick(object sender, EventArgs e)
		{
			if (!_activeManager.IsActive())
			{
				return;
			}

			if (LockedScreen)
			{
				return;
			}

			_saleOrderAlertProvider.UnReadSaleOrdersChanged();
		}

		private void OnServerConnectionLost(InternetConnectionStatus value)
		{
			InternetConnectionStatus = value;
		}

		/// <summary>
		/// The interval comes from the user first, then from the user's default warehouse, then
		/// from the company. For example, user null, warehouse 20 and company 30 gives 20 minutes.
		/// </summary>
		private async Task UpdateAutoLogoutSettings()
		{
			var warehouse = await _warehouseService.GetDefaultByUserOrEmpty();
			AutoLogoutInterval = _securityManager.CurrentUser.AutoLogoutInterval
			                     ?? warehouse?.AutoLogoutInterval
			                     ?? CompanySettings.AutoLogoutInterval;

			if (AutoLogoutInterval != null)
			{
				// The idle clock restarts on every settings change, so a new limit is counted from
				// now. An existing timer is kept and only its limit changes.
				_lastCheckAutoLogOffTime = DateTime.Now;
				if (_autoLogOffTimer == null)
				{
					_autoLogOffTimer = new DispatcherTimer
					{
						Interval = TimeSpan.FromMinutes(1)
					};

					WeakEventManager<DispatcherTimer, EventArgs>.AddHandler(_autoLogOffTimer, "Tick", _autoLogOffTimer_Tick);
					_autoLogOffTimer.Start();
				}
			}
			else
			{
				StopAutoLogOffTimer();
			}
		}

		private async Task CheckTimezoneSettings()
		{
			// Without a company offset there is nothing to compare. Otherwise the time zone helper
			// decides whether the stored offset must be updated to the company's zone.
			if (!CompanySettings.CurrentTimeZoneOffset.HasValue)
			{
				return;
			}

			TimeZoneValue serverTimeZone = new()
			{
				Title = CompanySettings.CurrentTimeZoneTitle,
				Offset = CompanySettings.CurrentTimeZoneOffset.GetValueOrDefault(),
				Id = CompanySettings.CurrentTimeZoneId,
			};

            bool cmp = _timeZoneHelper.ShouldUpdateTimezoneOffset(serverTimeZone);
            if (!cmp)
			{
				return;
			}

			await _companySettingsProvider.UpdateTimeZoneOffset(serverTimeZone.Offset, serverTimeZone.Id);
        }

		/// <summary>
		/// A warehouse change can alter the user's default warehouse interval, so auto-logout is
		/// recomputed.
		/// </summary>
		private async Task WarehouseUpdated(WarehouseDto warehouseDto)
		{
			await UpdateAutoLogoutSettings();
		}

		private async Task UserUpdated(UserModel userModel)
		{
			// Settings are saved and applied only when the app config neither ignores client
			// settings nor forbids saving them.
			if (userModel.Settings != null)
			{
				if (_appConfig is { IgnoreClientSetting: false, DoNotSaveSetupSetting: false })
				{
					var oldSettings = await _viewProfileService.GetCurrentUserRegionalSettings();
					// The language in effect before the update is captured here and restored
					// below, so saving the profile does not switch the UI language.
					var oldLanguage = oldSettings.LanguageCodeResource;

					// The country always stays the current user's, whatever the incoming model
					// holds.
					userModel.Settings.Country = _securityManager.CurrentUser.Settings.Country;

					if (userModel.Settings != null && _userSettingsSaveHelper != null)
					{
						_userSettingsSaveHelper.SaveUserSetupSetting(userModel.Settings);
						// The settings are saved twice, the second time with false as the extra
						// argument.
						_userSettingsSaveHelper.SaveUserSetupSetting(userModel.Settings, false);
					}

					var regionalSettings = _viewProfileService.UpdateUserRegionalSettings(userModel.Settings?.ConvertToRegionalSettingsDto());
					if (regionalSettings is { LanguageCodeResource: { } })
					{
						regionalSettings.LanguageCodeResource = oldLanguage!;
					}

					// The regional settings are applied locally and broadcast through the
					// messenger before being sent to the server, so open screens update without
					// waiting for the server call.
					RegionalSettingsManager.Instance.SetRegionalSettings(regionalSettings);
					Messenger.Send(Utils.Helpers.Messenger.EventMessageTypes.RegionalSettingsUpdated, new OMS.Utils.Events.EventMessageArgs<RegionalSettingsDto>(regionalSettings));

					await _viewProfileService.UpdateUserRegionalSettingsOnServer();
					var userId = _securityManager.CurrentUser.Id;
					await _userService.UpdateAdminForUser(userId, userModel.Settings.AdminForUserId);
				}
			}

			// Update menu position
			if (_appConfig is { IgnoreClientSetting: false, DoNotSaveSetupSetting: false })
			{
				// The menu side is read from the current user's settings, not from userModel, and
				// placed in a resource that the layout looks up by name.
				var usesActualRightMenu = _securityManager.CurrentUser.Settings.UsesActualRightMenu;

				Application.Current.Resources[ResourcesNamesHelper.MenuPositionResourceName] =
					usesActualRightMenu ? Dock.Right : Dock.Left;
			}
		}

		/// <summary>
		/// Each flag is true when the user's DisableIfRestricted is set or the user holds any of
		/// the listed roles. Cash register and CRM also need the company setting or a matching
		/// module.
		/// </summary>
		private async Task InitNavigationMenu()
		{
			var roles = _securityManager.CurrentUser.Roles;
			var modules = await _modulesSettingsStorage.GetEnabledModules();
			var companySettings = await _companySettingsProvider.Get();
			var disableIfRestricted = _securityManager.CurrentUser.DisableIfRestricted;

			CanViewProductionManage = disableIfRestricted ||
									  roles.Contains(UserRoles.ViewReplenishmentOrders) ||
									  roles.Contains(UserRoles.PickLists) ||
									  roles.Contains(UserRoles.WorkOrder) ||
									  roles.Contains(UserRoles.ViewMaterialRequisition) ||
									  roles.Contains(UserRoles.ProductionOrder);

			CanViewTransfers = disableIfRestricted ||
							   roles.Contains(UserRoles.TransferOrders) ||
							   roles.Contains(UserRoles.ViewTransferRequest) ||
							   roles.Contains(UserRoles.AllowCreateEditDeleteRestockOrderTask) ||
							   roles.Contains(UserRoles.ViewOperationPermissionTransfer);


			CanViewStores = disableIfRestricted ||
							roles.Contains(UserRoles.Stores) ||
							roles.Contains(UserRoles.ViewTransferRequest) ||
							roles.Contains(UserRoles.EditerMultileLocations) ||
							roles.Contains(UserRoles.StorageLocation) ||
							roles.Contains(UserRoles.ViewPoolBinAllocations) ||
							roles.Contains(UserRoles.AllowCreateEditDeleteRestockOrderTask) ||
							roles.Contains(UserRoles.AllowCreateEditDeleteRestockOrderRestockLine);

			CanViewItems = disableIfRestricted ||
						   roles.Contains(UserRoles.Item) ||
						   roles.Contains(UserRoles.ItemReceipt) ||
						   roles.Contains(UserRoles.ItemVariant) ||
						   roles.Contains(UserRoles.InventoryAdjustment) ||
						   roles.Contains(UserRoles.InventoryCounting);

			CanViewCustomers = disableIfRestricted ||
							   roles.Contains(UserRoles.CustomerBalance) ||
							   roles.Contains(UserRoles.Customer) ||
							   roles.Contains(UserRoles.CustomerViewOnly) ||
							   roles.Contains(UserRoles.CustomerAccess) ||
							   roles.Contains(UserRoles.CustomerExtendedView) ||
							   roles.Contains(UserRoles.PrintSalesStatement) ||
							   roles.Contains(UserRoles.Sendcloud) ||
							   roles.Contains(UserRoles.RetailLoyalty) ||
							   roles.Contains(UserRoles.RetailPromotions) ||
							   roles.Contains(UserRoles.CustomerGroups) ||
							   roles.Contains(UserRoles.RetailLoyaltyPrograms) ||
							   roles.Contains(UserRoles.PreviewISASFD) ||
							   roles.Contains(UserRoles.OrderIntake);

			// The left-menu variant checks the same roles as CanViewCustomers except
			// CustomerGroups, so a user whose only role is CustomerGroups sees customers in one
			// menu but not the other.
			CanViewCustomersLeftMenu = disableIfRestricted ||
									   roles.Contains(UserRoles.CustomerBalance) ||
									   roles.Contains(UserRoles.Customer) ||
									   roles.Contains(UserRoles.CustomerViewOnly) ||
									   roles.Contains(UserRoles.CustomerAccess) ||
									   roles.Contains(UserRoles.CustomerExtendedView) ||
									   roles.Contains(UserRoles.PrintSalesStatement) ||
									   roles.Contains(UserRoles.Sendcloud) ||
									   roles.Contains(UserRoles.RetailLoyalty) ||
									   roles.Contains(UserRoles.RetailPromotions) ||
									   roles.Contains(UserRoles.RetailLoyaltyPrograms) ||
									   roles.Contains(UserRoles.PreviewISASFD) ||
									   roles.Contains(UserRoles.OrderIntake);

			CanViewVendors = disableIfRestricted ||
							 roles.Contains(UserRoles.VendorBalance) ||
							 roles.Contains(UserRoles.Vendor) ||
							 roles.Contains(UserRoles.VendorViewOnly) ||
							 roles.Contains(UserRoles.VendorAccess) ||
							 roles.Contains(UserRoles.PrintPaymentStatements) ||
							 roles.Contains(UserRoles.RetailControlEntry) ||
							 roles.Contains(UserRoles.RetailWishlist) ||
							 roles.Contains(UserRoles.RetailContract)||
							 roles.Contains(UserRoles.DropShipOrderIntake);

			CanViewCashRegister = (disableIfRestricted ||
								   roles.Contains(UserRoles.ViewDeposit) ||
								   roles.Contains(UserRoles.AddNewEditDeposit)||
								   roles.Contains(UserRoles.RecordDepositSlip) ||
								   roles.Contains(UserRoles.DepositApproval)||
								   roles.Contains(UserRoles.RefundApproval)) &&
								  companySettings.SupportCashRegister;

			// Offline operations grant settings access only together with one of four further
			// roles. For example, OfflineOperations plus ViewDeposit makes CanViewSettings true,
			// while CanViewSettingsLeftMenu stays false unless DisableIfRestricted is set.
			var canViewSettingsOffline = roles.Contains(UserRoles.OfflineOperations) &&
			(roles.Contains(UserRoles.ViewVendors) ||
			roles.Contains(UserRoles.ViewDeposit) ||
			roles.Contains(UserRoles.POSOfflineRefundOrder) ||
			roles.Contains(UserRoles.DropShipConsole));


			CanViewSettings = disableIfRestricted ||
							  roles.Contains(UserRoles.ViewUserRoles) ||
							  roles.Contains(UserRoles.EditUserRoles) ||
							  roles.Contains(UserRoles.CreateNewPrintQueue) ||
							  roles.Contains(UserRoles.EditPrintQueue) ||
							  roles.Contains(UserRoles.DataMigration) ||
							  roles.Contains(UserRoles.ImportExport) ||
							  roles.Contains(UserRoles.CreateImportTemplates) ||
							  roles.Contains(UserRoles.CreateExportTemplates) ||
							  roles.Contains(UserRoles.CreateNewSettings) ||
							  roles.Contains(UserRoles.EditSettings) ||
							  roles.Contains(UserRoles.CreateNewTax) ||
							  roles.Contains(UserRoles.EditTax) ||
							  roles.Contains(UserRoles.SoftwareSetupWizard) ||
							  canViewSettingsOffline ||
							  roles.Contains(UserRoles.eCommerceSettings);

			CanViewSettingsLeftMenu = disableIfRestricted ||
									  roles.Contains(UserRoles.ViewUserRoles) ||
									  roles.Contains(UserRoles.EditUserRoles) ||
									  roles.Contains(UserRoles.CreateNewSettings) ||
									  roles.Contains(UserRoles.EditSettings) ||
									  roles.Contains(UserRoles.SoftwareSetupWizard);
		
			
			// CRM is shown only when the role check passes and either the CRM or the ISAS module
			// is enabled.
			CanViewCRM = (disableIfRestricted ||
						  roles.Contains(UserRoles.ViewISASAssistant) ||
						  roles.Contains(UserRoles.CreateISASPA)) &&
			             (modules.Contains(ModuleType.CRM) || modules.Contains(ModuleType.ISAS));

			CanViewDictionaries = disableIfRestricted ||
								  roles.Contains(UserRoles.Countries) ||
								  roles.Contains(UserRoles.Units) ||
								  roles.Contains(UserRoles.Currencies) ||
								  roles.Contains(UserRoles.TermsCodes) ||
								  roles.Contains(UserRoles.TaxCodes) ||
								  roles.Contains(UserRoles.PaymentMethods) ||
								  roles.Contains(UserRoles.ShippingMethods) ||
								  roles.Contains(UserRoles.Promotions);
		}

		/// <summary>
		/// Reports are rebuilt before the menu flags are recomputed from the new roles.
		/// </summary>
		private async Task PermissionsUpdated(bool arg)
		{
			InitReports();
			await InitNavigationMenu();
		}

		/// <summary>
		/// The argument is ignored and the current state is read from the offline manager.
		/// </summary>
		private void UpdateIsOffline(bool arg)
		{
			IsOffline = _offlineManager.IsOffline;
		}

		public DelegateCommand ShowCustomersCommand
		{
			get
			{
				// The expression given to GetCommand names this property, and the delegate opens
				// the customer list. No can-execute check is supplied.
				return GetCommand(() => ShowCustomersCommand, () =>
				{
					_explorer.ShowCustomerList();
				}, null);
			}
		}

		public DelegateCommand ShowNewCustomerCommand
		{
			get
			{
				return GetCommand(() => ShowNewCustomerCommand, () =>
				{
					// Opens a customer transaction with every other argument null.
					_transactionNavigationHelper.OpenTransaction(BusinessObjectType.Customer, null, null, null);
				}, null);
			}
		}
    }
}
