/*
 * Builds the display text for one way to resolve a customer's pricing conflict. The public
 * constructor describes an existing assignment from its rows, which share one customer-linked item
 * id: a caption with the preferred level's price, a summary of every level that has values, and
 * assignment details. ForInherit builds the option that uses the parent's price instead. Ticking
 * IsSelected reports to the Owner customer view model, which clears the sibling options through
 * ClearSelection, and AsChoice turns the option into a PricingChoice that Reselect can match
 * later.
 */
using System.Globalization;
using MireDex.Client.ViewModels;
using OMS.Models.Shared.Item.Pricing;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Item.Dialogs.Models;

namespace OMS.ViewModels.Item.Dialogs;

public class PricingConflictOptionViewModel : NotificationObject {

        /// <summary>
        /// Differences, details and the parts within one difference are joined with these
        /// separators, listed from widest to narrowest.
        /// </summary>
        private const string DifferenceSeparator = "   |   ";

        private const string DetailSeparator = "  -  ";

        private const string PartSeparator = ", ";

        private const string ShortDateFormat = "d";

        private bool _isSelected;
        private bool _isDetailsExpanded;

        #region Constructors

        /// <summary>
        /// Rows must not be empty, because First throws; the id, preferred level, dates and history
        /// fields are read from the first row.
        /// </summary>
        public PricingConflictOptionViewModel( IList<CustomerItemPricingConflictDto> rows ) {
            CustomerItemPricingConflictDto candidate = rows.First( );

            CustomerLinkedItemId = candidate.CustomerLinkedItemId;
            IsInheritOption = false;

            // If no row has the preferred level, sourceRow is null and the caption shows the
            // not-set text in place of a price.
            CustomerItemPricingConflictDto sourceRow = rows.FirstOrDefault( row => row.PriceLevelType == candidate.PreferredPriceLevelType );
            Caption = candidate.PreferredPriceLevelType == PriceLevelType.PriceLevelCustom
                ? string.Format( OMS.Resources.Dictionary.l_itemPricingKeepCustomPrice, Format( sourceRow?.SellingPrice ) )
                : string.Format( OMS.Resources.Dictionary.l_itemPricingKeepLevel, LevelName( candidate.PreferredPriceLevelType ), Format( sourceRow?.SellingPrice ) );

            List<string> differences = new List<string>( );
            // Rows with no value at all are skipped, and the rest are listed in the order of their
            // price level enum values.
            foreach( CustomerItemPricingConflictDto row in rows.Where( HasAnyValue )
                .OrderBy( row => row.PriceLevelType ) ) {
                string description = DescribeRow( row );
                string difference = string.Format( OMS.Resources.Dictionary.l_itemPricingLevelDifference, LevelName( row.PriceLevelType ), description );
                if( !string.IsNullOrEmpty( description ) ) {
                    differences.Add( difference );
                }
            }
            // When every row was skipped, the subcaption shows the no-own-values text.
            SubCaption = differences.Count > 0
                ? string.Join( DifferenceSeparator, differences )
                : OMS.Resources.Dictionary.l_itemPricingNoOwnValues;

            // Details always start with the assignment id; the creation date and the last price
            // change are added only when present.
            List<string> details = new List<string> { string.Format( OMS.Resources.Dictionary.l_itemPricingAssignmentId, candidate.CustomerLinkedItemId ) };
            if( candidate.AssignmentCreateDate.HasValue ) {
                details.Add( string.Format( OMS.Resources.Dictionary.l_itemPricingCreatedOn,
                    candidate.AssignmentCreateDate.Value.ToString( ShortDateFormat, CultureInfo.CurrentCulture ) ) );
            }
            if( candidate.LastHistoryPrice.HasValue ) {
                // A missing LastHistoryDate is passed as null, which string.Format renders as
                // empty text.
                string change = string.Format( OMS.Resources.Dictionary.l_itemPricingLastChange, Format( candidate.LastHistoryPrice ), candidate.LastHistoryDate?.ToString( ShortDateFormat, CultureInfo.CurrentCulture ) );
                if( !string.IsNullOrEmpty( candidate.LastHistoryUserName ) ) {
                    change += string.Format( OMS.Resources.Dictionary.l_itemPricingLastChangeBy, candidate.LastHistoryUserName );
                }
                details.Add( change );
            }
            Details = string.Join( DetailSeparator, details );
        }

        /// <summary>
        /// Used through ForInherit; the option has no id, and its text names ParentSourceName, or
        /// ParentName when that is null.
        /// </summary>
        private PricingConflictOptionViewModel( CustomerItemPricingConflictDto candidate ) {
            string sourceName = candidate.ParentSourceName ?? candidate.ParentName;

            CustomerLinkedItemId = null;
            IsInheritOption = true;
            Caption = string.Format( OMS.Resources.Dictionary.l_itemPricingUseParentPrice, Format( candidate.ParentSellingPrice ) );
            SubCaption = string.Format( OMS.Resources.Dictionary.l_itemPricingFollowsParent, sourceName );
            Details = string.Format( OMS.Resources.Dictionary.l_itemPricingResolvesThroughParent, sourceName );
        }

        public static PricingConflictOptionViewModel ForInherit( CustomerItemPricingConflictDto candidate ) {
            return new PricingConflictOptionViewModel( candidate );
        }

        #endregion

        #region Properties

        /// <summary>
        /// Set by the customer view model after construction; while it is null, ticking changes
        /// only this option.
        /// </summary>
        public PricingConflictCustomerViewModel Owner { get; set; }

        public long? CustomerLinkedItemId { get; }

        public bool IsInheritOption { get; }

        public string Caption { get; }

        public string SubCaption { get; }

        public string Details { get; }

        public bool IsDetailsExpanded => _isDetailsExpanded;

        /// <summary>
        /// A tick chooses this option for its customer (and clears the customer's other option); clearing it leaves the
        /// customer with no choice.
        /// </summary>
        public bool IsSelected {
            get => _isSelected;
            // The field is set before Select runs, so unticking passes null and this option is not
            // cleared a second time; setting true on an already ticked option still calls Select
            // again.
            set {
                _isSelected = value;
                RaisePropertyChanged( nameof( IsSelected ) );
                Owner?.Select( value ? this : null );
            }
        }

        /// <summary>
        /// An inherit option yields a null id with IsInherit true, which is the pair Reselect
        /// matches.
        /// </summary>
        public PricingChoice AsChoice( ) {
            return new PricingChoice( CustomerLinkedItemId, IsInheritOption );
        }

        /// <summary>
        /// Clears the tick without calling Owner.Select, so the sibling that was just chosen stays
        /// recorded as SelectedOption.
        /// </summary>
        public void ClearSelection( ) {
            _isSelected = false;
            RaisePropertyChanged( nameof( IsSelected ) );
        }

        #endregion

        #region Methods

        private bool HasAnyValue( CustomerItemPricingConflictDto row ) {
            return row.SellingPrice.HasValue
                || row.Discount.HasValue
                || row.Margin.HasValue
                || row.DiscountPriceFrom.HasValue
                || row.DiscountPriceTo.HasValue;
        }

        /// <summary>
        /// For example, a selling price of 12.5 and a discount of 10 give the price in currency
        /// form followed by the discount part with "10%"; the date window is added when either date
        /// exists, and a missing end renders empty.
        /// </summary>
        private string DescribeRow( CustomerItemPricingConflictDto row ) {
            List<string> parts = new List<string>( );
            if( row.SellingPrice.HasValue ) {
                parts.Add( Format( row.SellingPrice ) );
            }
            if( row.Discount.HasValue ) {
                parts.Add( string.Format( OMS.Resources.Dictionary.l_itemPricingDiscountPart, Percent( row.Discount ) ) );
            }
            if( row.Margin.HasValue ) {
                parts.Add( string.Format( OMS.Resources.Dictionary.l_itemPricingMarginPart, Percent( row.Margin ) ) );
            }
            if( row.DiscountPriceFrom.HasValue || row.DiscountPriceTo.HasValue ) {
                parts.Add( string.Format( OMS.Resources.Dictionary.l_itemPricingWindowPart, row.DiscountPriceFrom?.ToString( ShortDateFormat, CultureInfo.CurrentCulture ), row.DiscountPriceTo?.ToString( ShortDateFormat, CultureInfo.CurrentCulture ) ) );
            }
            return string.Join( PartSeparator, parts );
        }

        /// <summary>
        /// The custom level uses its own label, and any other level uses its enum name with
        /// "PriceLevel" removed, so a member named PriceLevel2 shows as "2".
        /// </summary>
        private string LevelName( PriceLevelType level ) {
            return level == PriceLevelType.PriceLevelCustom ? OMS.Resources.Dictionary.l_itemPricingCustomPriceLevel : string.Format( OMS.Resources.Dictionary.l_itemPricingNamedPriceLevel, level.ToString( ).Replace( "PriceLevel", string.Empty ) );
        }

        /// <summary>
        /// Uses the invariant culture with up to four decimals, so 12.50 gives "12.5%" and 10 gives
        /// "10%".
        /// </summary>
        private string Percent( decimal? value ) {
            return value.HasValue ? value.Value.ToString( "0.####", CultureInfo.InvariantCulture ) + "%" : OMS.Resources.Dictionary.l_itemPricingValueNone;
        }

        /// <summary>
        /// C4 gives a currency string with four decimals in the current culture, so 12.5 shows as
        /// "$12.5000" under en-US; null shows the not-set text.
        /// </summary>
        private string Format( decimal? value ) {
            return value.HasValue ? value.Value.ToString( "C4", CultureInfo.CurrentCulture ) : OMS.Resources.Dictionary.l_itemPricingValueNotSet;
        }

        #endregion
    }
