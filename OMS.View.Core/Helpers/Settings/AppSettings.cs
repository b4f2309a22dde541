/*
 * Holds the serializable settings kept between sessions: UI settings by key, the last login, saved
 * tabs by key and JSON values by key. A newly built instance has every collection empty rather
 * than null.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace OMS.View.Core.Helpers.Settings;

[Serializable]
public class AppSettings
{
    public AppSettings()
    {
        UiSettings = new ConcurrentDictionary<string, UiSetting>();
        TabSessions = new Dictionary<string, List<TabSessionEntry>>();
    }
    
    /// <summary>
    /// Kept as a concurrent dictionary so UI settings can be read and updated from more than one
    /// thread.
    /// </summary>
    public ConcurrentDictionary<string, UiSetting> UiSettings { get; set; }
    public string LastLogin { get; set; }

    public Dictionary<string, List<TabSessionEntry>> TabSessions { get; set; }

    /// <summary>
    /// Values the program keeps on this machine between sessions, by key, as JSON.
    /// </summary>
    public Dictionary<string, string> LocalData { get; set; } = new();
}

[Serializable]
public class TabSessionEntry
{
    public string ControlTypeName { get; set; }
    public long? EntityId { get; set; }
    public string Title { get; set; }
}
