/*
 * UI list and view helpers. InitPanelCount grows or shrinks a list of cloned item Transforms to
 * match a config array's length, and the HideSibling methods deactivate a view's siblings, or
 * their children, before showing the view.
 */
namespace LANVAZA
{
	using UnityEngine;
	using System.Collections.Generic;
	using UnityEngine.UI;

	public static class ZFXDUIUtil
	{


		/// <summary>
		/// itemList must already hold the template item at index 0; new items are clones of
		/// itemTemp placed under its parent with its scale, e.g. 2 items and 5 configs adds 3
		/// clones.
		/// </summary>
		public static void InitPanelCount<T>(ref List<Transform> itemList, T[] configList,Transform itemTemp){
			itemList[0].gameObject.SetActive (true);
			if (configList.Length > itemList.Count) {
				for (int i = 0,count = configList.Length-itemList.Count; i < count; i++) {
					Transform newItem = GameObject.Instantiate (itemTemp);
					newItem.SetParent (itemTemp.parent);
					newItem.localScale = itemTemp.localScale;
					itemList.Add (newItem);
				}
			}else if(configList.Length < itemList.Count){
				for (int i = 0,count = itemList.Count-configList.Length; i < count; i++) {
					int index = itemList.Count - 1;
					// Index 0 is never destroyed, so with an empty config array it stays in the
					// list and is only hidden below.
					if (index > 0) {
						GameObject.Destroy (itemList [index].gameObject);
						itemList.Remove (itemList [index]);
					}
				}
				if (configList.Length == 0) {
					itemList [0].gameObject.SetActive (false);
				}
			}
		}

		public static void HideSiblingView(Transform view){
			if (view == null)
				return;
			for (int i = 0; i < view.parent.childCount; i++) {
				view.parent.GetChild (i).gameObject.SetActive (false);
			}
			view.gameObject.SetActive (true);
		}

		/// <summary>
		/// The siblings themselves stay active; only their children are hidden, including the
		/// view's own children.
		/// </summary>
		public static void HideSiblingViewChildren(Transform view){
			if (view == null)
				return;
			for (int i = 0; i < view.parent.childCount; i++) {
				for (int j = 0,count = view.parent.GetChild (i).childCount; j < count; j++) {
					view.parent.GetChild (i).GetChild (j).gameObject.SetActive (false);
				}
			}
			view.gameObject.SetActive (true);
		}
			
	}
}
