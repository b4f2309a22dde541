/*
 * Holds what a location-tag summary panel displays: sorted rows, a box total, a sale order id and
 * visibility. Apply rebuilds all of these from a relations model. Hosts assign the command
 * properties, and whether each one is set drives the matching ShowOpenAll, CanAddNewZone and
 * ShowHistory flags. Each command setter raises its dependent flag for that reason.
 */
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Windows.Input;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Dictionaries.LocationTag;

namespace OMS.ViewModels.LocationTags
{
    public partial class LocationTagsPanelViewModel : NotificationObject
    {
        private bool _isVisible;
        private decimal _totalBoxes;
        private long? _saleOrderId;
        private ICommand _openRowCommand;
        private ICommand _openAllCommand;
        private ICommand _addNewZoneCommand;
        private ICommand _openHistoryCommand;

        public ObservableCollection<LocationTagRowViewModel> Rows { get; } = new ObservableCollection<LocationTagRowViewModel>();

        public bool IsVisible
        {
            get => _isVisible;
            private set { _isVisible = value; RaisePropertyChanged(() => IsVisible); }
        }

        public bool IsExpanded
        {
            get => _isExpanded;
        }
        /// <summary>
        /// Starts true, and no setter is declared for IsExpanded.
        /// </summary>
        private bool _isExpanded = true;

        public decimal TotalBoxes
        {
            get => _totalBoxes;
            private set { _totalBoxes = value; RaisePropertyChanged(() => TotalBoxes); }
        }

        public long? SaleOrderId
        {
            get => _saleOrderId;
            private set { _saleOrderId = value; RaisePropertyChanged(() => SaleOrderId); }
        }

        /// <summary>
        /// RowsCount and HasRows are computed from Rows, so Apply raises their notifications itself
        /// after rebuilding the collection.
        /// </summary>
        public int RowsCount => Rows.Count;

        public bool HasRows => Rows.Count > 0;

        /// <summary>
        /// True when the current host wires [+ Add New Zone].
        /// </summary>
        public bool CanAddNewZone => AddNewZoneCommand != null;

        /// <summary>
        /// Open All shows only when the host sets a command.
        /// </summary>
        public bool ShowOpenAll => OpenAllCommand != null;

        public ICommand OpenRowCommand
        {
            get => _openRowCommand;
            set { _openRowCommand = value; RaisePropertyChanged(() => OpenRowCommand); }
        }

        public ICommand OpenAllCommand
        {
            get => _openAllCommand;
            // ShowOpenAll is derived from this command, so its notification is raised together
            // with the command's.
            set { _openAllCommand = value; RaisePropertyChanged(() => OpenAllCommand); RaisePropertyChanged(() => ShowOpenAll); }
        }

        public ICommand AddNewZoneCommand
        {
            get => _addNewZoneCommand;
            set { _addNewZoneCommand = value; RaisePropertyChanged(() => AddNewZoneCommand); RaisePropertyChanged(() => CanAddNewZone); }
        }

        public ICommand OpenHistoryCommand
        {
            get => _openHistoryCommand;
            set { _openHistoryCommand = value; RaisePropertyChanged(() => OpenHistoryCommand); RaisePropertyChanged(() => ShowHistory); }
        }

        /// <summary>True when the host wires a history command.</summary>
        public bool ShowHistory => OpenHistoryCommand != null;

        /// <summary>
        /// Replaces the whole panel state; featureEnabled comes from the company settings read by
        /// the caller.
        /// </summary>
        public void Apply(LocationTagRelationsModel model, bool featureEnabled)
        {
            // Clearing before either branch means a hidden panel never keeps rows from the
            // previous model.
            Rows.Clear();

            // A null model, an ambiguous model or a disabled feature all hide the panel and reset
            // SaleOrderId to null and TotalBoxes to 0.
            if (model == null || model.IsAmbiguous || !featureEnabled)
            {
                SaleOrderId = null;
                TotalBoxes = 0m;
                IsVisible = false;
                RaisePropertyChanged(() => RowsCount);
                RaisePropertyChanged(() => HasRows);
                return;
            }

            // Rows are ordered by tag name rather than by the model's order. For example, tags "B"
            // and "A" are listed as A, B.
            foreach (var row in model.Rows.OrderBy(x => x.LocationTagName))
            {
                Rows.Add(new LocationTagRowViewModel(row));
            }

            SaleOrderId = model.SaleOrderId;
            // The total is taken from the model as is, not summed from the row quantities.
            TotalBoxes = model.TotalBoxes;
            IsVisible = true;

            RaisePropertyChanged(() => RowsCount);
            RaisePropertyChanged(() => HasRows);
        }
    }
}
