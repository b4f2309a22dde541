/*
 * Backs the screen that creates or edits one custom dictionary: its name, its list of values and
 * the business object types it applies to. InitViewParamsInternal reads the dictionary Id and an
 * optional starting name, which InitializeInternal passes to CustomDictionaryService.LoadParent.
 * Each loaded value is wrapped in a row view model. A fixed set of setting rows is built, and the
 * rows matching the saved settings are ticked. Save copies the non-empty rows and the ticked
 * settings back onto the model before SaveModelAsync sends them to the service. Value rows call
 * back through ParentViewModel, and the shared uniqueness checks refresh command state through
 * RaiseCanExecuteChanged.
 */
using OMS.Attributes;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Remote.Services.Dictionaries;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.CustomDictionary;
using OMS.Utils;
using OMS.Utils.Helpers.Messenger;
using OMS.ViewModels.Core;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Helpers;
using OMS.ViewModels.Core.Locators;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.View.Core;
using OMS.View.Core.UserControls.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MireDex.Client.Commands;
using TplExtensions = Microsoft.VisualStudio.Threading.TplExtensions;

namespace OMS.ViewModels.Dictionary.CustomDictionary
{
	using Dictionary = OMS.Resources.Dictionary;

	public class CustomDictionaryEditViewModel : EditViewModel< CustomDictionaryParentDto >
	{
		/// <summary>
		/// Used for loading, the name check, saving, the delete checks and the per-entity-type
		/// lookups.
		/// </summary>
		private readonly CustomDictionaryService _customDictionaryService;
		private readonly MessageDialog _messageDialog;

		/// <summary>
		/// Stays null until InitializeInternal runs, which is why CanSave and CanDeleteItem test it
		/// for null first.
		/// </summary>
		private ObservableRangeCollection< CustomDictionaryItemViewModel > _dictionaryItems;
		private bool _selectAll;
		/// <summary>
		/// Result of the last server name check. ServerUniqueRule reads it through
		/// IsUniqueProperty, so it must be set before Validate runs on Name.
		/// </summary>
		private bool _isNameUnique;
		private CustomDictionaryItemViewModel _selectedItem;

		public CustomDictionaryEditViewModel( IValidationManager validationManager, MireDex.Client.Utils.ViewParams viewParams, NavigationManager navigationManager, Messenger messenger, CustomDictionaryService customDictionaryService,
											  MessageDialog messageDialog ) : base( validationManager, viewParams, navigationManager, messenger )
		{
			_customDictionaryService	= customDictionaryService;
			_messageDialog				= messageDialog;
		}

		public DelegateCommand DeleteCommand
		{
			get
			{
				// The command parameter is the hosting window. It is enabled only once the
				// dictionary has an Id, that is, once it has been stored.
				return GetCommand< DelegateCommand, BaseChildControl >( () => DeleteCommand, Delete, CanDelete );
			}
		}

		public DelegateCommand DeleteItemCommand
		{
			get
			{
				return GetCommand< DelegateCommand >( () => DeleteItemCommand, DeleteItem, CanDeleteItem );
			}
		}

		public DelegateCommand AddDictionaryItemCommand
		{
			get
			{
				// No can-execute delegate is given, so adding a row is always allowed.
				return GetCommand< DelegateCommand >( () => AddDictionaryItemCommand, AddDictionaryItem );
			}
		}

		public bool SelectAll
		{
			get
			{
				return _selectAll;
			}
		}

		public bool IsNameUnique
		{
			get
			{
				return _isNameUnique;
			}
			set
			{
				// The setter raises no change notification. ValidateNameUnique runs Validate
				// itself after setting this value.
				_isNameUnique = value;
			}
		}

		/// <summary>
		/// Rules run in the given order: the name is required, it must be unique on the server, and
		/// it may be at most 50 characters long.
		/// </summary>
		[RequiredRule( Order = 0 )]
		[ServerUniqueRule( Order = 1, IsUniqueProperty = nameof( IsNameUnique ), ErrorMessage = "Name is not unique." )]
		[StringLengthRule( 50, Order = 2 )]
		public string Name
		{
			get
			{
				return Model.Name;
			}
			set
			{
				SetProperty( () => Name, () => Model.Name, Model, value );
				// The server check is started but not awaited. Until it answers, the unique rule
				// still sees the previous IsNameUnique value, and ValidateNameUnique then runs the
				// validation again.
				ValidateNameUnique();
			}
		}


		/// <summary>
		/// Filled by InitDefaultSettings, one row per entity type. Only the rows ticked here are
		/// saved.
		/// </summary>
		public List< CustomDictionarySettingViewModel > Settings{ get; set; }

		public int? Index
		{
			get
			{
				return Model.Index;
			}
		}

		public CustomDictionaryType Type
		{
			get
			{
				return Model.Type;
			}
		}


		public CustomDictionaryItemViewModel SelectedItem
		{
			get
			{
				return _selectedItem;
			}
			set
			{
				SetProperty( () => SelectedItem, ref _selectedItem, value );
			}
		}


		public ObservableRangeCollection< CustomDictionaryItemViewModel > DictionaryItems
		{
			get
			{
				return _dictionaryItems;
			}
			set
			{
				_dictionaryItems = value;
			}
		}

		public bool IsInactive
		{
			get
			{
				return Model.IsInactive;
			}
		}

		/// <summary>
		/// Taken from the "AddNewSearch" view parameter and passed to LoadParent together with Id.
		/// </summary>
		public string NewItemName { get; set; }

		
		/// <summary>
		/// Runs the uniqueness check again on every value row, so duplicate errors are set or
		/// cleared for all of them, then refreshes the command states.
		/// </summary>
		public void CheckOtherItems()
		{
			foreach( var parentDictionaryItemViewModel in DictionaryItems )
			{
				parentDictionaryItemViewModel.ValidateNameUnique();
			}

			RaiseCanExecuteChanged();
		}

		protected override void InitViewParamsInternal()
		{
			base.InitViewParamsInternal();

			// May be null. It is passed unchanged to LoadParent and to NameUnique.
			Id = ViewParams.Get< long? >( nameof( Id ) );
			NewItemName = ViewParams.Get< string >( "AddNewSearch" );
		}

		protected override async Task< bool > InitializeInternal()
		{
			if( !await base.InitializeInternal() ) return false;
			
			// Must run before the loop below, which looks up rows in Settings and would fail on a
			// null list.
			InitDefaultSettings();
			
			Model = await _customDictionaryService.LoadParent( Id, NewItemName );
			// Runs after Model is assigned because Name reads Model.Name. An empty name skips the
			// server call.
			ValidateNameUnique();

			// Loaded items are wrapped one to one. Unlike DeleteItem, this step adds no empty
			// padding rows.
			DictionaryItems = new ObservableRangeCollection< CustomDictionaryItemViewModel >();

			foreach( var customDictionaryItem in Model.Items )
			{
				DictionaryItems.Add( CreateRowViewModel( customDictionaryItem ) );
			}

			foreach( var customDictionarySettingDto in Model.Settings )
			{
				// A saved setting whose EntityType has no default row is ignored, so it does not
				// appear on this screen; one that has a row ticks it, so Save sends it again.
				var setting = Settings.FirstOrDefault( x => x.EntityType == customDictionarySettingDto.EntityType );
				if( setting != null ) setting.Model = customDictionarySettingDto;
				if( setting != null ) setting.Selected = true;
			}

			return true;
		}

		/// <summary>
		/// Builds 23 rows in this order, each resolved fresh from the locator and pointing back to
		/// this view model. The "Columns" rows for detail types set CanNotBeRequired and
		/// CanDisplayOnPdf. The "Info" rows leave both at their defaults. Dropship and
		/// CustomerCredit get no OverrideName.
		/// </summary>
		private void InitDefaultSettings()
		{
			Settings = new List< CustomDictionarySettingViewModel >();
			var settingModel = DependencyLocatorBase.Resolve< CustomDictionarySettingViewModel >();
			settingModel.Model = new CustomDictionarySettingDto
			{
				EntityType = BusinessObjectType.SaleOrder
			};
			settingModel.OverrideName = "Sale Order Info";
			settingModel.ParentViewModel = this;
			Settings.Add( settingModel );

			settingModel = DependencyLocatorBase.Resolve< CustomDictionarySettingViewModel >();
			settingModel.Model = new CustomDictionarySettingDto
			{
				EntityType = BusinessObjectType.SaleOrderDetail
			};
			settingModel.CanNotBeRequired = true;
			settingModel.CanDisplayOnPdf  = true;
			settingModel.OverrideName = "Sale Order Columns";
			settingModel.ParentViewModel  = this;

			Settings.Add( settingModel );

			settingModel = DependencyLocatorBase.Resolve< CustomDictionarySettingViewModel >();
			settingModel.Model = new CustomDictionarySettingDto
			{
				EntityType = BusinessObjectType.Invoice
			};
			settingModel.OverrideName = "Invoice Info";
			settingModel.ParentViewModel = this;
			Settings.Add( settingModel );

			settingModel = DependencyLocatorBase.Resolve< CustomDictionarySettingViewModel >();
			settingModel.Model = new CustomDictionarySettingDto
			{
				EntityType = BusinessObjectType.SaleInvoiceDetail
			};
			settingModel.CanNotBeRequired = true;
			settingModel.CanDisplayOnPdf  = true;
			settingModel.OverrideName = "Invoice Columns";
			settingModel.ParentViewModel  = this;
			Settings.Add( settingModel );

			settingModel = DependencyLocatorBase.Resolve< CustomDictionarySettingViewModel >();
			settingModel.Model = new CustomDictionarySettingDto
			{
				EntityType = BusinessObjectType.ShipOrder
			};
			settingModel.OverrideName = "Ship Order Info";
			settingModel.ParentViewModel = this;
			Settings.Add( settingModel );

			settingModel = DependencyLocatorBase.Resolve< CustomDictionarySettingViewModel >();
			settingModel.Model = new CustomDictionarySettingDto
			{
				EntityType = BusinessObjectType.ShipOrderDetail
			};
			settingModel.CanNotBeRequired = true;
			settingModel.CanDisplayOnPdf  = true;
			settingModel.OverrideName = "Ship Order Columns";
			settingModel.ParentViewModel  = this;
			Settings.Add( settingModel );

			settingModel = DependencyLocatorBase.Resolve< CustomDictionarySettingViewModel >();
			settingModel.Model = new CustomDictionarySettingDto
			{
				EntityType = BusinessObjectType.PickOrderDetail
			};
			settingModel.CanNotBeRequired = true;
			settingModel.CanDisplayOnPdf  = true;
			settingModel.OverrideName = "Pick Order Columns";
			settingModel.ParentViewModel  = this;
			Settings.Add( settingModel );
			
			settingModel = DependencyLocatorBase.Resolve< CustomDictionarySettingViewModel >();
			settingModel.Model = new CustomDictionarySettingDto
			{
				EntityType = BusinessObjectType.LoadTracking
			};
			settingModel.OverrideName = "Shipment Load Tracking Info";
			settingModel.ParentViewModel = this;
			Settings.Add( settingModel );

			settingModel = DependencyLocatorBase.Resolve< CustomDictionarySettingViewModel >();
			settingModel.Model = new CustomDictionarySettingDto
			{
				EntityType = BusinessObjectType.LoadTrackingDetail
			};
			settingModel.CanNotBeRequired = true;
			settingModel.CanDisplayOnPdf  = true;
			settingModel.OverrideName = "Shipment Load Tracking Columns";
			settingModel.ParentViewModel  = this;
			Settings.Add( settingModel );

			settingModel = DependencyLocatorBase.Resolve< CustomDictionarySettingViewModel >();
			settingModel.Model = new CustomDictionarySettingDto
			{
				EntityType = BusinessObjectType.ItemReceipt
			};
			settingModel.OverrideName = "Item Receipt Info";
			settingModel.ParentViewModel = this;
			Settings.Add( settingModel );

			settingModel = DependencyLocatorBase.Resolve< CustomDictionarySettingViewModel >();
			settingModel.Model = new CustomDictionarySettingDto
			{
				EntityType = BusinessObjectType.ItemReceiptDetail
			};
			settingModel.CanNotBeRequired = true;
			settingModel.CanDisplayOnPdf  = true;
			settingModel.OverrideName = "Item Receipt Columns";
			settingModel.ParentViewModel  = this;
			Settings.Add( settingModel );

			settingModel = DependencyLocatorBase.Resolve< CustomDictionarySettingViewModel >();
			settingModel.Model = new CustomDictionarySettingDto
			{
				EntityType = BusinessObjectType.Bill
			};
			settingModel.OverrideName = "Bill Info";
			settingModel.ParentViewModel = this;
			Settings.Add( settingModel );

			settingModel = DependencyLocatorBase.Resolve< CustomDictionarySettingViewModel >();
			settingModel.Model = new CustomDictionarySettingDto
			{
				EntityType = BusinessObjectType.BillDetail
			};
			settingModel.CanNotBeRequired = true;
			settingModel.CanDisplayOnPdf  = true;
			settingModel.OverrideName = "Bill Columns";
			settingModel.ParentViewModel  = this;
			Settings.Add( settingModel );

			settingModel = DependencyLocatorBase.Resolve< CustomDictionarySettingViewModel >();
			settingModel.Model = new CustomDictionarySettingDto
			{
				EntityType = BusinessObjectType.VendorCredit
			};
			settingModel.OverrideName = "Vendor Credit Info";
			settingModel.ParentViewModel = this;
			Settings.Add( settingModel );

			settingModel = DependencyLocatorBase.Resolve< CustomDictionarySettingViewModel >();
			settingModel.Model = new CustomDictionarySettingDto
			{
				EntityType = BusinessObjectType.VendorCreditDetail
			};
			settingModel.CanNotBeRequired = true;
			settingModel.CanDisplayOnPdf  = true;
			settingModel.OverrideName = "Vendor Credit Columns";
			settingModel.ParentViewModel  = this;
			Settings.Add( settingModel );

			// This is the only entity type that CheckSelectionEntitiesAsync restricts.
			settingModel = DependencyLocatorBase.Resolve< CustomDictionarySettingViewModel >();
			settingModel.Model = new CustomDictionarySettingDto
			{
				EntityType = BusinessObjectType.Dropship
			};
			settingModel.ParentViewModel = this;
			Settings.Add( settingModel );
			
			settingModel = DependencyLocatorBase.Resolve< CustomDictionarySettingViewModel >();
			settingModel.Model = new CustomDictionarySettingDto
			{
				EntityType = BusinessObjectType.CustomerCredit
			};
			settingModel.ParentViewModel = this;
			Settings.Add( settingModel );

			settingModel = DependencyLocatorBase.Resolve< CustomDictionarySettingViewModel >();
			settingModel.Model = new CustomDictionarySettingDto
			{
				EntityType = BusinessObjectType.CustomerCreditDetail
			};
			settingModel.CanNotBeRequired = true;
			settingModel.CanDisplayOnPdf  = true;
			settingModel.OverrideName = "Customer Credit Columns";
			settingModel.ParentViewModel  = this;
			Settings.Add( settingModel );

			settingModel = DependencyLocatorBase.Resolve< CustomDictionarySettingViewModel >();
			settingModel.Model = new CustomDictionarySettingDto
			{
				EntityType = BusinessObjectType.PurchaseOrder
			};
			settingModel.OverrideName = "Purchase Order Info";
			settingModel.ParentViewModel = this;
			Settings.Add( settingModel );

			settingModel = DependencyLocatorBase.Resolve< CustomDictionarySettingViewModel >();
			settingModel.Model = new CustomDictionarySettingDto
			{
				EntityType = BusinessObjectType.PurchaseOrderItem
			};
			settingModel.CanNotBeRequired = true;
			settingModel.CanDisplayOnPdf  = true;
			settingModel.OverrideName = "Purchase Order Columns";
			settingModel.ParentViewModel  = this;
			Settings.Add( settingModel );

			// ESD and Sku set CanNotBeRequired but not CanDisplayOnPdf, unlike the "Columns" rows.
			settingModel = DependencyLocatorBase.Resolve< CustomDictionarySettingViewModel >();
			settingModel.Model = new CustomDictionarySettingDto
			{
				EntityType = BusinessObjectType.ESD
			};
			settingModel.CanNotBeRequired = true;
			settingModel.OverrideName = "Item Info";
			settingModel.ParentViewModel  = this;
			Settings.Add( settingModel );

			settingModel = DependencyLocatorBase.Resolve< CustomDictionarySettingViewModel >();
			settingModel.Model = new CustomDictionarySettingDto
			{
				EntityType = BusinessObjectType.Sku
			};
			settingModel.CanNotBeRequired = true;
			settingModel.OverrideName = "Item List";
			settingModel.ParentViewModel  = this;
			Settings.Add( settingModel );

			settingModel = DependencyLocatorBase.Resolve< CustomDictionarySettingViewModel >();
			settingModel.Model = new CustomDictionarySettingDto
			{
				EntityType = BusinessObjectType.ExchangeFulfillmentOrder
			};
			// Sets false explicitly and gives no OverrideName.
			settingModel.CanNotBeRequired  = false;
			settingModel.ParentViewModel = this;
			Settings.Add( settingModel );
		}

		protected override async Task< bool > Save( BaseChildControl window )
		{
			// A setting row that was changed but left unticked would be dropped silently by the
			// filter below, so the save is refused instead.
			if( Settings.Any( x => x.Edited && !x.Selected ) )
			{
				_messageDialog.Show( Dictionary.m_cannotUseSameDictionaryMultipleTimesOrMultipleDifferentDictionaries );
				return false;
			}

			// Padding rows are flagged IsEmptyItem and are left out. For example, 35 rows of which
			// 3 are filled store 3 items.
			Model.Items = DictionaryItems.Where( x => !x.IsEmptyItem ).Select( x => x.Model ).ToList();

			Model.Settings = Settings.Where(x => x.Selected).Select(x => x.Model).ToList();

			// The base save continues with the model now holding the items and the ticked
			// settings.
			return await base.Save( window );
		}

		/// <summary>
		/// Stores the list with the values and settings that Save put on the model, and tells the
		/// list screen.
		/// </summary>
		protected override async Task< bool > SaveModelAsync( BaseChildControl window )
		{
			// If the service reports failure, this returns false and no update message is sent.
			if( !await _customDictionaryService.Save( Model, Model.Items, Model.Settings, false ) ) return false;

			Messenger.Send( EventMessageTypes.CustomDictionaryUpdated, true );

			return true;
		}

		/// <summary>
		/// Errors on empty padding rows are ignored, so blank rows never block saving. Only filled
		/// rows with errors do.
		/// </summary>
		protected override bool CanSave( BaseChildControl window )
		{
			if( DictionaryItems == null ) return false;
			var anyItemsWithError = DictionaryItems.Where( x => !x.IsEmptyItem ).Any( x => x.HasErrors );

			return base.CanSave( window ) && !anyItemsWithError;
		}

		/// <summary>
		/// The window is closed before the server check, so both the refusal message and the
		/// confirmation appear after it is gone. Model.Id!.Value relies on CanDelete having
		/// required an Id.
		/// </summary>
		private async void Delete(BaseChildControl window)
		{
			window.Close();
			if (!await _customDictionaryService.CanDelete(Model.Id!.Value))
			{
				_messageDialog.Show(Dictionary.m_youCannotDeleteCustomDictionary);
				return;
			}
			if (_messageDialog.Show(Dictionary.m_areYouSureWantToDeleteCustomDictionary, MessageType.Question, MessageBoxButton.YesNo) != MessageBoxResult.Yes) return;

			await _customDictionaryService.DeleteById(Model.Id!.Value);
		}

		private bool CanDelete( BaseChildControl window )
		{
			return Model.Id.HasValue;
		}

		/// <summary>
		/// An empty name counts as unique and is left to RequiredRule. That early return also skips
		/// Validate and RaiseCanExecuteChanged. This method is async void, so callers do not wait
		/// for the answer.
		/// </summary>
		private async void ValidateNameUnique()
		{
			if( string.IsNullOrEmpty( Name ) )
			{
				IsNameUnique = true;
				return;
			}

			IsNameUnique = await _customDictionaryService.NameUnique( Id, Name );
			Validate( () => Name );
			RaiseCanExecuteChanged();
		}

		/// <summary>
		/// The new row is flagged empty, so it is not saved and its errors do not block CanSave
		/// until it is no longer empty. Its Initialize call is fire-and-forget and starts before
		/// ParentViewModel is set.
		/// </summary>
		private void AddDictionaryItem()
		{
			var rowToAdd = DependencyLocatorBase.Resolve< CustomDictionaryItemViewModel >();
			rowToAdd.IsEmptyItem    = true;
			TplExtensions.Forget( rowToAdd.Initialize() );
			rowToAdd.ParentViewModel = this;
			DictionaryItems.Add( rowToAdd );
			// Selects the row just appended, which is the last one in the list.
			SelectedItem = DictionaryItems.LastOrDefault();
		}

		
		private async void DeleteItem()
		{
			// Only rows already stored, that is rows with an Id, are checked on the server.
			// Selected rows that were never saved are removed without a check, and if none were
			// saved an empty array is sent.
			var listIds = DictionaryItems.Where( x => !x.IsEmptyItem && x.Selected ).Where( x => x.Id.HasValue )
				.Select( x => x.Id!.Value ).ToArray();

			var itemIsInUse = await _customDictionaryService.DictionaryItemIsInUse( listIds );

			if( itemIsInUse )
			{
				_messageDialog.Show( Dictionary.m_youCannotDeleteCustomDictionaryValue, MessageType.Warning, MessageBoxButton.OK );
				return;
			}

			if( _messageDialog.Show( Dictionary.m_areYouSureWantToDeleteDictionaryItem, MessageType.Question,
			                         MessageBoxButton.YesNo ) != MessageBoxResult.Yes )
				return;
			// Removes every selected non-empty row, including unsaved ones, once the user
			// confirms.
			DictionaryItems.RemoveRange( DictionaryItems.Where( x => !x.IsEmptyItem && x.Selected ) );
			// Pads the grid back up to 35 rows. For example, 40 rows with 8 deleted leaves 32, so
			// 3 empty rows are added.
			if( DictionaryItems.Count < 35 )
			{
				for( var i = DictionaryItems.Count; i < 35; i++ )
				{
					var rowToAdd = DependencyLocatorBase.Resolve< CustomDictionaryItemViewModel >();
					rowToAdd.IsEmptyItem    = true;
					// The Task returned by Initialize is neither awaited nor passed to Forget
					// here.
					rowToAdd.Initialize();
					rowToAdd.ParentViewModel = this;
					DictionaryItems.Add( rowToAdd );
				}
			}
			// Removing a row can clear a duplicate-name conflict on the rows that remain, so every
			// row is checked again.
			foreach( var dictionaryItem in DictionaryItems )
			{
				dictionaryItem.ValidateNameUnique();
			}
				
			RaiseCanExecuteChanged();
		}

		/// <summary>
		/// Needs at least one ticked non-empty row and a current SelectedItem. Ticked padding rows
		/// alone do not enable the command.
		/// </summary>
		private bool CanDeleteItem()
		{
			if( DictionaryItems == null ) return false;
			var anyNotEmptySelectedItems = DictionaryItems.Where( x => !x.IsEmptyItem )
				.Any( x => x.Selected );
			return anyNotEmptySelectedItems && SelectedItem != null;
		}

		/// <summary>
		/// Wraps a stored item: it copies the DTO's Id and marks the row non-empty so that Save
		/// keeps it. ParentViewModel is set before the fire-and-forget Initialize starts.
		/// </summary>
		private CustomDictionaryItemViewModel CreateRowViewModel( CustomDictionaryItemDto x )
		{
			var viewModel = DependencyLocatorBase.Resolve< CustomDictionaryItemViewModel >();
			viewModel.Model         = x;
			viewModel.Id            = x.Id;
			viewModel.IsEmptyItem   = false;
			viewModel.ParentViewModel = this;
			TplExtensions.Forget( viewModel.Initialize() );
			return viewModel;
		}

		/// <summary>
		/// Only Dropship is restricted. If any other dictionary already uses that entity type, the
		/// message is shown and the tick is removed. For example, if the lookup returns ids 4 and 9
		/// and this dictionary is 9, the count is 1 and the tick is cleared. For a new dictionary,
		/// Model.Id is null, so every returned dictionary counts. The method returns true in every
		/// case.
		/// </summary>
		public async Task< bool > CheckSelectionEntitiesAsync(CustomDictionarySettingViewModel setting)
		{
			if (setting.EntityType == BusinessObjectType.Dropship)
			{
				var allDictionaries = await _customDictionaryService.LoadListForEntityType(BusinessObjectType.Dropship);
				if (allDictionaries.Count(x => x.Id != Model.Id) > 0)
				{
					_messageDialog.Show(Dictionary.m_cannotUseMoreThanOneDictionaryWithItemScan);
					setting.Selected = false;
				}
			}

			return true;
		}
	}
}
