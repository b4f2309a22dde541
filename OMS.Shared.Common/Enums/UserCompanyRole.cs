/*
 * User roles in a company, labeled by Description attributes.
 */
using System;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums
{
    /// <summary>
    /// Each role is a distinct power of two from 1 to 1024, so several roles combine into one value
    /// with bitwise OR, and None is 0, meaning no role.
    /// </summary>
    [Flags]
    public enum UserCompanyRole
    {
        [Description("")]
        None = 0,
        /// <summary>
        /// The first three are written as shifts and equal 1, 2 and 4; for example Picker | Driver
        /// is 5.
        /// </summary>
        [Description("Picker")]
        Picker = 1 << 0,
        [Description("Checker")]
        Checker = 1 << 1,
        [Description("Driver")]
        Driver = 1 << 2,

        /// <summary>
        /// From here the bits continue as literals, each double the last, up to Employee at 1024.
        /// </summary>
        [Description("Active Picker")]
        ActivePicker = 8,
        [Description("Sales Representative")]
        SalesRepresentative = 16,
        [Description("Active Checker")]
        ActiveChecker = 32,
        [Description("Manager")]
        Manager = 64,
        [Description("Purchasing Agent")]
        PurchasingAgent = 128,
        [Description("Quality Control")]
        QualityControl = 256,
        [Description("Warehouse")]
        Warehouse = 512,
        [Description("Employee")]
        Employee = 1024,
    }
}
