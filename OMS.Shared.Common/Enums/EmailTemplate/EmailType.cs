/*
 * Three values numbered implicitly in declared order: Out 0, In 1, Output 2.
 */
namespace OMS.Shared.Common.Enums.EmailTemplate
{
	public enum EmailType
	{
		Out,
		In,
		Output, 
	}
}
