/*
 * Ways of communicating with the SequelPay engine: TCP or UART.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.SequelPayEngine;

public enum SequelPayCommunicationMethods
{
    [Description("TCP")]
    TCP = 0,

    [Description("UART")]
    UART = 1,
}
