using System.Collections.Generic;

namespace OMS.ViewModels.SaleOrder.PointOfSale.Printing;

/// <summary>
/// Kind of print job a point-of-sale printer template is looked up for.
/// </summary>
public enum PrinterJobType
{
    Receipt,
    Label
}

/// <summary>
/// Kind of document a printer template prints.
/// </summary>
public enum DocumentType
{
    RECEIPT,
    LABEL
}

/// <summary>
/// A template configured on a workstation printer.
/// </summary>
public abstract class APrinterTemplate
{
    public DocumentType DocumentType { get; set; }
}

/// <summary>
/// A printer of the user's workstation with its templates.
/// </summary>
public class WorkstationPrinterModel
{
    public List<APrinterTemplate> Templates { get; set; }
}

/// <summary>
/// The workstation the user works at, with its printers.
/// </summary>
public class UserWorkstationModel
{
    public List<WorkstationPrinterModel> Printers { get; set; } = new();
}
