/*
 * Reads COM port and printer names through WMI, and checks the registry for a .NET Framework 4
 * install. GetPorts and GetPrinters both pass a WQL query to GetManagementObjects, which turns
 * each result into a display string. On failure the error is logged; ports then rethrow, while
 * printers return an empty array. GetLatestDotNetVersion first calls CLR4Installed, then reads the
 * Release value to choose between "v45" and "v40".
 */
using System;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

namespace xCore.Forms;

/// <summary>
/// Helpers for system ports, printers and framework detection.
/// </summary>
public static class xIO_F
{
    #region Ports and Printers

    /// <summary>
    /// Gets an string array of all the ports on the system.
    /// </summary>
    /// <returns>A string Array containing the port names.</returns>
    public static string[] GetPorts()
    {
        try
        {
            // The LIKE pattern keeps only devices whose Name contains "(COM" followed by a digit,
            // so every result has a port part to extract.
            return GetManagementObjects(@"SELECT * FROM Win32_PnPEntity WHERE Name LIKE '%(COM[0-9]%'");
        }
        catch (Exception ex)
        {
            // Whatever LogException_LogOnly returns is thrown to the caller.
            throw modLogger.Logger.LogException_LogOnly(ex, "GetPorts");
        }
    }

    /// <summary>
    /// Gets an string array of all the printers on the system.
    /// </summary>
    /// <returns>A string Array containing the printer names.</returns>
    public static string[] GetPrinters()
    {
        try
        {
            return GetManagementObjects(@"SELECT * FROM Win32_Printer", true);
        }
        catch (Exception ex)
        {
            modLogger.Logger.LogException_LogOnly(ex, "GetPrinters");
            // A failed printer query returns an empty array, so even the "None" entry is absent.
            return [];
        }
    }

    private static string[] GetManagementObjects(string Query, bool Add_None = false)
    {
        try
        {
            using var mngtemp = new System.Management.ManagementObjectSearcher(Query);
            var results = new System.Collections.Generic.List<string>();

            // Only GetPrinters asks for this, so "None" comes before any printer names.
            if (Add_None)
            {
                results.Add("None");
            }

            using var collection = mngtemp.Get();
            foreach (System.Management.ManagementObject queryObj in collection)
            {
                if (queryObj.ClassPath.ClassName == "Win32_PnPEntity")
                {
                    // A plug-and-play entity's key is its device identifier, so the port name is
                    // read from the "(COMn)" part of its Name instead.
                    string name = queryObj["Name"].ToString();
                    // For example, with "USB Serial Port (COM3)", LastIndexOf finds the "(" and
                    // adding one moves to "C". The closing ")" ends the slice, giving "COM3";
                    // without a ")" the rest of the name is kept.
                    int start = name.LastIndexOf("(COM") + 1;
                    int end = name.IndexOf(")", start);
                    results.Add(end < 0 ? name[start..] : name[start..end]);
                }
                else
                {
                    // Keeps the text after the first "=" in the object's string form, drops quotes
                    // and turns each doubled backslash into one, so a printer shows its bare key
                    // value.
                    results.Add(queryObj.ToString()[(queryObj.ToString().IndexOf("=") + 1)..].Replace("\"", "").Replace(@"\\", @"\"));
                }
            }

            return results.ToArray();
        }
        catch (Exception ex)
        {
            throw modLogger.Logger.LogException_LogOnly(ex, "GetManagementObjects");
        }
    }

    #endregion Ports and Printers

    #region Framework

    public static string GetLatestDotNetVersion()
    {
        if (CLR4Installed())
        {

            // The 32-bit registry view is read. A Release value of 378389 or more gives "v45"; a
            // lower value, or a missing key or value, gives "v40".
            using (RegistryKey key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\"))
            {
                if (key != null && key.GetValue("Release") != null)
                {
                    return Conversions.ToInteger(key.GetValue("Release")) >= 378389 ? "v45" : "v40";
                }
                else
                {
                    return "v40";
                }
            }

        }
        else
        {
            // Reached only when CLR4Installed finds no version-4 entry.
            throw new Exception(".NET Framework 4.0+ Required (CLR 4.0)");
        }
    }

    public static bool CLR4Installed()
    {
        try
        {
            modLogger.Logger.Log("Enter", "CLR4Installed");
            using (RegistryKey Key = RegistryKey.OpenRemoteBaseKey(RegistryHive.LocalMachine, "").OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\"))
            {
                // Each subkey starting with "v" is opened, and each child's Version value is
                // tested; the first one starting with "4" ends the scan with true.
                foreach (string Skn in Key.GetSubKeyNames())
                {
                    if (Skn.StartsWith("v"))
                    {
                        using RegistryKey Sk = Key.OpenSubKey(Skn);
                        foreach (string N2 in Sk.GetSubKeyNames())
                        {
                            using RegistryKey child = Sk.OpenSubKey(N2);
                            if (solvodexCore.Nz(child.GetValue("Version", ""), "").StartsWith("4"))
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }
        catch (Exception ex)
        {
            throw modLogger.Logger.LogException_LogOnly(ex, "CLR4Installed");
        }
        finally
        {
            // Runs in finally, so "Exit" is logged after a true result, a false result or an
            // exception.
            modLogger.Logger.Log("Exit", "CLR4Installed");
        }
    }

    #endregion Framework

}
