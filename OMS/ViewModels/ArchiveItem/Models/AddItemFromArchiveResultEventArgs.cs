/*
 * Event args that carry one AddItemFromArchiveResult to handlers.
 */
using System;

namespace OMS.ViewModels.ArchiveItem.Models;

public class AddItemFromArchiveResultEventArgs : EventArgs
{
	public AddItemFromArchiveResultEventArgs(AddItemFromArchiveResult data)
	{
		Data = data;
	}
		
	public AddItemFromArchiveResult Data { get; }
}
