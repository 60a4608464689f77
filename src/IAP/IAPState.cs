/*
 * Purchase flow state enumeration with explicit values 0 to 5, starting at Idled.
 */
namespace IAP
{
    public enum IAPState
    {
        Idled = 0,
        TimeOuted = 1,
        Executed = 2,
        Failed = 3,
        Canceled = 4,
        Completed = 5,
    }
}
