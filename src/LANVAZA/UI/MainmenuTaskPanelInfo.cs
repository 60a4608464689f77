namespace LANVAZA.UI
{
	using UnityEngine;
	using LANVAZA.Data;

	public class MainmenuTaskPanelInfo
	{
		public int task_id;
		public int progress;
		public int is_received;
	}


}
