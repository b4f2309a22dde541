/*
 * Sales representative with optional vendor and user links, contact details, inactive flag,
 * priority, PDF setting and customer item history settings. DisplayName and Match both work from
 * the same three name fields.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Carrier;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Customer;
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.Dictionaries.SaleRep;

public class SalesRepresentativeDto : NameDto
{
  public long? VendorId { get; set; }

  public string VendorName { get; set; }

  public long? UserId { get; set; }

  public string UserName { get; set; }

  public string UserEmail { get; set; }

  public string UserPhone { get; set; }

  public long? ChartOfAccountId { get; set; }

  public string SalesRepInitial { get; set; }

  public bool IsInactive { get; set; }

  public DateTime? UpdateDate { get; set; }

  public long? CompanyInfoSettingId { get; set; }

  /// <summary>
  /// Takes the first non-null value of user name, vendor name and initials. An empty string is not
  /// skipped, and the result is null only if all three are null.
  /// </summary>
  public string DisplayName => UserName ?? VendorName ?? SalesRepInitial;

  public CustomerSettingsInPdf UseCustomerMainSettingsInPdf { get; set; }

  public int? Priority { get; set; }

  public SalesRepCustomerItemHistoryMode? CustomerItemHistoryMode { get; set; }

  /// <summary>
  /// Carrier ids and carrier DTOs are held as separate lists, and nothing here keeps them in step.
  /// </summary>
  public IList<long> CustomerItemHistoryCarrierIds { get; set; }

  public IList<CarrierDto> CustomerItemHistoryCarriers { get; set; }

  /// <summary>
  /// Compares exactly and case-sensitively against initials, then user name, then vendor name, and
  /// returns on the first hit. "JD" matches initials JD, but "jd" does not. SalesRepInitial is
  /// dereferenced directly, so it must be set; null user or vendor names simply count as no match.
  /// </summary>
  public bool Match(string term)
  {
    if (SalesRepInitial.Equals(term))
    {
      return true;
    }

    if (UserName?.Equals(term) ?? false)
    {
      return true;
    }

    if (VendorName?.Equals(term) ?? false)
    {
      return true;
    }

    return false;
  }
}
