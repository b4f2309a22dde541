/*
 * Declares the receipt language choices, English or French.
 */
namespace xCore.xGateway;

public class Receipt
{
    public enum EnumLanguage
    {
        cfEnglish,
        cfFrench
    }
}
