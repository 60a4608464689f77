/*
 * Money kinds; the value is the item id of the money in the player's items (1 gold, 2 diamond).
 * coin and diamond are the names the hangar uses for GOLD and DIAMOND.
 */
namespace LANVAZA
{
    public enum MoneyType
    {
        GOLD = 1,
        DIAMOND = 2,
        RMB = 3,
        coin = GOLD,
        diamond = DIAMOND,
    }

    // Goods' buy_type: remote goods are sold in the store.
    public static class exchange_goods_type
    {
        public const int remote = 1;
    }

    // Goods' money_type, the money paid, compared as ints.
    public static class exchange_currency_type
    {
        public const int coin = (int)MoneyType.coin;
        public const int diamond = (int)MoneyType.diamond;
    }
}
