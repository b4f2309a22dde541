/*
 * Names the three marketplaces as a fixed set of enum values.
 */
namespace Oms.Domain;

public enum Marketplace
{
    Meesho,
    Flipkart,
    Amazon
}
