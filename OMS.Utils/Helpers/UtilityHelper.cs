using System;
using System.Diagnostics;

namespace OMS.Utils.Helpers;

/// <summary>
/// Small helpers the screens use around exported files.
/// </summary>
public static class UtilityHelper
{
    /// <summary>
    /// The date for a file name, e.g. 2024-03-07.
    /// </summary>
    public static string GetDateString(DateTime date) => date.ToString("yyyy-MM-dd");

    /// <summary>
    /// The time for a file name, e.g. 14-05-09 (a colon cannot stand in a file name).
    /// </summary>
    public static string GetTimeString(DateTime date) => date.ToString("HH-mm-ss");

    /// <summary>
    /// Opens the file with the program the system associates with its type.
    /// </summary>
    public static void OpenFile(string fileName)
    {
        Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true });
    }
}
