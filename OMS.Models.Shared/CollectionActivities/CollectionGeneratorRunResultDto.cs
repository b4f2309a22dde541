/*
 * Counts from one generator run as of a given date: considered, created, skipped and failed.
 */
namespace OMS.Models.Shared.CollectionActivities;

using System;

public class CollectionGeneratorRunResultDto
{
    public DateTime AsOfDate { get; set; }

    public int Considered { get; set; }

    public int Created { get; set; }

    public int Skipped { get; set; }

    public int Failed { get; set; }
}
