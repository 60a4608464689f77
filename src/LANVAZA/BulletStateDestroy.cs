/*
 * Runs once when a bullet ends. It places a pooled explosion object at the bullet's position under
 * the same parent, removes the bullet from the character manager, returns its object to the bullet
 * pool and plays the explosion sound. Pool keys are a prefix plus the asset name, so gets and
 * pushes must use the same asset string.
 */
using GameFramework;
using UnityEngine;

namespace LANVAZA
{
	public class BulletStateDestroy : CharacterStateBase
	{
		public Bullet Character
		{
			get
			{
				return this.character as Bullet;
			}
		}

		public BulletData CharacterData
		{
			get
			{
				return this.character.CharacterData as BulletData;
			}
		}

		public override bool OnEnter()
		{
			GameObject boomObject = Singleton<PoolManager>.Instance.GetGameObjectElement("POOL_BATTLE_BULLET_BOOM" + this.CharacterData.boomAsset);
			if (boomObject != null)
			{
				boomObject.transform.SetParent(this.character.transform.parent, true);
				boomObject.transform.localPosition = this.character.transform.localPosition;
				Singleton<PoolManager>.Instance.PushGameObjectElement("POOL_BATTLE_BULLET_BOOM" + this.CharacterData.boomAsset, boomObject, 2f);
			}
			Singleton<CharacterManager>.Instance.DestroyCharacter(this.Character, false);
			Singleton<PoolManager>.Instance.PushGameObjectElement("POOL_BATTLE_BULLET" + this.CharacterData.asset, this.Character.gameObject);
			Singleton<AudioManager>.Instance.PlayAudio(this.CharacterData.boomSoundAsset);
			return true;
		}
	}
}
