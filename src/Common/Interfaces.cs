/*
 * Delegate types for polling progress rate, state text and counts, and for passing back a yes/no
 * answer.
 */
namespace Common
{
    public delegate float GetProgressRate();
    public delegate string GetProgressState();
    public delegate int GetTotalCount();
    public delegate int GetCompletedCount();

    public delegate void ConfirmHandle(bool iYesOrNo);
}
