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
    }
}
