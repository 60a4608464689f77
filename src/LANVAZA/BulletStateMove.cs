/*
 * Moves a bullet outward from startPosition. Each lockstep turn, OnStep re-aims at a living
 * target, advances the position by velocity times the turn length, and hands over to the destroy
 * state once a non-homing bullet passes its range. Between turns, OnUpdate only extrapolates the
 * transform. Hitting a hostile aircraft or monster also switches to the destroy state.
 */
using GameFramework;
using UnityEngine;

namespace LANVAZA
{
	public class BulletStateMove : CharacterStateBase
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
			base.OnEnter();
			this.CharacterData.position = this.CharacterData.startPosition;
			this.Character.transform.localPosition = this.CharacterData.position.ToVector3();
			float angle = Vector3.Angle(Vector3.up, this.CharacterData.direction.ToVector3());
			// Vector3.Angle is unsigned (0 to 180), so the sign is taken from x: headings to the
			// right rotate by a negative z angle.
			this.Character.transform.localEulerAngles = new Vector3(0f, 0f, (this.CharacterData.direction.x <= 0L) ? angle : (-angle));
			return true;
		}

		public override void OnUpdate(int gameFrameRuntime)
		{
			this.Character.transform.localPosition += (this.CharacterData.direction * gameFrameRuntime / 1000).ToVector3();
		}

		public override void OnStep(int lockstepTurnLength)
		{
			if (this.CharacterData.target != null)
			{
				// A dead target is dropped, and the bullet keeps its last heading. From then on it
				// is subject to the range check.
				if ((this.CharacterData.target.CharacterData.type == "Monster" && !(this.CharacterData.target as Monster).IsAlive) || (this.CharacterData.target.CharacterData.type == "Aircraft" && !(this.CharacterData.target as Aircraft).IsAlive))
				{
					this.CharacterData.target = null;
				}
				else
				{
					this.CharacterData.direction = this.CharacterData.target.CharacterData.position - this.CharacterData.position;
					this.CharacterData.direction.Set((long)this.CharacterData.moveSpeed);
					float angle = Vector3.Angle(Vector3.up, this.CharacterData.direction.ToVector3());
					this.Character.transform.localEulerAngles = new Vector3(0f, 0f, (this.CharacterData.direction.x <= 0L) ? angle : (-angle));
				}
			}
			this.CharacterData.position += this.CharacterData.direction * lockstepTurnLength / 1000;
			// The range check applies only without a target, so distance never ends a homing
			// bullet. When the check triggers, position is clamped to endPosition and the
			// transform update is skipped.
			if (this.CharacterData.target == null && IntVector2.SqrScaleDistance(this.CharacterData.position, this.CharacterData.startPosition) > this.CharacterData.sqrScaleDistance)
			{
				this.Character.SetNextState(typeof(BulletStateDestroy).Name);
				this.CharacterData.position = this.CharacterData.endPosition;
				return;
			}
			this.Character.transform.localPosition = this.CharacterData.position.ToVector3();
		}

		/// <summary>
		/// Other bullets, medicine and same-faction characters are passed through.
		/// </summary>
		public override void OnCollision(Character other)
		{
			string type = other.CharacterData.type;
			if (type != null && (type == "Aircraft" || type == "Monster"))
			{
				if (this.CharacterData.faction == other.CharacterData.faction)
				{
					return;
				}
				this.Character.SetNextState(typeof(BulletStateDestroy).Name);
			}
		}
	}
}
