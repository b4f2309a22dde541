/*
 * Presents one customer's pricing conflict as a set of options, one per distinct customer-linked
 * item id, plus an inherit option when the first row allows inheriting from the parent. Each
 * option gets this object as its Owner, so ticking or unticking an option calls Select. Select
 * clears the other ticked options, records the current option and runs the dialog's callback.
 * Reselect ticks the option that matches an earlier PricingChoice, which reaches Select through
 * the same path.
 */
using MireDex.Client.ViewModels;
using OMS.Utils;
using OMS.Models.Shared.Item.Pricing;
using OMS.Resources;
using OMS.ViewModels.Item.Dialogs.Models;

namespace OMS.ViewModels.Item.Dialogs;

public class PricingConflictCustomerViewModel : NotificationObject {

        private readonly Action _selectionChanged;

        private PricingConflictOptionViewModel _selectedOption;

        #region Constructors

        /// <summary>
        /// Candidates must not be empty, because First throws on an empty list; the customer id,
        /// name and parent name come from the first row only.
        /// </summary>
        public PricingConflictCustomerViewModel( IList<CustomerItemPricingConflictDto> candidates, Action selectionChanged ) {
            _selectionChanged = selectionChanged;

            CustomerItemPricingConflictDto first = candidates.First( );
            CustomerId = first.CustomerId;
            CustomerName = first.CustomerName;
            ParentName = first.ParentName;

            // Rows are grouped by assignment, so rows with ids 5, 5 and 7 give two options, the
            // first built from two rows.
            List<PricingConflictOptionViewModel> options = candidates
                .GroupBy( candidate => candidate.CustomerLinkedItemId )
                .Select( group => new PricingConflictOptionViewModel( group.ToList( ) ) )
                .ToList( );

            if( first.CanInheritFromParent ) {
                options.Add( PricingConflictOptionViewModel.ForInherit( first ) );
            }

            // Owner must be set here, because an option with no owner changes only its own tick
            // and never reaches Select.
            foreach( PricingConflictOptionViewModel option in options ) {
                option.Owner = this;
            }

            Options = new ObservableRangeCollection<PricingConflictOptionViewModel>( options );
        }

        #endregion

        #region Properties

        public long CustomerId { get; }

        public string CustomerName { get; }

        public string ParentName { get; }

        public string Header =>
            !string.IsNullOrEmpty( ParentName )
                ? string.Format( OMS.Resources.Dictionary.l_itemPricingChildOfParent, CustomerName, ParentName )
                : CustomerName;

        public string StatusLabel => OMS.Resources.Dictionary.l_itemPricingNeedsReview;

        public ObservableRangeCollection<PricingConflictOptionViewModel> Options { get; }

        public PricingConflictOptionViewModel SelectedOption {
            get => _selectedOption;
            private set => _selectedOption = value;
        }

        #endregion

        #region Methods

        /// <summary>
        /// An inherit choice matches only the inherit option, and any other choice matches a
        /// non-inherit option with the same id; it returns false when no such option exists, and
        /// otherwise ticks the match.
        /// </summary>
        public bool Reselect( PricingChoice choice ) {
            PricingConflictOptionViewModel match = Options.FirstOrDefault( x =>
                   choice.IsInherit
                       ? x.IsInheritOption
                       : !x.IsInheritOption && x.CustomerLinkedItemId == choice.CustomerLinkedItemId );

            if( match is null ) {
                return false;
            }

            match.IsSelected = true;
            return true;
        }

        /// <summary>
        /// A null option, which comes from unticking, leaves SelectedOption null; ClearSelection is
        /// used instead of the IsSelected setter so clearing the others does not call back into
        /// Select.
        /// </summary>
        public void Select( PricingConflictOptionViewModel option ) {
            foreach( PricingConflictOptionViewModel o in Options.Where( x => x != option && x.IsSelected ) ) {
                o.ClearSelection( );
            }

            SelectedOption = option;
            _selectionChanged?.Invoke( );
        }

        #endregion
    }
