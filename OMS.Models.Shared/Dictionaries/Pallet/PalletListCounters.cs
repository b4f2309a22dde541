/*
 * Pallet counts for three states: open, shipped and received.
 */
namespace OMS.Models.Shared.Dictionaries.Pallet;

public class PalletListCounters
{
  public long OpenCount { get; set; }

  public long ShippedCount { get; set; }

  public long ReceivedCount { get; set; }
}
