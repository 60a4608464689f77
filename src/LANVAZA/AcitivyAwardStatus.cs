/*
 * Status of an activity award as the server sends it in activity/profile.
 */
namespace LANVAZA
{
    public enum AcitivyAwardStatus
    {
        NotAchie = 1,       // condition not reached
        Recevied = 2,       // already received
        Normal = 3,         // can be received now
        AbleRecevied = 4,   // no longer receivable
    }
}
