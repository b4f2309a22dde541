/*
 * Builds error-reason text for spreadsheet uploads. GetErrors reads required properties by
 * reflection and returns the header names of the empty ones, and that list is the input
 * CombineRequiredErrors turns into an UploadErrorResult. CombineErrors builds the same kind of
 * result from dictionary keys whose value is null. Many of the constant fragments end in "; " so
 * they can be chained.
 */
using OMS.Shared.Common.Models.ExcelModels;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace OMS.Shared.Common.Columns.Reports;

public class UploadExcelErrors
{
    public const string Duplicated = "Duplicated; ";
    public const string NotFound = "Not found";

    public const string RequiredFieldNull = "Required field null";
    public const string RequiredFieldsNull = "Required fields null";

    public const string NameLengthLessThenTree = "Name length less than 3; ";
    public const string DepartmentNameLengthTooBig = "Department Name length more than 50; ";
    public const string ItemNameLengthTooLong = "Max length of item name is 31 characters.";
    public const string TypeIsEmptyOrIncorrect = "Type is empty or incorrect; ";
    public const string ItemNameOrExpenseShouldBeFilled = "Item Name or Expanse Name should be filled; ";

    public static string SetErrorReasonOrAdd(string infoErrorReason, string errorReason)
    {
        // Returns only the fragment to append, never infoErrorReason itself. An empty or null
        // existing reason gives errorReason unchanged; otherwise the result is "; " + errorReason,
        // so an existing "Not found" with the new "X" gives "; X".
        return string.IsNullOrEmpty(infoErrorReason) ? errorReason : "; " + errorReason;
    }

    public static string SetRequiredFieldsNull(string infoErrorReason, int count)
    {
        // The count is joined with no space: count 2 gives "2Required fields null", and counts of
        // 1 or less take the singular, such as "1Required field null".
        var requiredFieldString = count > 1
            ? count + RequiredFieldsNull
            : count + RequiredFieldNull;

        return SetErrorReasonOrAdd(infoErrorReason, requiredFieldString);
    }

    public static UploadErrorResult CombineErrors(string errorReason, Dictionary<string, object> searchForDictionary)
    {
        var uploadErrorResult = new UploadErrorResult();

        // Only keys with a null value count as errors, so an empty string passes. For example,
        // {"Vendor": null, "Item": null} with the reason "Not found" gives "Not found: Vendor,
        // Item; ".
        var errorList = searchForDictionary
            .Where(x => x.Value == null)
            .ToList();

        if (errorList.Any())
        {
            uploadErrorResult.Error = true;
            uploadErrorResult.ErrorReason = errorReason;

            uploadErrorResult.ErrorReason += ": " +
                                             string.Join(", ", errorList.Select(x => x.Key));

            uploadErrorResult.ErrorReason += "; ";
        }

        // When there are no null values, Error stays false and ErrorReason stays null.
        return uploadErrorResult;
    }

    public static UploadErrorResult CombineRequiredErrors(IList<string> errorRequiredColumns)
    {
        var uploadErrorResult = new UploadErrorResult();

        if (errorRequiredColumns.Any())
        {
            uploadErrorResult.Error = true;
            // No count is prefixed here, so ["Vendor"] gives "Required field null: Vendor; ".
            uploadErrorResult.ErrorReason = errorRequiredColumns.Count == 1 ? RequiredFieldNull : RequiredFieldsNull;

            uploadErrorResult.ErrorReason += ": " +
                                             string.Join(", ", errorRequiredColumns);

            uploadErrorResult.ErrorReason += "; ";
        }

        return uploadErrorResult;
    }

    public static IList<string> GetErrors<T>(T model, IList<ExcelPropertyTypeShort> requirements) where T : class
    {
        var errorRequiredColumns = new List<string>();

        foreach (var requirement in requirements)
        {
            // GetProperty searches T as declared, so a property found only on a runtime subtype is
            // missed, and a name with no match is skipped silently.
            var propertyInfo = typeof(T).GetProperty(requirement.PropertyName);

            if (propertyInfo is null)
            {
                continue;
            }

            var propertyValue = propertyInfo.GetValue(model);

            if (propertyValue is null)
            {
                errorRequiredColumns.Add(requirement.HeaderName);
                continue;
            }

            // Only null values and empty strings fail, so whitespace strings and values such as 0
            // or false count as filled.
            if (propertyValue is string str && string.IsNullOrEmpty(str))
            {
                errorRequiredColumns.Add(requirement.HeaderName);
            }
        }

        return errorRequiredColumns;
    }
}
