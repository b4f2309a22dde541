#region


#endregion

namespace OMS.Controls;

/// <summary>
///     Направление, в котором будет вставляться дополнительное содержимое.
/// </summary>
public enum AdditionalContentDirection
{
	SecondColumn,
	ThirdColumn
}
