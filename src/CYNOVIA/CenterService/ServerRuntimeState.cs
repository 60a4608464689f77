/*
 * Server load levels run from Maintenance at 0 upward in steps of 100.
 */
namespace CYNOVIA.CenterService
{
    public enum ServerRuntimeState
    {
        Maintenance = 0,
        Fluency = 100,
        Congestion = 200,
        Full = 300
    }
}
