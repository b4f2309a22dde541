/*
 * Shows an order address as read-only text, lets the user replace it through an edit dialog, and
 * copies the text to the clipboard on right-click. Changing OrderAddressModel or ShowDisplayName
 * rebuilds the text in AddressBlock from the formatted address plus a contact line when the model
 * carries one. The edit button copies the current address into an OrderAddressEditModel and passes
 * it to the dialog through the shared ViewParams "InputParameter" entry. A returned address is
 * assigned back to OrderAddressModel, which runs the same rebuild.
 */
namespace OMS.Controls.OrderAddress;

using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MireDex.Client.Utils;
using MireDex.Common.IoC;
using OMS.Resources;
using OMS.Domain.Models.Address;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Models.Address;
using OMS.ViewModels.Core.Helpers.Interfaces;
using OMS.ViewModels.Core.Navigation;

/// <summary>
/// Interaction logic for AddressControl.xaml
/// </summary>
public partial class AddressControl : UserControl
{
    private readonly INavigationExplorer _navigationExplorer;
    private readonly ISendNotificationManager _sendNotificationManager;
    private readonly ViewParams _viewParams;

    /// <summary>
    /// Only this property and ShowDisplayName have a change callback; HideAddressLine1 is read
    /// while formatting, but changing it alone does not rebuild the text.
    /// </summary>
    public static readonly DependencyProperty OrderAddressModelProperty =
        DependencyProperty.Register(
            nameof(OrderAddressModel),
            typeof(IDefaultOrderAddress),
            typeof(AddressControl),
            new PropertyMetadata(null, PropertyChangedCallback));

    public static readonly DependencyProperty ShowDisplayNameProperty =
        DependencyProperty.Register(
            nameof(ShowDisplayName),
            typeof(bool),
            typeof(AddressControl),
            new PropertyMetadata(false, PropertyChangedCallback));

    public static readonly DependencyProperty HideAddressLine1Property =
        DependencyProperty.Register(
            nameof(HideAddressLine1),
            typeof(bool),
            typeof(AddressControl),
            new PropertyMetadata(false));

    /// <summary>
    /// Passed to the edit dialog only when an address model is present.
    /// </summary>
    public static readonly DependencyProperty CustomerIdProperty =
     DependencyProperty.Register(
         nameof(CustomerId),
         typeof(long?),
         typeof(AddressControl),
         new PropertyMetadata(null));

    public static readonly DependencyProperty AskAboutSaveAddressProperty =
      DependencyProperty.Register(
          nameof(AskAboutSaveAddress),
          typeof(bool),
          typeof(AddressControl),
          new PropertyMetadata(false));

    public static readonly DependencyProperty AddressTypeProperty =
   DependencyProperty.Register(
   nameof(AddressType),
   typeof(AddressType),
   typeof(AddressControl),
   new PropertyMetadata(AddressType.None));

    public static readonly DependencyProperty EntityTypeProperty =
   DependencyProperty.Register(
       nameof(EntityType),
       typeof(BusinessObjectType),
       typeof(AddressControl),
       new PropertyMetadata(BusinessObjectType.None));

    /// <summary>
    /// Backs the ShowEditIcon property; its default is true, unlike the other bool properties of
    /// this control.
    /// </summary>
    public static readonly DependencyProperty ShowTimeSelectorProperty =
        DependencyProperty.Register(
            nameof(ShowEditIcon),
            typeof(bool),
            typeof(AddressControl),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None));

    public AddressControl()
    {
        InitializeComponent();

        _navigationExplorer = IocContainerProvider.Instance.Resolve<INavigationExplorer>();
        _viewParams = IocContainerProvider.Instance.Resolve<ViewParams>();
        _sendNotificationManager = IocContainerProvider.Instance.Resolve<ISendNotificationManager>();
    }

    public bool ShowDisplayName
    {
        get => (bool)GetValue(ShowDisplayNameProperty);
        set { SetValue(ShowDisplayNameProperty, value); }
    }

    public bool ShowEditIcon
    {
        get => (bool)GetValue(ShowTimeSelectorProperty);
        set => SetValue(ShowTimeSelectorProperty, value);
    }

    public bool HideAddressLine1
    {
        get => (bool)GetValue(HideAddressLine1Property);
        set { SetValue(HideAddressLine1Property, value); }
    }

    public bool AskAboutSaveAddress
    {
        get => (bool)GetValue(AskAboutSaveAddressProperty);
        set { SetValue(AskAboutSaveAddressProperty, value); }
    }

    public long? CustomerId
    {
        get => (long?)GetValue(CustomerIdProperty);
        set { SetValue(CustomerIdProperty, value); }
    }

    public BusinessObjectType EntityType
    {
        get => (BusinessObjectType)GetValue(EntityTypeProperty);
        set { SetValue(EntityTypeProperty, value); }
    }

    public AddressType AddressType
    {
        get => (AddressType)GetValue(AddressTypeProperty);
        set { SetValue(AddressTypeProperty, value); }
    }

    public IDefaultOrderAddress? OrderAddressModel
    {
        get => (IDefaultOrderAddress)GetValue(OrderAddressModelProperty);
        set => SetValue(OrderAddressModelProperty, value);
    }

    /// <summary>
    /// Shared by OrderAddressModel and ShowDisplayName; it formats the current OrderAddressModel
    /// whichever of the two changed.
    /// </summary>
    private static void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is AddressControl ctrl)
        {
            // The as cast yields null when the model does not implement IOrderAddress, and the
            // address line then falls back to an empty string below.
            var orderAddress = ctrl.OrderAddressModel as IOrderAddress;
            // Both helpers run before FormattedAddress is read below; AddDisplayName is applied
            // only while ShowDisplayName is true.
            AddressHelper.FormatOrderAddressEx(orderAddress, ctrl.HideAddressLine1);
            if (ctrl.ShowDisplayName)
            {
                AddressHelper.AddDisplayName(orderAddress);
            }

            var addresses = new List<string>
            {
                orderAddress?.FormattedAddress ?? string.Empty,
            };

            // A contact line is added only for models that also implement
            // IOrderAddressWithContact.
            if (ctrl.OrderAddressModel is IOrderAddressWithContact orderAddressWithContact)
            {
                addresses.Add(AddressHelper.FormatContact(orderAddressWithContact));
            }

            // Empty entries are dropped, so an address "A" with an empty contact line shows just
            // "A", while "A" with contact "C" shows "A\r\nC".
            ctrl.AddressBlock.Text = string.Join("\r\n", addresses.Where(x => !string.IsNullOrEmpty(x)));
        }
    }

    private void OnEditButtonClick(object sender, RoutedEventArgs e)
    {
        // EntityType, AddressType and AskAboutSaveAddress come from this control's properties, not
        // from the address model.
        var orderAddressEditModel = new OrderAddressEditModel
        {
            AddressType = AddressType,
            EntityType = EntityType,
            AskAboutSaveAddress = AskAboutSaveAddress,
        };

        if (OrderAddressModel != null)
        {
            // The dialog gets a field-by-field copy as an OrderAddressDto, so edits there do not
            // touch the bound model until a result is assigned back.
            orderAddressEditModel.Address = new OrderAddressDto
            {
                Id = OrderAddressModel.Id,
                EntityType = EntityType,
                AddressType = AddressType,
                EntityId = OrderAddressModel.EntityId,
                Name = OrderAddressModel.Name,
                Address1 = OrderAddressModel.Address1,
                Address2 = OrderAddressModel.Address2,
                Address3 = OrderAddressModel.Address3,
                State = OrderAddressModel.State,
                City = OrderAddressModel.City,
                Country = OrderAddressModel.Country,
                Phone = OrderAddressModel.Phone,
                Phone2 = OrderAddressModel.Phone2,
                Notes = OrderAddressModel.Notes,
                Zip = OrderAddressModel.Zip,
                ShipContactId = OrderAddressModel.ShipContactId,
                ShipContact = OrderAddressModel.ShipContact,
                SaveAsDefault = OrderAddressModel.SaveAsDefault,
                FormattedAddress = OrderAddressModel.FormattedAddress,
                ClassificationType = OrderAddressModel.ClassificationType,
                ZoneId = OrderAddressModel.ZoneId,
                ZoneName = OrderAddressModel.ZoneName,
                CustomerAddressId = OrderAddressModel.CustomerAddressId,
            };

            // CustomerId is passed only when there is an existing address to edit.
            orderAddressEditModel.CustomerId = CustomerId;
        }

        _viewParams["InputParameter"] = orderAddressEditModel;

        var dialogResult = _navigationExplorer.ShowOrderAddressEditDialog();

        // Only a non-null IDefaultOrderAddress output replaces the model; assigning it raises the
        // change callback, which refreshes the displayed text.
        var outputResult = dialogResult.GetOutputResult<IDefaultOrderAddress>();
        if (outputResult != null)
        {
            OrderAddressModel = outputResult;
        }
    }

    /// <summary>
    /// Right-clicking anywhere on the control copies the displayed text, including any contact
    /// line, and shows an informational notification.
    /// </summary>
    protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
    {
        Clipboard.SetText(AddressBlock.Text);
        _sendNotificationManager.Info(Dictionary.m_AddressCopied);
    }
}
