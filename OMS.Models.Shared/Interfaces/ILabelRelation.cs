/*
 * Pairs a nullable long label Id with a list of label records.
 */
using OMS.Models.Shared.Dictionaries.Label;

using System.Collections.Generic;

namespace OMS.Models.Shared.Interfaces;
public interface ILabelRelation
{
    /// <summary>Label ID


    long? Id { get; set; }

    /// <summary>Label


    List<LabelDto> Labels { get; set; }

}
