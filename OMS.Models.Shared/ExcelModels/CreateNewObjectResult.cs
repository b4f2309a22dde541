/*
 * Returns the created items together with the skipped inputs, each as a list.
 */
namespace OMS.Models.Shared.ExcelModels;

public class CreateNewObjectResult<TResult, TInput>
{
    public IList<TResult> Items { get; set; }

    public IList<TInput> SkippedInputs { get; set; }
}
