/*
 * Where a data viewer gets its data, either a registered source or a custom SQL result, each with
 * Name and Description attributes.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.DataViewer;

public enum DataViewerSourceType
{
    [Name("Registered Source")]
    [Description("Registered Source")]
    RegisteredSource = 0,

    [Name("Custom SQL Result")]
    [Description("Custom SQL Result")]
    CustomSqlResult = 1,
}
