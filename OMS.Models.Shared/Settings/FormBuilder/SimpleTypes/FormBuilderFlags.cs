using System;

namespace OMS.Models.Shared.Settings.FormBuilder.SimpleTypes
{
    public static class FormBuilderFlags
    {
        /// <summary>
        /// Components of an order form that the form builder switches on or off.
        /// </summary>
        [Flags]
        public enum Component
        {
            None = 0,
            ShowThreeDecimalPlaces = 1,
            ShowTax = 2,
            ShowUnitPerCaseColumn = 4,
            ShowNumOfCasesColumn = 8,
            ShowItemDiscount = 16,
            ShowRestockingFee = 32,
        }
    }
}
