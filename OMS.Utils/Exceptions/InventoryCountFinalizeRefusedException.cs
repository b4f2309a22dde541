/*
 * Exception type that only passes its message and inner exception to the base Exception.
 */
using System;

namespace OMS.Utils.Exceptions;

public class InventoryCountFinalizeRefusedException : Exception
{
    public InventoryCountFinalizeRefusedException(string? message, Exception? innerException)
        : base(message, innerException)
    {
    }
}
