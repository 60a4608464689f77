/*
 * Plain data holder for a task's id, progress and received flag.
 */
namespace LANVAZA.UI
{
	using UnityEngine;

	public class MainmenuTaskPanelInfo
	{
		public int task_id;
		public int progress;
		public int is_received;
	}


}
