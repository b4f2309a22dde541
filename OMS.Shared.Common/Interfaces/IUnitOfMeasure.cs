/*
 * Unit of measure shape: optional id, parent id and coefficient, plus a name, an abbreviation and
 * an IsCased flag.
 */
namespace OMS.Shared.Common.Interfaces;

public interface IUnitOfMeasure
{
    long? Id { get; set; }

    string Name { get; set; }

    string Abbreviation { get; set; }

    decimal? Coef { get; set; }

    long? ParentId { get; set; }

    bool IsCased { get; set; }
}
