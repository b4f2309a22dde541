// Stand-in for the DeviceId.Windows / DeviceId.Windows.Wmi packages (not served by NuGet): OnWindows runs
// its configuration only on Windows, and the two components HardwareInfoHelper adds read WMI through
// System.Management (Win32_Processor.ProcessorId, Win32_LogicalDisk.VolumeSerialNumber of the system drive).
using System.Management;
using System.Runtime.Versioning;

namespace DeviceId.Windows
{
    public class WindowsDeviceIdBuilder
    {
        private readonly DeviceIdBuilder _baseBuilder;

        public WindowsDeviceIdBuilder(DeviceIdBuilder baseBuilder)
        {
            _baseBuilder = baseBuilder;
        }

        public WindowsDeviceIdBuilder AddComponent(string name, IDeviceIdComponent component)
        {
            _baseBuilder.AddComponent(name, component);
            return this;
        }
    }

    public static class WindowsDeviceIdBuilderExtensions
    {
        public static DeviceIdBuilder OnWindows(this DeviceIdBuilder builder, Action<WindowsDeviceIdBuilder> windowsBuilderConfiguration)
        {
            if (OperatingSystem.IsWindows())
            {
                windowsBuilderConfiguration?.Invoke(new WindowsDeviceIdBuilder(builder));
            }

            return builder;
        }

        [SupportedOSPlatform("windows")]
        public static WindowsDeviceIdBuilder AddProcessorId(this WindowsDeviceIdBuilder builder)
        {
            return builder.AddComponent("ProcessorId", new WmiComponent("SELECT ProcessorId FROM Win32_Processor", "ProcessorId"));
        }

        [SupportedOSPlatform("windows")]
        public static WindowsDeviceIdBuilder AddSystemDriveSerialNumber(this WindowsDeviceIdBuilder builder)
        {
            var systemDrive = Path.GetPathRoot(Environment.SystemDirectory)?.TrimEnd('\\');
            return builder.AddComponent("SystemDriveSerialNumber",
                new WmiComponent($"SELECT VolumeSerialNumber FROM Win32_LogicalDisk WHERE DeviceID = '{systemDrive}'", "VolumeSerialNumber"));
        }
    }

    /// <summary>
    /// The values of one WMI property over all rows the query returns, joined with commas.
    /// </summary>
    [SupportedOSPlatform("windows")]
    internal class WmiComponent : IDeviceIdComponent
    {
        private readonly string _query;
        private readonly string _property;

        public WmiComponent(string query, string property)
        {
            _query = query;
            _property = property;
        }

        public string GetValue()
        {
            var values = new List<string>();
            using var searcher = new ManagementObjectSearcher(_query);
            foreach (var row in searcher.Get())
            {
                var value = row[_property]?.ToString();
                if (!string.IsNullOrEmpty(value))
                {
                    values.Add(value);
                }
            }

            values.Sort(StringComparer.Ordinal);
            return string.Join(",", values);
        }
    }
}
