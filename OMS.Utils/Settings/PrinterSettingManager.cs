/*
 * Loads and saves a PrinterSettingsModel as JSON in the per-user, per-assembly isolated store. The
 * constructor reads "printer_settings" and falls back to a new model. Save swaps the in-memory
 * model and writes it on a background thread. The file is guarded by a reader/writer lock. The
 * getters read from the in-memory model, while the import methods read separate files and return
 * null on any problem.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using OMS.Models.Shared.Payment.Merchant.Enums;
using OMS.Shared.Common.Helpers;
using LoggerFactory = OMS.Shared.Common.Helpers.LoggerFactory;

namespace OMS.Utils.Settings;

public class PrinterSettingManager
{
    /// <summary>
    /// Set to a new model by DeserializeSettings when the stored one is missing or unreadable, and
    /// replaced later by Save.
    /// </summary>
    private PrinterSettingsModel _settings;
    private IsolatedStorageFile _isolatedStorage;
    private const string FileName = "printer_settings";

    private readonly LoggerFactory _loggerFactory;
    /// <summary>
    /// Guards the settings file: SerializeSettings takes the write lock and DeserializeSettings the
    /// read lock.
    /// </summary>
    private readonly ReaderWriterLockSlim _cacheLock = new();

    public PrinterSettingManager(LoggerFactory loggerFactory)
    {
        _loggerFactory = loggerFactory;
        Init();
    }

    public PrinterSettingsModel Settings => _settings;

    /// <summary>
    /// The printer item labels go to, or null when none is set.
    /// </summary>
    public string GetLabelPrinterSettings()
    {
        var printer = _settings?.ItemBarCodeLabelPrinter;

        // Whitespace-only names count as unset, like the blank first entry of GetWindowsPrinters.
        return string.IsNullOrWhiteSpace(printer) ? null : printer;
    }

    /// <summary>
    /// The printer and label size set up for the kind of print job.
    /// </summary>
    public DevicePrinterSettings GetPrinterSettings(PrintDeviceType deviceType)
    {
        // Only Label maps to stored values; every other device type gets an empty
        // DevicePrinterSettings.
        return deviceType switch
        {
            PrintDeviceType.Label => new DevicePrinterSettings
            {
                PrinterName = _settings.PalletAddressLabelPrinter,
                LabelSize = _settings.PalletAddressLabelSize?.ToString()
            },
            _ => new DevicePrinterSettings()
        };
    }

    public List<string> GetWindowsPrinters()
    {
        // The list starts with an empty string, so it is never empty and index 0 is blank.
        // Installed printer names follow.
        var printers = new List<string>{string.Empty };

        foreach (var printer in PrinterSettings.InstalledPrinters)
        {
            printers.Add(printer.ToString());
        }
        return printers;
    }

    /// <summary>
    /// Printer settings imported for the label station (the "importing_label" file of this store);
    /// null when none were imported.
    /// </summary>
    public Task<PrinterSettingsModel> ImportingLabel() => Task.Run(() => ReadImportedSettings(ImportingLabelFileName));

    /// <summary>
    /// Printer settings imported for the Scordex station (the "importing_scordex" file of this
    /// store); null when none were imported.
    /// </summary>
    public Task<PrinterSettingsModel> ImportingScordex() => Task.Run(() => ReadImportedSettings(ImportingScordexFileName));

    private const string ImportingLabelFileName = "importing_label";
    private const string ImportingScordexFileName = "importing_scordex";

    private PrinterSettingsModel ReadImportedSettings(string fileName)
    {
        // A missing import file and a file that fails to open or parse both give null. Only the
        // second case is logged.
        if (!_isolatedStorage.FileExists(fileName))
        {
            return null;
        }

        try
        {
            using var file = new IsolatedStorageFileStream(fileName, FileMode.Open, _isolatedStorage);
            using var reader = new StreamReader(file);
            return JsonConvert.DeserializeObject<PrinterSettingsModel>(reader.ReadToEnd());
        }
        catch (Exception e)
        {
            _loggerFactory.Logger.Error(e.Message);
            return null;
        }
    }

    private void Init()
    {
        _isolatedStorage = IsolatedStorageFile.GetUserStoreForAssembly();
        DeserializeSettings();
    }

    /// <summary>
    /// _settings is set before the background write, so Settings returns the new model at once.
    /// Write errors are caught and logged inside SerializeSettings.
    /// </summary>
    public async void Save(PrinterSettingsModel settings)
    {
        _settings = settings;
        await Task.Run(() => SerializeSettings(settings));
    }

    private void SerializeSettings(PrinterSettingsModel settings)
    {
        _cacheLock.EnterWriteLock();
        try
        {
            // FileMode.Create truncates any existing file, so the file holds only the latest JSON.
            // The inner catch logs serialization or write errors, and the outer one logs errors
            // opening the stream.
            using (var file = new IsolatedStorageFileStream(FileName, FileMode.Create, _isolatedStorage))
            {
                try
                {
                    // The current model is read under the lock, so the last write always holds the newest one.
                    var settingsSerialized = JsonConvert.SerializeObject(_settings ?? settings);
                    using var writer = new StreamWriter(file);
                    writer.Write(settingsSerialized);
                }
                catch (Exception e)
                {
                    _loggerFactory.Logger.Error(e.Message);
                }
            }
        }
        catch (Exception e)
        {
            _loggerFactory.Logger.Error(e.Message);
        }
        finally
        {
            _cacheLock.ExitWriteLock();
        }
    }

    private void DeserializeSettings()
    {
        _cacheLock.EnterReadLock();
        var updateSettings = false;
        // OpenOrCreate creates an empty file on first run instead of throwing.
        using (var file = new IsolatedStorageFileStream(FileName, FileMode.OpenOrCreate, _isolatedStorage))
        {
            try
            {
                using var reader = new StreamReader(file);
                var jsonString = reader.ReadToEnd();
                _settings = JsonConvert.DeserializeObject<PrinterSettingsModel>(jsonString);
            }
            catch
            {
                // Content that cannot be parsed marks the file for rewriting once the read lock is
                // released.
                updateSettings = true;
            }
        }

        if (_settings != null && _settings.Terminals.Any())
        {
            foreach (var terminalSetting in _settings.Terminals)
            {
                // Terminals whose provider is None are switched to FirstdataVal2 in memory. The
                // change reaches the file only if it is rewritten here or by a later Save.
                if (terminalSetting.ProviderType == PaymentProviderType.None)
                {
                    terminalSetting.ProviderType = PaymentProviderType.FirstdataVal2;
                }
            }
        }
        if (_settings == null)
        {
            _settings = new PrinterSettingsModel();
        }

        // The read lock is released before rewriting because ReaderWriterLockSlim, without
        // recursion, does not let a thread that holds a read lock enter the write lock.
        _cacheLock.ExitReadLock();

        if (updateSettings)
        {
            SerializeSettings(_settings);
        }
    }
}
