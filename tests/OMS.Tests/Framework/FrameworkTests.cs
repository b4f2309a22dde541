using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Tests.Views;
using OMS.ViewModels.Core.Base;
using Xunit;

namespace OMS.Tests.Framework
{
    public class FrameworkTests
    {
        /// <summary>
        /// A view model of OMS.ViewModels.Core: setting its value goes through NotificationObject.SetProperty,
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

        /// <summary>
        /// A radio list item of OMS.ViewModels.Core picked before a list took it as its own is selected without reporting to a list.
        /// </summary>
        [Fact]
        public void SingleSelectViewModel_selects_without_a_parent_list()
        {
            var item = new SingleSelectViewModel<DayOfWeek> { Value = DayOfWeek.Monday };

            item.Selected = true;

            Assert.True(item.Selected);
        }

        /// <summary>
        /// A command with a can-execute also follows CommandManager.RequerySuggested (WPF does not load here, so its IL is read),
        /// so a button follows inputs whose setters raise nothing; a button that lets go of it lets go of the requery too.
        /// </summary>
        [Fact]
        public void DelegateCommand_requeries_through_the_CommandManager()
        {
            using var calls = new MethodCalls("MireDex.Client.dll");
            var command = calls.Type("MireDex.Client.Commands.DelegateCommand");

            Assert.Contains(("System.Windows.Input.CommandManager", "add_RequerySuggested"), calls.Reached(command, "add_CanExecuteChanged"));
            Assert.Contains(("System.Windows.Input.CommandManager", "remove_RequerySuggested"), calls.Reached(command, "remove_CanExecuteChanged"));
        }

        /// <summary>
        /// A command property built from an execute without a parameter and a can-execute taking the window (the sale order's
        /// "Print tiny label") is built and takes the can-execute's parameter.
        /// </summary>
        [Fact]
        public void GetCommand_takes_an_execute_without_parameter()
        {
            var host = new PrintHost();

            host.PrintCommand.Execute(null);
            host.PrintCommand.Execute("window");

            Assert.Equal(1, host.Printed);
        }

        private sealed class PrintHost : NotificationObject
        {
            public int Printed { get; private set; }

            public DelegateCommand PrintCommand => GetCommand(() => PrintCommand, Print, CanPrint);

            private void Print() => Printed++;

            private bool CanPrint(string window) => window != null;
        }
    }
}
