/*
 * Activity kinds run from 0 to 7, Empty included; Num is 8, their count.
 */
namespace LANVAZA.UI
{
    public enum ActivityType
    {
        SevenDay = 0,
        Month = 1,
        DayRecharge = 2,
        Recharge = 3,
        FirstRecharge = 4,
        Empty = 5,
        Consume = 6,
        DayConsume = 7,
        Num = 8,
    }

}
