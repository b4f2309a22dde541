using MireDex.Client.Attributes;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using MireDex.Common.IoC;
using OMS.ViewModels.Core.Base;
using SimpleInjector;
using SimpleInjector.Lifestyles;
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

        public sealed class ScopedUnitOfWork
        {
        }

        public sealed class OrderReader
        {
            public OrderReader(ScopedUnitOfWork unitOfWork) => UnitOfWork = unitOfWork;

            public ScopedUnitOfWork UnitOfWork { get; }
        }

        public sealed class FrameworkTestsModule : IIocModule
        {
            public void Register(Container container)
            {
                container.Register<ScopedUnitOfWork>(Lifestyle.Scoped);
            }
        }

        /// <summary>
        /// As App.xaml.cs does: the container is built from the modules, a scope is opened on it, and
        /// types are resolved through the provider; scoped registrations are shared inside one scope.
        /// </summary>
        [Fact]
        public async Task Container_builds_from_modules_and_resolves_scoped_and_unregistered_types()
        {
            IocContainerProvider.Instance.InitIoc(true);

            OrderReader first, second, other;
            await using (AsyncScopedLifestyle.BeginScope(IocContainerProvider.Instance.CurrentContainer))
            {
                first = IocContainerProvider.Instance.Resolve<OrderReader>();
                second = IocContainerProvider.Instance.Resolve<OrderReader>();
            }

            await using (AsyncScopedLifestyle.BeginScope(IocContainerProvider.Instance.CurrentContainer))
            {
                other = IocContainerProvider.Instance.Resolve<OrderReader>();
            }

            Assert.NotSame(first, second);
            Assert.Same(first.UnitOfWork, second.UnitOfWork);
            Assert.NotSame(first.UnitOfWork, other.UnitOfWork);
        }
    }
}
