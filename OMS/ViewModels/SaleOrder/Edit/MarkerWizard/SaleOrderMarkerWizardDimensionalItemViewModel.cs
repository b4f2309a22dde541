/*
 * Describes one row of the marker wizard: a main dimension value, the secondary values with their
 * quantities, and a group of other dimensions. The joined short names and the combined id list are
 * built on first read and cached.
 */
using OMS.Models.Shared.Dictionaries.Dimension;
using OMS.View.Core.Extensions;

namespace OMS.ViewModels.SaleOrder.Edit.MarkerWizard;

public class SaleOrderMarkerWizardDimensionalItemViewModel
{
    private string _otherDimensionsNames;
    private IList<long> _allDimensionIds;

    public long? MainDimensionId { get; set; }

    public long? SecondaryDimensionId { get; set; }

    public DimensionValueDto MainDimensionValue { get; set; }

    public IList<SaleOrderMarkerWizardDimensionalItemValueViewModel> SecondaryDimensionValues { get; set; }

    public DimensionGroupModel OtherDimensions { get; set; }

    public bool FirstItemInGroup { get; set; }

    public string OtherDimensionsNames
    {
        get
        {
            // The cache is reused only when it is non-empty, so a row with no short names is
            // recomputed on every read and returns null.
            if (!string.IsNullOrEmpty(_otherDimensionsNames))
            {
                return _otherDimensionsNames;
            }

            if (OtherDimensions?.DimensionValueShortNames == null || OtherDimensions.DimensionValueShortNames.Length == 0)
            {
                return null;
            }

            // For example, short names "S" and "Red" give "S / Red".
            _otherDimensionsNames = string.Join(" / ", OtherDimensions.DimensionValueShortNames);
            return _otherDimensionsNames;
        }
    }

    public IList<long> AllDimensionIds
    {
        get
        {
            // The list is built once. Later changes to MainDimensionValue or OtherDimensions do
            // not change it.
            if (_allDimensionIds != null)
            {
                return _allDimensionIds;
            }

            // The main value's id comes first, then the other ids in their order. For example,
            // main id 5 and other ids 7 and 9 give 5, 7, 9.
            _allDimensionIds = new List<long>();
            if (MainDimensionValue?.Id != null)
            {
                _allDimensionIds.Add(MainDimensionValue.Id.Value);
            }

            if(OtherDimensions?.DimensionValueIds?.Length > 0)
            {
                _allDimensionIds.AddRange(OtherDimensions.DimensionValueIds);
            }

            return _allDimensionIds;
        }
    }
}
