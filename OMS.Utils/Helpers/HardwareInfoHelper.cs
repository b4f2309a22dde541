/*
 * Builds a device identifier string from the Windows processor ID and the system drive's serial
 * number.
 */
using DeviceId;
using DeviceId.Windows;

namespace OMS.Utils.Helpers;

public static class HardwareInfoHelper
{
    public static string GenerateHardwareId()
    {
#pragma warning disable CA1416

        return new DeviceIdBuilder()
            .OnWindows(x => x.AddProcessorId().AddSystemDriveSerialNumber())
            .ToString();

#pragma warning restore CA1416
    }
}
