/*
 * Two task kinds with explicit values: DayTask is 0 and AchiTask is 1.
 */
namespace LANVAZA.UI
{
  public enum TaskType
  {
    DayTask = 0,
    AchiTask = 1,
  }
}
