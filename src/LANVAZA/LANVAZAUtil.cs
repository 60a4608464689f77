/*
 * Extension and helper methods for the game's client code. There are thin wrappers that give
 * arrays Array's search methods, a list removal helper, and a random name builder that draws from
 * configured name pools. Most of the file is setters that resolve a config record by id from
 * ConfigData.Instance, load its sprite or prefab through the LoadAssetManager singleton and apply
 * it to a UI Image. These setters mostly come in pairs: the id overload looks the record up and
 * passes it to the record overload, which returns null when the record is missing. ClearGameCache
 * tears down pooled objects, cached UI and audio, and loaded assets in one pass.
 */
namespace LANVAZA
{
	using UnityEngine;
	using System;
	using System.Collections.Generic;
	using UnityEngine.UI;

	public static class LANVAZAUtil
	{

		public static T Find<T>(this T[] array, Predicate<T> match){
			return Array.Find<T> (array,match);
		}

		public static T[] FindAll<T>(this T[] array, Predicate<T> match){
			return Array.FindAll<T> (array,match);
		}

		public static int FindIndex<T>(this T[] array, Predicate<T> match){
			return Array.FindIndex<T> (array,match);
		}

		/// <summary>
		/// Compares using each element's own Equals and stops at the first match; an empty array
		/// returns false.
		/// </summary>
		public static bool Contains<T>(this T[] array, T item)
		{
			for (int i = 0; i < array.Length; ++i) {
				if (array [i].Equals (item))
					return true;
			}
			return false;
		}
			
		public static bool Exists<T>(this T [] array, Predicate<T> match){
			return Array.Exists<T> (array,match);
		}

		/// <summary>
		/// Removes only the first matching element and then stops, so later duplicates stay in the
		/// list; returns false when nothing matched, including on an empty list.
		/// </summary>
		public static bool Delete<T>(this List<T> source, System.Predicate<T> match)
		{
			for (int i = 0; i < source.Count; ++i)
			{
				if (match(source[i]))
				{
					source.RemoveAt(i);
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Joins every configured first name and last name into comma-separated strings, strips
		/// line breaks and spaces, then splits them back into two pools to draw from.
		/// </summary>
		public static string GetRandomName(System.Random random){
			string first = string.Empty;
			string last = string.Empty;
			foreach (lanvaza_random_name random_name in ConfigData.Instance.lanvaza_random_names) {
				first += random_name.firstname + ",";
				last+= random_name.lastname + ",";
			}

			int length = 0;
			// Next(2,4) excludes its upper bound, so length is 2 or 3: 2 gives a first name plus
			// one last name, 3 gives a first name plus two independently drawn last names, which
			// may be the same.
			length = random.Next (2,4);
			first = first.Replace ("\n", string.Empty);
			first = first.Replace ("\r", string.Empty);
			// Removing spaces also joins the parts of a name that contains them, e.g. "Ann Lee"
			// becomes "AnnLee".
			first = first.Replace (" ", string.Empty);
			// Drops the trailing comma left by the loop so that Split does not produce an empty
			// final entry.
			first = first.Substring (0, first.Length - 1);

			last = last.Replace ("\r", string.Empty);
			last = last.Replace ("\n", string.Empty);
			last = last.Replace (" ", string.Empty);
			last = last.Substring (0, last.Length - 1);
			string tmp = string.Empty;

			string[] firstSet = first.Split (new char[]{ ',' });
			string[] lastSet = last.Split (new char[]{ ',' });
			if (length == 2) {
				tmp = firstSet [random.Next (0, firstSet.Length)] + lastSet[random.Next(0,lastSet.Length)];
			} else if (length == 3) {
				tmp = firstSet [random.Next (0, firstSet.Length)] + lastSet [random.Next (0, lastSet.Length)] +lastSet[random.Next(0,lastSet.Length)];
			}
			return tmp;
		}



		//创建飞机模型
		public static GameObject SetAircraftMode (Transform parent , int aircraftSkinId) {
			// Looks up the skin by id and delegates; an unknown id reaches the overload below as
			// null, which returns null.
			lanvaza_aircraft_skin aircraftSkin = ConfigData.Instance.lanvaza_aircraft_skins.Find ( c => c.id == aircraftSkinId );
			return SetAircraftMode (parent, aircraftSkin);
		}

		public static GameObject SetAircraftMode (Transform parent , lanvaza_aircraft_skin aircraftSkin) {
			if (aircraftSkin == null)
				return null;
			// With a parent, its current children are destroyed and a new instance is created
			// under it; without one, the loaded asset itself is returned, not an instance.
			GameObject modeAsset = GameFramework.Singleton<GameFramework.LoadAssetManager>.Instance.LoadAsset<GameObject>(aircraftSkin.asset);
			if (parent != null) {
				foreach (Transform tf in parent) {
					// Unity defers Destroy to the end of the frame, so the old children are still
					// under parent when the new model is instantiated.
					GameObject.Destroy (tf.gameObject);
				}
				return GameObject.Instantiate (modeAsset,parent);
			}
			return modeAsset;
		}
			

		//创建飞机美女立绘
		public static Sprite SetAircraftGirl(this Image aircraftGirl, int aircraftId)
		{
			lanvaza_aircraft aircraft = null;
			// Unlike the other id overloads, this one tolerates a missing aircraft table and
			// passes null on, which makes the result null.
			if (ConfigData.Instance.lanvaza_aircrafts != null) {
				aircraft = ConfigData.Instance.lanvaza_aircrafts.Find(c=>c.id == aircraftId);
			}
			return SetAircraftGirl(aircraftGirl, aircraft);
		}

		//创建飞机美女立绘
		public static Sprite SetAircraftGirl(this Image aircraftGirl, lanvaza_aircraft aircraft)
		{
			if (aircraft == null)
				return null;
			// Each record overload works the same way: load the sprite, set it on the Image if
			// there is one, resize the Image to the sprite's native size, and return the sprite
			// either way so callers can use it without an Image.
			Sprite avatarAsset = GameFramework.Singleton<GameFramework.LoadAssetManager>.Instance.LoadSprite(aircraft.girl_asset);

			if (aircraftGirl != null)
			{
				aircraftGirl.sprite = avatarAsset;
				aircraftGirl.SetNativeSize ();
			}

			return avatarAsset;
		}

		//创建飞机头像
		public static Sprite SetAircraftAvatar(this Image aircraftAvatar, int aircraftId)
		{
			lanvaza_aircraft aircraft = ConfigData.Instance.lanvaza_aircrafts.Find(c=>c.id == aircraftId);
			return SetAircraftAvatar(aircraftAvatar, aircraft);
		}

		//创建飞机头像
		public static Sprite SetAircraftAvatar(this Image aircraftAvatar, lanvaza_aircraft aircraft)
		{
			if (aircraft == null)
				return null;
			Sprite avatarAsset = GameFramework.Singleton<GameFramework.LoadAssetManager>.Instance.LoadSprite(aircraft.avatar_asset);

			if (aircraftAvatar != null )
			{
				aircraftAvatar.sprite = avatarAsset;
				aircraftAvatar.SetNativeSize ();
			}

			return avatarAsset;
		}

		//创建飞机角色图标
		public static Sprite SetAircraftRoleIcon(this Image roleIcon, int aircraftId)
		{
			lanvaza_aircraft aircraft = ConfigData.Instance.lanvaza_aircrafts.Find(c=>c.id == aircraftId);
			return SetAircraftRoleIcon(roleIcon, aircraft);
		}
			
		//创建飞机角色图标
		public static Sprite SetAircraftRoleIcon(this Image roleIcon, lanvaza_aircraft aircraft)
		{
			if (aircraft == null)
				return null;
			Sprite roleIconAsset = GameFramework.Singleton<GameFramework.LoadAssetManager>.Instance.LoadSprite(aircraft.role_icon_asset);

			if (roleIcon != null)
			{
				roleIcon.sprite = roleIconAsset;
				roleIcon.SetNativeSize ();
			}

			return roleIconAsset;
		}

		//创建飞机属性图标
		public static Sprite SetAircraftProperty(this Image property, int aircraftId)
		{
			lanvaza_aircraft aircraft = ConfigData.Instance.lanvaza_aircrafts.Find(c=>c.id == aircraftId);
			return SetAircraftProperty(property, aircraft);
		}

		//创建飞机属性图标
		public static Sprite SetAircraftProperty(this Image property, lanvaza_aircraft aircraft)
		{
			if (aircraft == null)
				return null;
			Sprite propertyAsset = GameFramework.Singleton<GameFramework.LoadAssetManager>.Instance.LoadSprite(aircraft.property_asset);

			if (property != null)
			{
				property.sprite = propertyAsset;
				property.SetNativeSize ();
			}

			return propertyAsset;
		}

		//创建玩家头像
		public static Sprite SetPlayerAvatar(this Image playerAvatar, int playerAvatarId)
		{
			lanvaza_avatar currentPlayerAvatar = null;
			if (ConfigData.Instance.lanvaza_avatars != null) {
				// A missing avatar table or an unknown id returns null and leaves the Image
				// unchanged.
				currentPlayerAvatar = 	System.Array.Find (ConfigData.Instance.lanvaza_avatars, c => c.id == playerAvatarId);
			}
			if (currentPlayerAvatar == null)
				return null;
			Sprite avatarAsset = GameFramework.Singleton<GameFramework.LoadAssetManager>.Instance.LoadSprite(currentPlayerAvatar.asset);

			if (playerAvatar != null)
			{
				playerAvatar.sprite = avatarAsset;
				playerAvatar.SetNativeSize ();
			}

			return avatarAsset;
		}

		//创建附翼头像
		public static Sprite SetWingPlane(this Image wingPlaneImage, int wingPlaneId)
		{
			// Only the level 1 entry of the wing plane is used for the icon.
			lanvaza_wingplane_level wingPlaneLevel = System.Array.Find(ConfigData.Instance.lanvaza_wingplane_levels, c=>c.wingplane_id == wingPlaneId && c.level == 1);
			if (wingPlaneLevel == null)
				return null;
			GameObject wingPlaneAsset = GameFramework.Singleton<GameFramework.LoadAssetManager>.Instance.LoadAsset<GameObject>(wingPlaneLevel.asset);
			
			// The sprite is read from the Image component on the loaded prefab; if the prefab has
			// none, the target Image is left as it is and null is returned.
			Image assetImg = wingPlaneAsset.GetComponent<Image>();
			
			if (wingPlaneImage != null && assetImg != null)
			{
				wingPlaneImage.sprite = assetImg.sprite;
				wingPlaneImage.SetNativeSize ();
			}
			
			return assetImg != null ? assetImg.sprite : null;
		}

		public static Sprite SetMoneyIcon(this Image moneyIcon, int moneyType){

			SpriteAssetConfig cfg;
			// The int is cast to MoneyType; any value other than gold, diamond or RMB returns null
			// before anything is loaded, leaving the Image unchanged.
			switch ((MoneyType)moneyType) {
			case MoneyType.GOLD:
				cfg = ConfigData.Instance.lanvaza_global.gold_asset;
				break;
			case MoneyType.DIAMOND:
				cfg = ConfigData.Instance.lanvaza_global.diamond_asset;
				break;
			case MoneyType.RMB:
				cfg = ConfigData.Instance.lanvaza_global.rmb_asset;
				break;
			default:
				return null;
			}
			Sprite assetSpr = GameFramework.Singleton<GameFramework.LoadAssetManager>.Instance.LoadSprite (cfg);
			if (moneyIcon != null) {
				moneyIcon.sprite = assetSpr;
				moneyIcon.SetNativeSize ();
			}

			return assetSpr;
		}

		//创建物品图标
		public static Sprite SetGoodsIcon(this Image goodsIcon, SpriteAssetConfig goodsAsset)
		{
			Sprite assetSpr = GameFramework.Singleton<GameFramework.LoadAssetManager>.Instance.LoadSprite (goodsAsset);
			if (goodsIcon != null) {
				goodsIcon.sprite = assetSpr;
				goodsIcon.SetNativeSize ();
			}

			return assetSpr;
		}

		//创建图标
		public static Sprite SetAssetIcon(this Image icon, SpriteAssetConfig Asset)
		{
			Sprite assetSpr = GameFramework.Singleton<GameFramework.LoadAssetManager>.Instance.LoadSprite (Asset);
			if (icon != null) {
				icon.sprite = assetSpr;
				icon.SetNativeSize ();
			}

			return assetSpr;
		}

		//创建技能图标
		public static Sprite SetSkillIcon(this Image skillIcon,  lanvaza_aircraft aircraft)
		{
			// Resolves the aircraft's skill by skill_id and delegates to the SpriteAssetConfig
			// overload with that skill's icon asset.
			lanvaza_skill skill = Array.Find(ConfigData.Instance.lanvaza_skills,c=>c.id==aircraft.skill_id);
			Sprite assetSpr = SetSkillIcon (skillIcon, skill.icon_asset);

			return assetSpr;
		}

		//创建技能图标
		public static Sprite SetSkillIcon(this Image skillIcon,  SpriteAssetConfig spriteAsset)
		{
			Sprite assetSpr = GameFramework.Singleton<GameFramework.LoadAssetManager>.Instance.LoadSprite (spriteAsset);
			if (skillIcon != null) {
				skillIcon.sprite = assetSpr;
				skillIcon.SetNativeSize ();
			}

			return assetSpr;
		}

		//释放游戏内存
		public static void ClearGameCache()
		{
			// Game-side holders are released first (commands, pools, UI cache, audio and music),
			// then loaded assets are unloaded, so the final Resources.UnloadUnusedAssets and
			// GC.Collect run after those references are dropped.
			Facade.Instance.ClearAllCommand ();
			GameFramework.Singleton<GameFramework.PoolManager>.Instance.ClearAllPools ();
			GameFramework.Singleton<GameFramework.UIManager>.Instance.ClearCachePool ();
			GameFramework.Singleton<GameFramework.AudioManager>.Instance.StopAllAudio ();
			GameFramework.Singleton<GameFramework.AudioManager>.Instance.ClearCachePool ();
			GameFramework.Singleton<GameFramework.MusicManager>.Instance.StopBackgroundMusic ();
			GameFramework.Singleton<GameFramework.LoadAssetManager>.Instance.UnLoadAllAssets ();
			Resources.UnloadUnusedAssets ();
			System.GC.Collect ();
		}
	}

}
