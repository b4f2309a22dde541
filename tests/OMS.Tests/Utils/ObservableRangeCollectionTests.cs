using System.Collections.Specialized;
using System.ComponentModel;
using OMS.Utils;
using Xunit;

namespace OMS.Tests.Utils;

/// <summary>
/// The range collection that the screens' grids and counts are bound to: one notice for a whole range.
/// </summary>
public class ObservableRangeCollectionTests
{
    [Fact]
    public void AddRange_tells_the_new_count_and_the_items_added()
    {
        var rows = new Rows { AlwaysNotifyAsReset = false };
        rows.Add("a");
        var changed = new List<string>();
        ((INotifyPropertyChanged)rows).PropertyChanged += (_, e) => changed.Add(e.PropertyName);

        rows.AddRange(new List<string> { "b", "c" });

        Assert.Contains("Count", changed);
        Assert.Equal(new[] { "b", "c" }, rows.Notice.NewItems.Cast<string>());
    }

    /// <summary>Rows whose notice is kept here (the collection's own reaches WPF, which does not load here).</summary>
    private class Rows : ObservableRangeCollection<string>
    {
        public NotifyCollectionChangedEventArgs Notice { get; private set; }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e) => Notice = e;
    }
}
