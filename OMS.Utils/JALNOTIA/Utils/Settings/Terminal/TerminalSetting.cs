/*
 * Describes how to reach one payment terminal: either a network IP and port or a serial port with
 * its speed, data bits and parity, plus the communication method and the payment provider.
 * ToString returns DeviceName, so lists and combo boxes show the device's name.
 */
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Shared.Common.Enums.SequelPayEngine;
using OMS.Utils.Settings.Terminal;
using System;
using System.IO.Ports;

namespace OMS.Utils.Settings.Terminal
{
    [Serializable]
    public class TerminalSetting
    {
        public bool Default { get; set; }
        public TerminalConnectionType ConnectionType { get; set; }
        public string DeviceName { get; set; }
        public string IP { get; set; }
        public string Port { get; set; }
        public string SerialPortName { get; set; }
        public int? BitsPerSecond { get; set; }
        public int? DataBits { get; set; }
        public Parity? Parity { get; set; }
        public SequelPayCommunicationMethods CommunicationMethod { get; set; }
        public PaymentProviderType ProviderType { get; set; }

        public override string ToString()
        {
            return DeviceName;
        }
    }
}
