using System;
using System.Collections.Concurrent;
using System.IO;
using DevExpress.XtraReports.UI;

namespace OMS.Reports.ReportDesigner;

using OMS.Shared.Common.Managers.ReportDesigner;
using OMS.Shared.Common.Providers.Cache;

/// <summary>
/// Provides caching for DevExpress reports using an in-memory cache.
/// </summary>
public class XtraReportCacheProvider : IClearableXtraReportCacheProvider
{
    /// <summary>
    /// Stores per-report caches. The outer dictionary is keyed by report id, and each value
    /// is a cache for that specific report.
    /// </summary>
    private readonly ConcurrentDictionary<long, ICacheProvider<XtraReport>> _reportsCache = new();

    /// <inheritdoc />
    public XtraReport GetById(long? id)
    {
        // A null id means no stored report; null is returned rather than an exception.
        if (!id.HasValue)
        {
            return null;
        }

        // An id never passed to Set has no per-report cache, so lookup yields null instead of
        // creating an empty cache.
        if (!_reportsCache.TryGetValue(id.Value, out var cacheProvider))
        {
            return null;
        }

        // Return used report instance from the cache
        return cacheProvider.Get(id.Value.ToString());
    }

    /// <inheritdoc />
    public void Set(long? id, XtraReport report)
    {
        if (!id.HasValue)
        {
            return;
        }

        // Get or create the cache for this report id
        var cacheProvider = _reportsCache.GetOrAdd(id.Value, _ => new MemoryCacheProvider<XtraReport>());

        // Store this report instance in the report-specific cache
        cacheProvider.Set(id.Value.ToString(), report);
    }

    /// <inheritdoc />
    public bool Remove(long? id)
    {
        // Null ids and unknown ids both report false, so true means a cache was actually dropped.
        if (!id.HasValue)
        {
            return false;
        }

        // Remove the report-specific cache and clean it up
        if (!_reportsCache.TryRemove(id.Value, out var cacheProvider))
        {
            return false;
        }

        // The cache is already detached from the dictionary here, so later Get calls return null
        // even before cleaning finishes.
        cacheProvider?.Clean();

        return true;
    }

    /// <summary>
    /// Creates a deep copy of the specified <see cref="XtraReport"/> by serializing its layout to XML  and deserializing it into a new instance.
    /// </summary>
    /// <param name="original">The original <see cref="XtraReport"/> instance to clone. Cannot be <see langword="null"/>.</param>
    /// <returns>A new <see cref="XtraReport"/> instance that is a deep copy of the original, or <see langword="null"/> if the
    /// original is <see langword="null"/>.</returns>
    public XtraReport CloneReport(XtraReport original)
    {
        if (original == null)
        {
            return null;
        }

        // The stream is disposed after loading, so the clone must not depend on it afterwards.
        using (var xmlStream = new MemoryStream())
        {
            // Save layout to stream
            original.SaveLayoutToXml(xmlStream);

            // Reset the stream so that loading reads from the beginning
            xmlStream.Position = 0;

            // Activator needs a public parameterless constructor on the runtime type; using
            // GetType() rather than XtraReport keeps the clone the same derived report class, so
            // its code-defined behaviour carries over with the layout.
            var clone = (XtraReport)Activator.CreateInstance(original.GetType());
            if (clone != null)
            {
                // Load layout from stream
                clone.LoadLayoutFromXml(xmlStream);
                return clone;
            }

            return clone;
        }
    }
}
