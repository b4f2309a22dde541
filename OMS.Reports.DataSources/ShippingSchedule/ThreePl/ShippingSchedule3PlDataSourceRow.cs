/*
 * Root row for the ShippingSchedule3Pl export, pairing the report date and item rows with a list
 * of column models for the export.
 */
using System;
using System.Collections.Generic;
using DevExpress.DataAccess.ObjectBinding;
using OMS.Models.Shared.Settings.FormBuilder.Types;

namespace OMS.Reports.DataSources.ShippingSchedule.ThreePl;

[HighlightedClass]
public class ShippingSchedule3PlDataSourceRow
{
	[HighlightedMember]
	public DateTime CurrentDate { get; set; }

	[HighlightedMember]
	public IList<ShippingSchedule3PlDataSourceItemRow>? Items { get; set; }

	/// <summary>
	/// Columns, like Items, is nullable and unset by default, so readers must handle a missing
	/// list.
	/// </summary>
	[HighlightedMember]
	public IList<ShippingSchedule3PlExportColumnModel>? Columns { get; set; }
}
