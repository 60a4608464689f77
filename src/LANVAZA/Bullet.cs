/*
 * A bullet character. Awake creates its BulletData and registers the move and destroy states.
 * InitCompleted starts it in the move state and adds a new collider to the shared ColliderManager,
 * and OnDisable removes that collider and clears the reference.
 */
using GameFramework;
using System.Collections.Generic;
using UnityEngine;

namespace LANVAZA
{
	public class Bullet : CharacterLANVAZA, IMoveableCharacter
	{
		private CharacterCollider characterCollider;

		public BulletData CharacterData
		{
			get
			{
				return this.characterData as BulletData;
			}
		}

		protected override void InitStates()
		{
			base.InitStates();
			CharacterStateBase characterStateBase = new BulletStateMove();
			this.stateMap.Add(characterStateBase.StateName, characterStateBase);
			characterStateBase = new BulletStateDestroy();
			this.stateMap.Add(characterStateBase.StateName, characterStateBase);
			// Every registered state, including those added by base.InitStates, is bound to this
			// bullet.
			foreach (KeyValuePair<string, CharacterStateBase> current in this.stateMap)
			{
				current.Value.Init(this);
			}
		}

		protected override void Awake()
		{
			this.characterData = new BulletData(this);
			this.InitStates();
		}

		public override void InitCompleted()
		{
			this.SetNextState(typeof(BulletStateMove).Name);
			this.characterCollider = new CharacterCollider(this);
			Singleton<ColliderManager>.Instance.AddCollider(this.characterCollider);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			if (Singleton<ColliderManager>.Instance)
			{
				Singleton<ColliderManager>.Instance.RemoveCollider(this.characterCollider);
			}
			this.characterCollider = null;
		}

		/// <summary>
		/// Returns the velocity vector, which InitConfig gave the length moveSpeed.
		/// </summary>
		public IntVector2 GetMoveDirection()
		{
			return this.CharacterData.direction;
		}
	}
}
