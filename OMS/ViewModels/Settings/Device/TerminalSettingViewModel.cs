using System.IO.Ports;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.Shared.Common;
using OMS.Shared.Common.Enums.SequelPayEngine;
using OMS.Utils.Settings.Terminal;
using OMS.ViewModels.Core.Attributes;
using OMS.ViewModels.Core.Base;
using OMS.ViewModels.Core.Navigation;
using OMS.ViewModels.Core.Validation;
using OMS.Models.Shared.Payment.Merchant.Enums;


namespace OMS.ViewModels.Settings.Device
{
    /// <summary>
    ///     ViewModel for Terminal Setting
    /// </summary>
    /// <seealso cref="EditViewModel{TerminalSetting}" />
    public class TerminalSettingViewModel : EditViewModel<TerminalSetting>
    {
        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="TerminalSettingViewModel" /> class.
        /// </summary>
        public TerminalSettingViewModel(IValidationManager validationManager, ViewParams viewParams, NavigationManager navigationManager, OMS.Utils.Helpers.Messenger.Messenger messenger) : base(validationManager, viewParams, navigationManager, messenger)
        {
        }



        #endregion

        #region Fields

        /// <summary>
        ///     The index
        /// </summary>
        private int _index;

        /// <summary>
        ///     The parent view model
        /// </summary>
        private WeakReferenceEx<DeviceSettingsViewModel> _parentViewModel;

        #endregion

        #region Properties

        /// <summary>
        ///     Gets the delete command.
        /// </summary>
        /// <value>
        ///     The delete command.
        /// </value>
        public DelegateCommand DeleteCommand
        {
            // The command is created on first access through GetCommand and bound to Delete, so
            // every binding shares one instance.
            get { return GetCommand(() => DeleteCommand, Delete); }
        }

        /// <summary>
        ///     Gets or sets the parent view model.
        /// </summary>
        /// <value>
        ///     The parent view model.
        /// </value>
        public DeviceSettingsViewModel ParentViewModel
        {
            // Returns null once the parent has been collected or was never set, since only a weak
            // reference is kept.
            get { return _parentViewModel?.Target; }

            // Only a weak reference is held so the child does not keep the parent list alive;
            // assigning null wraps null and the getter then yields null.
            set { _parentViewModel = new WeakReferenceEx<DeviceSettingsViewModel>(value); }
        }

        /// <summary>
        ///     Gets a value indicating whether this <see cref="TerminalSettingViewModel" /> is default.
        /// </summary>
        /// <value>
        ///     <c>true</c> if default; otherwise, <c>false</c>.
        /// </value>
        public bool Default { get => Model.Default; set { Model.Default = value; RaisePropertyChanged(() => Default); if (value) ParentViewModel?.SetDefaultTerminal(this); } }

        /// <summary>
        ///     Gets a value indicating whether this instance is COM device.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is COM device; otherwise, <c>false</c>.
        /// </value>
        public bool IsComDevice => Model.ConnectionType == TerminalConnectionType.COM;

        /// <summary>
        ///     Gets the index.
        /// </summary>
        /// <value>
        ///     The index.
        /// </value>
        public int Index { get => _index; set { _index = value; RaisePropertyChanged(() => Index); } }

        /// <summary>
        ///     Gets the name of the device.
        /// </summary>
        /// <value>
        ///     The name of the device.
        /// </value>
        [RequiredRule]
        public string DeviceName { get => Model.DeviceName; set => SetProperty(() => DeviceName, () => Model.DeviceName, Model, value); }

        /// <summary>
        ///     Gets the IP.
        /// </summary>
        /// <value>
        ///     The ip.
        /// </value>
        [RequiredRule(IsDisableValidationProperty = nameof(IsComDevice))]
        [IpRule]
        public string IP { get => Model.IP; set => SetProperty(() => IP, () => Model.IP, Model, value); }

        /// <summary>
        ///     Gets a value indicating whether this instance is port disabled.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is port disabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsDisablePort => Model.ConnectionType == TerminalConnectionType.COM || Model.ProviderType == PaymentProviderType.PayByLink;

        /// <summary>
        ///     Gets the port.
        /// </summary>
        /// <value>
        ///     The port.
        /// </value>
        [RequiredRule(IsDisableValidationProperty = nameof(IsDisablePort))]
        [StringLengthRule(5)]
        public string Port { get => Model.Port; set => SetProperty(() => Port, () => Model.Port, Model, value); }

        /// <summary>
        ///     Gets the name of the serial port.
        /// </summary>
        /// <value>
        ///     The name of the serial port.
        /// </value>
        [RequiredRule(IsEnableValidationProperty = nameof(IsComDevice))]
        public string SerialPortName { get => Model.SerialPortName; set => SetProperty(() => SerialPortName, () => Model.SerialPortName, Model, value); }

        /// <summary>
        ///     Gets the bits per second.
        /// </summary>
        /// <value>
        ///     The bits per second.
        /// </value>
        [RequiredRule(IsEnableValidationProperty = nameof(IsComDevice))]
        public int? BitsPerSecond { get => Model.BitsPerSecond; set => SetProperty(() => BitsPerSecond, () => Model.BitsPerSecond, Model, value); }

        /// <summary>
        ///     Gets the data bits.
        /// </summary>
        /// <value>
        ///     The data bits.
        /// </value>
        [RequiredRule(IsEnableValidationProperty = nameof(IsComDevice))]
        public int? DataBits { get => Model.DataBits; set => SetProperty(() => DataBits, () => Model.DataBits, Model, value); }

        /// <summary>
        ///     Gets the parity.
        /// </summary>
        /// <value>
        ///     The parity.
        /// </value>
        [RequiredRule(IsEnableValidationProperty = nameof(IsComDevice))]
        public Parity? Parity { get => Model.Parity; set => SetProperty(() => Parity, () => Model.Parity, Model, value); }

        /// <summary>
        ///     Gets the serial ports.
        /// </summary>
        /// <value>
        ///     The serial ports.
        /// </value>
        public IList<string> SerialPorts { get; set; }

        /// <summary>
        ///     Initializes the asynchronous.
        /// </summary>
        /// <returns></returns>
        protected override Task<bool> InitializeInternal()
        {
            //get serial port list
            SerialPorts = SerialPort.GetPortNames();

            // SerialPorts is filled before the base initialization runs, so the list is already
            // set whenever the base class validates or raises changes.
            return base.InitializeInternal();
        }

        /// <summary>
        /// Read straight from the model; this view model raises no change notice for it.
        /// </summary>
        public SequelPayCommunicationMethods CommunicationMethod => Model.CommunicationMethod;

        /// <summary>
        /// Drives IsDisablePort: the PayByLink provider makes Port optional even for network
        /// terminals.
        /// </summary>
        public PaymentProviderType ProviderType { get => Model.ProviderType; set { Model.ProviderType = value; RaisePropertyChanged(() => ProviderType); } }
        #endregion

        #region Private Methods

        /// <summary>
        ///     Deletes this instance.
        /// </summary>
        private void Delete()
        {
            // Removal is left to the parent list; if the parent reference is gone this throws a
            // NullReferenceException.
            ParentViewModel.DeleteTerminal(this);
        }

        /// <summary>
        ///     Sets as default.
        /// </summary>
        private void SetAsDefault()
        {
        }

        #endregion
    }
}
