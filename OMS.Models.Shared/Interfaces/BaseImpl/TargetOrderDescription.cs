/*
 * Implements the target order description interface with an optional id and a list of
 * descriptions.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Interfaces.BaseImpl;

public class TargetOrderDescription : ITargetOrderDescription
{
	public long? Id { get; set; }

	public IList<OrderDescriptionDto> Descriptions { get; set; }
}
