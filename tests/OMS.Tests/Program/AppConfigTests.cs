using System.Collections.Specialized;
using System.Configuration;
using System.Reflection;
using System.Xml.Linq;
using OMS.Helpers;
using OMS.Tests.Views;
using Xunit;

namespace OMS.Tests.Program;

/// <summary>
/// The program's App.config as its start reads it: with the file's appSettings in place, each setting of the program's
/// AppConfig (the typed ones parse: AppMode, the intervals, the print speed, AutoLogin) reads without a throw.
/// </summary>
public class AppConfigTests
{
    [Fact]
    public void Each_setting_of_App_config_reads_as_the_programs_config_reads_it()
    {
        // The runtime's appSettings are read-only: their collection, the section behind it and its settings are opened for the test.
        var settings = ConfigurationManager.AppSettings;
        var section = settings.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Select(field => field.GetValue(settings)).OfType<AppSettingsSection>().Single();
        object[] held = [settings, section, section.Settings];
        void ReadOnly(bool value)
        {
            foreach (var element in held)
            {
                for (var type = element.GetType(); type != null; type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(field => field.FieldType == typeof(bool) && field.Name.Contains("readonly", StringComparison.OrdinalIgnoreCase)))
                    {
                        field.SetValue(element, value);
                    }
                }
            }
        }

        var file = XDocument.Load(Path.Combine(MainMenuTests.RepositoryRoot(), "OMS", "App.config")).Root!.Element("appSettings")!.Elements("add")
            .ToDictionary(add => (string)add.Attribute("key")!, add => (string)add.Attribute("value")!);
        ReadOnly(false);
        try
        {
            foreach (var (key, value) in file)
            {
                settings[key] = value;
            }

            var config = new AppConfig();
            var failures = typeof(AppConfig).GetProperties().Select(property =>
            {
                try
                {
                    property.GetValue(config);
                    return null;
                }
                catch (TargetInvocationException exception)
                {
                    return $"{property.Name}: {exception.InnerException!.Message}";
                }
            }).OfType<string>().ToList();
            Assert.False(failures.Count > 0, string.Join(Environment.NewLine, failures));
        }
        finally
        {
            foreach (var key in file.Keys)
            {
                settings.Remove(key);
            }

            ReadOnly(true);
        }
    }
}
