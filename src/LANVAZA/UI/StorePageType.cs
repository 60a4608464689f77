/*
 * Two store pages; Diamond is 0 and so it is the default.
 */
namespace LANVAZA.UI
{
    public enum StorePageType
    {
        Diamond,
        Gold
    }
}
