using MireDex.Client.Attributes;
using MireDex.Client.Commands;
using MireDex.Client.Utils;
using MireDex.Client.ViewModels;
using OMS.ViewModels.Core.Base;
using Xunit;

namespace OMS.Tests.Framework
{
    public class FrameworkTests
    {
        /// <summary>
        /// A view model of part 035: setting its value goes through NotificationObject.SetProperty,
        /// which raises the property and the text derived from it, and stays silent on an equal value.
        /// </summary>
        [Fact]
        public void EnumValueViewModel_notifies_value_and_text_once_per_change()
        {
            var viewModel = new EnumValueViewModel<DayOfWeek> { EnumValue = DayOfWeek.Monday };
            var raised = new List<string>();
            viewModel.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

            viewModel.EnumValue = DayOfWeek.Friday;
            viewModel.EnumValue = DayOfWeek.Friday;

            Assert.Equal(new[] { nameof(viewModel.EnumValue), nameof(viewModel.StringValue) }, raised);
            Assert.Equal(DayOfWeek.Friday, viewModel.EnumValue);
        }

        private sealed class CounterViewModel : NotificationObject
        {
            private int _count;
            private int _limit = 1;

            public int Count { get => _count; set => SetProperty(() => Count, ref _count, value); }

            public int Limit { get => _limit; set => SetProperty(() => Limit, ref _limit, value); }

            public DelegateCommand IncrementCommand => GetCommand(() => IncrementCommand, () => Count++, () => Count < Limit);

            public TaskCompletionSource Gate { get; } = new();

            public DelegateCommand AddCommand => GetCommand(() => AddCommand, Add, CanAdd);

            private void Add(int amount) => Count += amount;

            private bool CanAdd(int amount) => amount > 0;

            [LockCommand]
            public SimpleAsyncDelegateCommand SaveCommand => GetAsyncCommand(() => SaveCommand, () => Gate.Task);

            [LockCommand]
            public SimpleAsyncDelegateCommand PrintCommand => GetAsyncCommand(() => PrintCommand, () => Task.CompletedTask);
        }

        [Fact]
        public void Command_runs_its_delegate_and_raises_CanExecuteChanged_when_state_changes()
        {
            var viewModel = new CounterViewModel();
            var command = viewModel.IncrementCommand;
            var changes = 0;
            command.CanExecuteChanged += (_, _) => changes++;

            Assert.Same(command, viewModel.IncrementCommand);
            command.Execute(null);
            Assert.Equal(1, viewModel.Count);
            Assert.True(changes > 0);
            Assert.False(command.CanExecute(null));

            command.Execute(null);
            Assert.Equal(1, viewModel.Count);

            changes = 0;
            viewModel.Limit = 5;
            Assert.True(changes > 0);
            Assert.True(command.CanExecute(null));
        }

        [Fact]
        public void Plain_command_built_from_a_method_with_a_parameter_hands_the_parameter_on()
        {
            var viewModel = new CounterViewModel();
            var command = viewModel.AddCommand;

            Assert.False(command.CanExecute(0));
            command.Execute(3);
            command.Execute(0);

            Assert.Equal(3, viewModel.Count);
            Assert.Throws<InvalidCastException>(() => command.Execute(new object()));
        }

        [Fact]
        public async Task Lock_command_blocks_the_other_lock_commands_until_it_ends()
        {
            var viewModel = new CounterViewModel();

            var saving = viewModel.SaveCommand.ExecuteAsync();
            Assert.True(viewModel.SaveCommand.IsExecuting);
            Assert.False(viewModel.PrintCommand.CanExecute(null));

            viewModel.Gate.SetResult();
            await saving;
            Assert.False(viewModel.SaveCommand.IsExecuting);
            Assert.True(viewModel.PrintCommand.CanExecute(null));
        }

        /// <summary>
        /// The point of sale reads "ViewMode" as an int: another screen's true under that name
        /// answers null, an enum answers for its underlying type.
        /// </summary>
        [Fact]
        public void GetParameter_answers_only_a_value_of_the_asked_type()
        {
            var viewParams = new ViewParams { ["ViewMode"] = true, ["Day"] = DayOfWeek.Friday };

            Assert.Null(viewParams.GetParameter<int>("ViewMode"));
            Assert.Equal(DayOfWeek.Friday, viewParams.GetParameter<int>("Day"));
            Assert.Null(viewParams.GetParameter<long?>("Day"));
        }
    }
}
