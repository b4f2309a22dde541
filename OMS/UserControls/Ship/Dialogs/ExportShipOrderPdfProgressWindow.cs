using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using OMS.Models.Schedule.Common.Filters;
using OMS.Models.Schedule.Shipping;
using OMS.Utils.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.ShipOrders;
using OMS.ViewModels.ShipOrders.ScheduleList;

namespace OMS.UserControls.Ship.Dialogs
{
    /// <summary>
    /// A small modal window with a status line and a progress bar that runs one PDF export of the
    /// shipping schedule's rows when it opens and closes itself when the export is done; disposing
    /// it cancels an export still running.
    /// </summary>
    public abstract class ExportShipOrderPdfProgressWindow : Window, IDisposable
    {
        private readonly TextBlock _status = new TextBlock { Margin = new Thickness(0, 0, 0, 8) };
        private readonly ProgressBar _progress = new ProgressBar { Minimum = 0, Maximum = 100, Height = 18 };
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();

        protected ExportShipOrderPdfProgressWindow(IList<ShipOrderScheduleListItemViewModel> items)
        {
            Items = items ?? new List<ShipOrderScheduleListItemViewModel>();
            Title = "Export PDF";
            Width = 360;
            SizeToContent = SizeToContent.Height;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ResizeMode = ResizeMode.NoResize;
            WindowStyle = WindowStyle.ToolWindow;
            var panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(_status);
            panel.Children.Add(_progress);
            Content = panel;
            Loaded += async (_, _) => await RunAsync();
        }

        protected IList<ShipOrderScheduleListItemViewModel> Items { get; }

        protected CancellationToken CancellationToken => _cancellation.Token;

        protected ShipOrderPrintManager PrintManager => DependencyLocatorBase.Resolve<ShipOrderPrintManager>();

        protected DialogHelper DialogHelper => DependencyLocatorBase.Resolve<DialogHelper>();

        /// <summary>
        /// The ids of the ship orders among the rows (routing rows have none).
        /// </summary>
        protected static List<long> ShipOrderIds(IEnumerable<ShipOrderScheduleListItemViewModel> items) =>
            items.Where(x => x.Model?.IsShipOrderRow == true && x.Model.ShipOrder?.Id != null)
                .Select(x => x.Model.ShipOrder.Id.Value)
                .Distinct()
                .ToList();

        protected void SetStatus(string text) => _status.Text = text;

        protected void SetProgress(double percent) => _progress.Value = Math.Max(0, Math.Min(100, percent));

        /// <summary>
        /// Writes the stream, from where it stands, to the file.
        /// </summary>
        protected static async Task SaveAsync(Stream stream, string fileName, CancellationToken cancellationToken)
        {
            await using var file = File.Create(fileName);
            await stream.CopyToAsync(file, cancellationToken);
        }

        protected abstract Task ExportAsync();

        private async Task RunAsync()
        {
            try
            {
                await ExportAsync();
            }
            catch (OperationCanceledException)
            {
                // Cancelled by closing the window: nothing more is written.
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                if (IsVisible)
                {
                    Close();
                }
            }
        }

        public void Dispose()
        {
            _cancellation.Cancel();
            _cancellation.Dispose();
        }
    }

    /// <summary>
    /// Exports the schedule list grouped by zone: one PDF a zone of the rows, in a folder the user
    /// chooses, named after the zone.
    /// </summary>
    public class ExportShipOrderPdfByZoneProgressWindow : ExportShipOrderPdfProgressWindow
    {
        private readonly Func<ShipOrderScheduleListItemViewModel, long> _zoneKey;
        private readonly IList<ShipOrderScheduleListItemModel> _models;

        public ExportShipOrderPdfByZoneProgressWindow(IList<ShipOrderScheduleListItemViewModel> items,
            Func<ShipOrderScheduleListItemViewModel, long> zoneKey, IEnumerable<ShipOrderScheduleListItemModel> models)
            : base(items)
        {
            _zoneKey = zoneKey;
            _models = models?.ToList() ?? new List<ShipOrderScheduleListItemModel>();
        }

        protected override async Task ExportAsync()
        {
            var folder = DialogHelper.SelectFolder();
            if (string.IsNullOrEmpty(folder))
            {
                return;
            }

            var zones = Items.GroupBy(_zoneKey).ToList();
            var done = 0;
            foreach (var zone in zones)
            {
                CancellationToken.ThrowIfCancellationRequested();
                var ids = ShipOrderIds(zone);
                var zoneName = _models.FirstOrDefault(x => (x.ShippingZone?.Id ?? -1) == zone.Key)?.ShippingZoneName ?? "No Zone";
                SetStatus($"Exporting {zoneName}...");
                if (ids.Count > 0)
                {
                    var stream = await PrintManager.CreateShippingScheduleListGroupedByZone(new ShippingScheduleGroupedByZoneReportFilter
                    {
                        ObjectFilter = new ShippingScheduleFilter { GroupByZone = true, Ids = ids },
                        SelectedIds = ids
                    });

                    var fileName = string.Concat($"Shipping_Schedule_{zoneName}".Split(Path.GetInvalidFileNameChars()));
                    await SaveAsync(stream, Path.Combine(folder, fileName + ".pdf"), CancellationToken);
                }

                SetProgress(++done * 100.0 / zones.Count);
            }
        }
    }

    /// <summary>
    /// Exports the awaiting-POs report of the rows into one PDF file the user chooses.
    /// </summary>
    public class ExportShipOrderPdfAwaitingPOsProgressWindow : ExportShipOrderPdfProgressWindow
    {
        public ExportShipOrderPdfAwaitingPOsProgressWindow(IList<ShipOrderScheduleListItemViewModel> items)
            : base(items)
        {
        }

        protected override async Task ExportAsync()
        {
            var dialog = DialogHelper.PreparePdfDialog("Shipping_Schedule_Awaiting_POs");
            if (!DialogHelper.ShowSaveFileDialog(dialog))
            {
                return;
            }

            var ids = ShipOrderIds(Items);
            SetStatus("Exporting the orders awaiting POs...");
            var stream = await PrintManager.CreateShippingScheduleAwaitingPOsPdfReport(new ShippingScheduleAwaitingPOsReportFilter
            {
                ObjectFilter = new ShippingScheduleFilter { Ids = ids },
                SelectedIds = ids
            });

            await SaveAsync(stream, dialog.FileName, CancellationToken);
            SetProgress(100);
        }
    }
}
