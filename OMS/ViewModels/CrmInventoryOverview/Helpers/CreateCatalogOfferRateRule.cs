/*
 * Decides, for each row added from the master list, whether it keeps its entered rate, takes the
 * displayed current price, or stays unpriced. It can also turn counts of those outcomes into a
 * localized message. Classify is the single decision: ResolveRate, the option overloads and
 * Summarise all go through it, so the rate a line gets and the counts shown always agree.
 * DescribeSummary chooses singular or plural resource texts per count.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using OMS.Resources;
using OMS.ViewModels.CrmInventoryOverview.Enums;
using OMS.ViewModels.CrmInventoryOverview.Models;

namespace OMS.ViewModels.CrmInventoryOverview.Helpers;

// How add-from-master list fills a quotation offer rate without overwriting an explicit rate.
public class CreateCatalogOfferRateRule
{
    /// <summary>
    /// The checks run in order. A positive entered rate wins whatever the flag says; zero or a
    /// negative rate counts as none. For example, entered 5 with price 12.5 gives Preserved.
    /// Entered 0 with price 12.5 gives Filled when the flag is on and Remains when it is off. A
    /// null or non-positive price never fills.
    /// </summary>
    public CreateCatalogRateOutcome Classify(decimal enteredRate, decimal? displayedPrice, bool useCurrentPrice)
    {
        if (enteredRate > 0m)
        {
            return CreateCatalogRateOutcome.PreservedExistingRate;
        }

        if (useCurrentPrice && displayedPrice is > 0m)
        {
            return CreateCatalogRateOutcome.FilledFromCurrentPrice;
        }

        return CreateCatalogRateOutcome.RemainsUnpriced;
    }

    // What the line gets: the source selection only ever fills rows with no
    // rate, so an explicit rate always wins
    public decimal ResolveRate(decimal enteredRate, decimal? displayedPrice, bool useCurrentPrice)
    {
        // The Filled outcome implies a positive displayedPrice, so the cast has a value. Every
        // other outcome returns the entered rate unchanged, even when it is zero.
        return this.Classify(enteredRate, displayedPrice, useCurrentPrice) == CreateCatalogRateOutcome.FilledFromCurrentPrice
            ? (decimal)displayedPrice!
            : enteredRate;
    }

    public CreateCatalogRateOutcome Classify(CreateCatalogRateOption option, bool useCurrentPrice)
    {
        return this.Classify(option.EnteredRate, option.DisplayedPrice, useCurrentPrice);
    }

    public decimal ResolveRate(CreateCatalogRateOption option, bool useCurrentPrice)
    {
        return this.ResolveRate(option.EnteredRate, option.DisplayedPrice, useCurrentPrice);
    }

    public CreateCatalogRateSummary Summarise(IEnumerable<CreateCatalogRateOption> options, bool useCurrentPrice)
    {
        // A null sequence counts as empty and null entries are skipped. Each remaining option
        // lands in exactly one count, so Total equals the number of non-null options.
        var typed = (options ?? Enumerable.Empty<CreateCatalogRateOption>()).Where(x => x != null).ToList();

        return new CreateCatalogRateSummary
        {
            FilledFromCurrentPrice = typed.Count(x => this.Classify(x, useCurrentPrice) == CreateCatalogRateOutcome.FilledFromCurrentPrice),
            PreservedExistingRate = typed.Count(x => this.Classify(x, useCurrentPrice) == CreateCatalogRateOutcome.PreservedExistingRate),
            RemainsUnpriced = typed.Count(x => this.Classify(x, useCurrentPrice) == CreateCatalogRateOutcome.RemainsUnpriced),
        };
    }

    public string DescribeSummary(CreateCatalogRateSummary summary, bool useCurrentPrice)
    {
        if (summary == null)
        {
            return string.Empty;
        }

        // With the flag off, Classify never yields Filled, so only entered and missing rates are
        // described. The has-rate clause is added only for a positive count, while the no-rate
        // clause is always appended, even for zero.
        if (!useCurrentPrice)
        {
            var typedMessage = OMS.Resources.Dictionary.l_CrmCreateCatalogRatesAsEntered;

            if (summary.PreservedExistingRate > 0)
            {
                typedMessage += this.Count(summary.PreservedExistingRate, OMS.Resources.Dictionary.l_CrmCreateCatalogRatesHaveRateOne, OMS.Resources.Dictionary.l_CrmCreateCatalogRatesHaveRateMany);
            }

            return typedMessage + this.Count(summary.RemainsUnpriced, OMS.Resources.Dictionary.l_CrmCreateCatalogRatesNoRateOne, OMS.Resources.Dictionary.l_CrmCreateCatalogRatesNoRateMany);
        }

        // With the flag on, all three sentences are always included, even for zero counts, and
        // they are joined with spaces.
        var sentences = new List<string>
        {
            this.Count(summary.FilledFromCurrentPrice, OMS.Resources.Dictionary.l_CrmCreateCatalogRatesUseCurrentOne, OMS.Resources.Dictionary.l_CrmCreateCatalogRatesUseCurrentMany),
            this.Count(summary.PreservedExistingRate, OMS.Resources.Dictionary.l_CrmCreateCatalogRatesPreservedOne, OMS.Resources.Dictionary.l_CrmCreateCatalogRatesPreservedMany),
            this.Count(summary.RemainsUnpriced, OMS.Resources.Dictionary.l_CrmCreateCatalogRatesNoPriceOne, OMS.Resources.Dictionary.l_CrmCreateCatalogRatesNoPriceMany),
        };

        return string.Join(" ", sentences);
    }

    /// <summary>
    /// Exactly 1 uses the singular text as it is. Any other count, including 0, is passed as the
    /// first format argument of the plural text.
    /// </summary>
    private string Count(int count, string singular, string plural)
    {
        return count == 1 ? singular : string.Format(CultureInfo.CurrentCulture, plural, count);
    }
}
