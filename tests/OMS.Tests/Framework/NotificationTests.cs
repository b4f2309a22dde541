using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using Xunit;

namespace OMS.Tests.Framework
{
    /// <summary>
    /// The raise options the view models pass to NotificationObject, and the result an async command hands
    /// back to navigation (a close that returns false keeps the tab open).
    /// </summary>
    public class NotificationTests
    {
        private sealed class Row : NotificationObject<string>
        {
            public bool Selected { get; set; }

            public int Checks { get; private set; }

            public DelegateCommand ApplyCommand => GetCommand(() => ApplyCommand, () => { }, () => ++Checks > 0);

            public void Raise(bool skipCanExecuteRaise, bool fireOnChanging, bool notifyDependencies) =>
                RaisePropertyChanged(() => Selected, skipCanExecuteRaise, true, fireOnChanging, notifyDependencies);

            public void RaiseSimple(bool ignoreChanges) => SimpleRaisePropertyChanged(nameof(Selected), ignoreChanges);
        }

        private static (Row row, List<string> events) Watch()
        {
            var row = new Row();
            var events = new List<string>();
            row.PropertyChanging += (_, e) => events.Add("changing " + e.PropertyName);
            row.PropertyChanged += (_, e) => events.Add("changed " + (e.PropertyName ?? "*"));
            row.ApplyCommand.CanExecuteChanged += (_, _) => events.Add("can-execute");
            return (row, events);
        }

        [Theory]
        [InlineData(false, true, false, "changing Selected|changed Selected|can-execute")]
        [InlineData(true, false, false, "changed Selected")]
        [InlineData(true, false, true, "changed Selected|can-execute")]
        public void RaisePropertyChanged_fires_changing_changed_and_commands_as_asked(bool skipCanExecute, bool fireOnChanging, bool notifyDependencies, string expected)
        {
            var (row, events) = Watch();

            row.Raise(skipCanExecute, fireOnChanging, notifyDependencies);

            Assert.Equal(expected, string.Join("|", events));
        }

        [Fact]
        public async Task Planned_raises_of_one_property_go_out_once_after_the_interval()
        {
            var (row, events) = Watch();

            row.RaisePropertyChanged(nameof(Row.Selected), skipCanExecuteRaise: true, forceImmediateExecute: false, fireOnChanging: false);
            row.RaisePropertyChanged(nameof(Row.Selected), skipCanExecuteRaise: true, forceImmediateExecute: false, fireOnChanging: false);
            Assert.Empty(events);

            // The raise goes out on the thread pool after the interval; a busy machine can delay it.
            for (var waited = 0; events.Count == 0 && waited < 5000; waited += 20)
                await Task.Delay(20);
            await Task.Delay(100);
            Assert.Equal(new[] { "changed Selected" }, events);
        }

        [Fact]
        public void Suppressed_object_raises_only_the_simple_raise_that_ignores_changes()
        {
            var (row, events) = Watch();
            row.ChangeSuppressProperty(true);

            row.Raise(false, true, true);
            row.RaiseSimple(ignoreChanges: false);
            row.RaiseSimple(ignoreChanges: true);

            Assert.Equal(new[] { "changed Selected" }, events);
        }

        [Fact]
        public void SetModel_wraps_the_model_and_refreshes_every_property()
        {
            var (row, events) = Watch();

            row.SetModel("PO-7");

            Assert.Equal("PO-7", row.Model);
            Assert.Equal("changed *", events.Last());
        }

        [Theory]
        [InlineData(true, true, true)]
        [InlineData(true, false, false)]
        [InlineData(false, true, false)]
        public async Task ExecuteAsync_gives_the_delegates_result_and_false_when_it_cannot_run(bool canExecute, bool delegateResult, bool expected)
        {
            var ran = false;
            var command = new AsyncDelegateCommand<string>(_ => { ran = true; return Task.FromResult(delegateResult); }, _ => canExecute);

            Assert.Equal(expected, await command.ExecuteAsync("tab"));
            Assert.Equal(canExecute, ran);
        }
    }
}
