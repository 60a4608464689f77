/*
 * Drives a living aircraft in a lockstep battle. Input events from the local player are turned
 * into network input notifications, and the actions that come back through
 * CHARACTER_PROCESS_NEXT_ACTION are what actually fire attacks, skills, speed-up and steering.
 * OnEnter subscribes the handlers and OnExit removes the same set, so the two lists must be kept
 * in step. OnStep advances the authoritative position, energy, skills and wing planes once per
 * lockstep turn. OnUpdate runs per rendered frame, turning the heading toward its target and
 * extrapolating the displayed position between turns. Collisions feed damage, pickups and kill
 * credit back through CHARACTER_ATTACK_OTHER events.
 */
using GameFramework;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LANVAZA
{
	/// <summary>
	/// Live state of an aircraft. The Character and CharacterData properties cast the shared
	/// character fields to the aircraft types with "as", so they yield null if the character is not
	/// an aircraft.
	/// </summary>
	public class AircraftStateLive : CharacterStateBase
	{
		public Aircraft Character
		{
			get
			{
				return this.character as Aircraft;
			}
		}

		public AircraftData CharacterData
		{
			get
			{
				return this.character.CharacterData as AircraftData;
			}
		}

		public override bool OnEnter()
		{
			// Only the locally controlled aircraft listens to UI input. Every other aircraft
			// instead follows the direction updates received for it.
			if (this.character == Singleton<CharacterManager>.Instance.SelfCharacter)
			{
				this.character.RegisterEvent("JOYSTICK_DRAG", new Action<object>(this.JoystickDrag));
				this.character.RegisterEvent("CLICK_ATTACK", new Action<object>(this.ClickAttack));
				this.character.RegisterEvent("CANCEL_ATTACK", new Action<object>(this.CancelAttack));
				this.character.RegisterEvent("CLICK_SPEEDUP", new Action<object>(this.ClickSpeedUp));
				this.character.RegisterEvent("CANCEL_SPEEDUP", new Action<object>(this.CancelSpeedUp));
				this.character.RegisterEvent("CLICK_SKILL", new Action<object>(this.ClickSkill));
			}
			else
			{
				this.character.RegisterEvent("CHARACTER_UPDATE_DIRECTION", new Action<object>(this.UpdateTargetDirection));
			}
			// AI, when present, runs only while the aircraft is in this state; OnExit resets and
			// stops it.
			if (this.Character.CharacterAI != null)
			{
				this.Character.CharacterAI.StartBehavior();
			}
			this.character.RegisterEvent("CHARACTER_PROCESS_NEXT_ACTION", new Action<object>(this.ProcessNextAction));
			this.character.RegisterEvent("CHARACTER_UPDATE_HP", new Action<object>(this.CheckCharacterHp));
			this.character.RegisterEvent("CHARACTER_ATTACK_OTHER", new Action<object>(this.AttackOther));
			this.character.RegisterEvent("CHARACTER_HIDE_MODEL", new Action<object>(this.CancelAutoAttackImmediate));
			this.character.RegisterEvent("CHARACTER_COLLISION_WALL", new Action<object>(this.CollisionWall));
			// The revive buff is pushed on every entry into this state.
			this.Character.CharacterBuff.PushBuff(this.CharacterData.reviveBuff);
			return true;
		}

		public override bool OnExit()
		{
			// Checks that the manager singleton exists before comparing. If it does not, the else
			// branch runs and the six input handlers are not removed.
			if (Singleton<CharacterManager>.Instance && this.Character == Singleton<CharacterManager>.Instance.SelfCharacter)
			{
				this.character.RemoveEvent("JOYSTICK_DRAG", new Action<object>(this.JoystickDrag));
				this.character.RemoveEvent("CLICK_ATTACK", new Action<object>(this.ClickAttack));
				this.character.RemoveEvent("CANCEL_ATTACK", new Action<object>(this.CancelAttack));
				this.character.RemoveEvent("CLICK_SPEEDUP", new Action<object>(this.ClickSpeedUp));
				this.character.RemoveEvent("CANCEL_SPEEDUP", new Action<object>(this.CancelSpeedUp));
				this.character.RemoveEvent("CLICK_SKILL", new Action<object>(this.ClickSkill));
			}
			else
			{
				this.character.RemoveEvent("CHARACTER_UPDATE_DIRECTION", new Action<object>(this.UpdateTargetDirection));
			}
			if (this.Character.CharacterAI != null)
			{
				this.Character.CharacterAI.ResetBehavior();
				this.Character.CharacterAI.StopBehavior();
			}
			this.character.RemoveEvent("CHARACTER_PROCESS_NEXT_ACTION", new Action<object>(this.ProcessNextAction));
			this.character.RemoveEvent("CHARACTER_UPDATE_HP", new Action<object>(this.CheckCharacterHp));
			this.character.RemoveEvent("CHARACTER_ATTACK_OTHER", new Action<object>(this.AttackOther));
			this.character.RemoveEvent("CHARACTER_HIDE_MODEL", new Action<object>(this.CancelAutoAttackImmediate));
			this.character.RemoveEvent("CHARACTER_COLLISION_WALL", new Action<object>(this.CollisionWall));
			// Clears auto attack so a later re-entry starts with it off, even if no cancel action
			// arrived.
			this.CharacterData.autoAttack = false;
			return true;
		}

		/// <summary>
		/// Per-frame visual update. It turns currentDirection toward targetDirection in fixed steps
		/// and moves the transform by moveDirection scaled to the frame's milliseconds; OnStep
		/// overwrites that position with the authoritative one each turn.
		/// </summary>
		public override void OnUpdate(int gameFrameRuntime)
		{
			long cross = IntVector2.Cross(this.CharacterData.currentDirection, this.CharacterData.targetDirection);
			// Turning is needed when the vectors are not parallel (non-zero cross) or point
			// opposite ways (zero cross, but a component pair differs in sign). Exactly opposite
			// headings reach the else branch with cross 0 and turn clockwise.
			if (cross != 0L || this.CharacterData.currentDirection.x * this.CharacterData.targetDirection.x < 0L || this.CharacterData.currentDirection.y * this.CharacterData.targetDirection.y < 0L)
			{
				long dot = IntVector2.Dot(this.CharacterData.currentDirection, this.CharacterData.targetDirection);
				// Snaps when the remaining angle is small: cross*4/dot is zero when |cross| <
				// dot/4, a tangent under 1/4 (about 14 degrees). Example, with the usual 2D cross:
				// current (1000,0) and target (1000,200) give cross 200000 and dot 1000000, so
				// 800000/1000000 = 0 and it snaps. Target (1000,300) gives 1200000/1000000 = 1, so
				// a step is taken instead.
				if (dot > 0L && cross * 4L / dot == 0L)
				{
					this.CharacterData.currentDirection = this.CharacterData.targetDirection;
				}
				else
				{
					// Each step multiplies by (4, ±1) as a complex number, turning by atan(1/4),
					// about 14 degrees: counterclockwise for positive cross, clockwise otherwise.
					// The length grows by sqrt(17), which is why Set(1000L) follows.
					if (cross > 0L)
					{
						this.CharacterData.currentDirection = new IntVector2
						{
							x = this.CharacterData.currentDirection.x * 4L - this.CharacterData.currentDirection.y,
							y = this.CharacterData.currentDirection.x + this.CharacterData.currentDirection.y * 4L,
						};
					}
					else
					{
						this.CharacterData.currentDirection = new IntVector2
						{
							x = this.CharacterData.currentDirection.y + this.CharacterData.currentDirection.x * 4L,
							y = this.CharacterData.currentDirection.y * 4L - this.CharacterData.currentDirection.x,
						};
					}
					this.CharacterData.currentDirection.Set(1000L);
				}
				// Euler angles are refreshed only when the heading was changed above.
				this.CharacterData.UpdateEulerAngles((int)this.CharacterData.currentDirection.x, (int)this.CharacterData.currentDirection.y);
			}
			// Extrapolates the displayed position between lockstep turns. moveDirection is per
			// second, so a 16 ms frame moves by 16/1000 of that vector.
			this.character.transform.localPosition += this.CharacterData.moveDirection.ToVector3() * (float)gameFrameRuntime / 1000f;
		}

		/// <summary>
		/// Lockstep update. The order is auto attack, skill timers, wing planes, then movement from
		/// the freshly updated moveDirection, then energy.
		/// </summary>
		public override void OnStep(int lockstepTurnLength)
		{
			if (this.CharacterData.autoAttack)
			{
				this.CastAttack();
			}
			this.CharacterData.battleSkill.OnUpdate(lockstepTurnLength);
			if (this.CharacterData.battleWingPlanes != null)
			{
				for (int i = 0; i < this.CharacterData.battleWingPlanes.Length; i++)
				{
					this.CharacterData.battleWingPlanes[i].OnUpdate(lockstepTurnLength);
				}
			}
			this.CharacterData.UpdateMoveDirection();
			// Advances the authoritative position; for example, moveDirection (500, 0) over a 40
			// ms turn adds (20, 0). The transform is then snapped to it, discarding OnUpdate's
			// extrapolation.
			this.CharacterData.position += this.CharacterData.moveDirection * lockstepTurnLength / 1000;
			this.character.transform.localPosition = this.CharacterData.position.ToVector3();
			// While the energy buff is active, energy changes by recover minus consume rate per
			// millisecond, and the buff is finished once energy reaches zero or below. Without the
			// buff, energy only recovers.
			if (this.Character.CharacterBuff.Contains(this.CharacterData.energyBuff))
			{
				this.CharacterData.ChangeEnergyValue((this.CharacterData.energyRecoverRate - this.CharacterData.energyConsumeRate) * lockstepTurnLength);
				if (this.CharacterData.energyValue <= 0)
				{
					this.Character.CharacterBuff.FinishBuff(this.CharacterData.energyBuff);
				}
			}
			else
			{
				this.CharacterData.ChangeEnergyValue(this.CharacterData.energyRecoverRate * lockstepTurnLength);
			}
		}

		/// <summary>
		/// Normal attacks use cast id -1, with the attack speed attribute as the cooldown passed to
		/// CanCast. A successful cast records the time, fires, plays the shot sound and breaks
		/// stealth.
		/// </summary>
		private void CastAttack()
		{
			if (this.CharacterData.CanCast(-1, this.CharacterData.attribute.AttackSpeeed))
			{
				this.CharacterData.AddCastTime(-1);
				this.CharacterData.battleAttack.CastAttack(null);
				Singleton<AudioManager>.Instance.PlayAudio(this.CharacterData.bulletData.shoot_sound_asset);
				this.MakeAction();
			}
		}

		/// <summary>
		/// Skill cooldown is keyed by the skill's id. The cast time is recorded and stealth is
		/// broken before the skill fires.
		/// </summary>
		private void CastSkill()
		{
			if (this.CharacterData.CanCast(this.CharacterData.battleSkill.skillData.id, this.CharacterData.battleSkill.skillData.skill_cd))
			{
				this.CharacterData.AddCastTime(this.CharacterData.battleSkill.skillData.id);
				this.MakeAction();
				this.CharacterData.battleSkill.CastSkill();
			}
		}

		/// <summary>
		/// Ends every buff with the stealth effect on this aircraft, so acting reveals it.
		/// </summary>
		private void MakeAction()
		{
			List<BuffInfoLANVAZA> stealthBuffs = this.Character.CharacterBuff.FindAll((BuffInfoLANVAZA c) => c.EffectType == BuffEffectType.Stealth);
			if (stealthBuffs.Count > 0)
			{
				for (int i = 0; i < stealthBuffs.Count; i++)
				{
					this.Character.CharacterBuff.FinishBuff(stealthBuffs[i]);
				}
			}
		}

		/// <summary>
		/// For hostile aircraft or monsters only, stores the current attribute in
		/// beforeCollisionAttribute ahead of OnCollision. Null types and other kinds are ignored.
		/// </summary>
		public override void BeforeCollision(Character other)
		{
			string type = other.CharacterData.type;
			if (type != null)
			{
				if (!(type == "Aircraft") && !(type == "Monster"))
				{
					return;
				}
				if (this.CharacterData.faction == other.CharacterData.faction)
				{
					return;
				}
				this.CharacterData.beforeCollisionAttribute = this.CharacterData.attribute;
			}
		}

		/// <summary>
		/// Dispatches on the other character's type string. Hostile bullets deal damage, medicine
		/// is always consumed, and hostile aircraft and monsters are told this aircraft touched
		/// them. Same-faction contacts and unknown types do nothing.
		/// </summary>
		public override void OnCollision(Character other)
		{
			string type = other.CharacterData.type;
			if (type != null)
			{
				if (type != "Bullet")
				{
					if (type != "Medicine")
					{
						if (type != "Aircraft")
						{
							if (type != "Monster")
							{
								return;
							}
							if (this.CharacterData.faction == other.CharacterData.faction)
							{
								return;
							}
							Monster monster = other as Monster;
							monster.NotifyEvent("CHARACTER_ATTACK_OTHER", this.Character);
						}
						else
						{
							if (this.CharacterData.faction == other.CharacterData.faction)
							{
								return;
							}
							Aircraft aircraft = other as Aircraft;
							aircraft.NotifyEvent("CHARACTER_ATTACK_OTHER", this.Character);
						}
					}
					else
					{
						// Medicine applies regardless of faction. A buff_id of 0 or less means no
						// buff, and an exp of 0 means no experience.
						Medicine medicine = other as Medicine;
						if (medicine.CharacterData.medicineData.buff_id > 0)
						{
							this.Character.CharacterBuff.PushBuff(BuffInfoFactory.CreateBuffInfo(medicine.CharacterData.medicineData.buff_id));
						}
						if (medicine.CharacterData.medicineData.exp != 0)
						{
							this.CharacterData.ChangeLevelExperience(medicine.CharacterData.medicineData.exp);
						}
					}
				}
				else
				{
					if (this.CharacterData.faction == other.CharacterData.faction)
					{
						return;
					}
					Bullet bullet = other as Bullet;
					// Damage is applied first, so the IsAlive check below skips hit buffs when
					// this hit was fatal.
					this.CharacterData.OnHit(bullet.CharacterData.from, bullet.CharacterData.attribute, bullet.CharacterData.battleHurtParam);
					if (bullet.CharacterData.hitBuffIds != null && bullet.CharacterData.hitBuffIds.Count > 0)
					{
						for (int i = 0; i < bullet.CharacterData.hitBuffIds.Count; i++)
						{
							if (this.Character.IsAlive)
							{
								this.Character.CharacterBuff.PushBuff(BuffInfoFactory.CreateBuffInfo(bullet.CharacterData.hitBuffIds[i], bullet.CharacterData.attribute));
							}
						}
					}
					// Tells the shooter which aircraft it hit. The shooter's AttackOther handler,
					// when registered, then grants kill experience if this aircraft died.
					bullet.CharacterData.from.NotifyEvent("CHARACTER_ATTACK_OTHER", this.Character);
				}
				return;
			}
		}

		/// <summary>
		/// Turns a joystick drag into direction input. The local aircraft's targetDirection is set
		/// at once, with components truncated to int, and the same values are sent as
		/// CHARACTER_NETWORK_INPUT_DIRECTION.
		/// </summary>
		public void JoystickDrag(object arg)
		{
			Vector2 direction = (Vector2)arg;
			if (this.Character == Singleton<CharacterManager>.Instance.SelfCharacter)
			{
				this.CharacterData.targetDirection.Set((long)((int)direction.x), (long)((int)direction.y));
			}
			this.Character.NotifyEvent("CHARACTER_NETWORK_INPUT_DIRECTION", new int[]
			{
				(int)direction.x,
				(int)direction.y,
			});
		}

		/// <summary>
		/// A press sends 1 and CancelAttack sends -1; neither acts locally until an action is
		/// processed.
		/// </summary>
		public void ClickAttack(object arg)
		{
			this.Character.NotifyEvent("CHARACTER_NETWORK_INPUT_ATTACK", 1);
		}

		public void CancelAttack(object arg)
		{
			this.Character.NotifyEvent("CHARACTER_NETWORK_INPUT_ATTACK", -1);
		}

		/// <summary>
		/// Speed-up is requested only while energy is above zero; the cancel is always sent.
		/// </summary>
		public void ClickSpeedUp(object arg)
		{
			if (this.CharacterData.energyValue > 0)
			{
				this.Character.NotifyEvent("CHARACTER_NETWORK_INPUT_SPEEDUP", 1);
			}
		}

		public void CancelSpeedUp(object arg)
		{
			this.Character.NotifyEvent("CHARACTER_NETWORK_INPUT_SPEEDUP", -1);
		}

		/// <summary>
		/// Skill input is sent only if the cooldown allows it. CastSkill checks CanCast again when
		/// the action is processed.
		/// </summary>
		public void ClickSkill(object arg)
		{
			if (this.CharacterData.CanCast(this.CharacterData.battleSkill.skillData.id, this.CharacterData.battleSkill.skillData.skill_cd))
			{
				this.Character.NotifyEvent("CHARACTER_NETWORK_INPUT_SKILL", 1);
			}
		}

		public void CancelAutoAttackImmediate(object arg)
		{
			this.CharacterData.autoAttack = false;
		}

		/// <summary>
		/// Applies one processed action, an object[] of six entries: x and y (int), attack (bool),
		/// then autoAttack, speedUp and skill (int). For autoAttack and speedUp, 1 turns the mode
		/// on, -1 turns it off, and any other value leaves it unchanged. The skill fires only on 1.
		/// </summary>
		public void ProcessNextAction(object arg)
		{
			object[] actionArgs = arg as object[];
			int x = (int)actionArgs[0];
			int y = (int)actionArgs[1];
			bool attack = (bool)actionArgs[2];
			int autoAttack = (int)actionArgs[3];
			int speedUp = (int)actionArgs[4];
			int skill = (int)actionArgs[5];
			// A zero vector means no steering. Steering is also ignored while the uncontrol buff
			// is present.
			if (x != 0 || y != 0)
			{
				if ((this.character as Aircraft).CharacterBuff.Find((BuffInfoLANVAZA c) => c.Id == LANVAZAConst.UNCONTROL_BUFF_ID) == null)
				{
					this.CharacterData.UpdateDirection(x, y);
				}
			}
			if (attack)
			{
				this.CastAttack();
			}
			if (autoAttack == 1)
			{
				this.CharacterData.autoAttack = true;
			}
			else if (autoAttack == -1)
			{
				this.CharacterData.autoAttack = false;
			}
			if (speedUp == 1)
			{
				// Pushes the energy buff only if it is missing, so repeated speed-up actions do
				// not stack it.
				if (!this.Character.CharacterBuff.Contains(this.CharacterData.energyBuff))
				{
					this.Character.CharacterBuff.PushBuff(this.CharacterData.energyBuff);
				}
			}
			else if (speedUp == -1)
			{
				this.Character.CharacterBuff.FinishBuff(this.CharacterData.energyBuff);
			}
			if (skill == 1)
			{
				this.CastSkill();
			}
		}

		/// <summary>
		/// Moves to the die state once HP reaches zero. This event is raised by ChangeCurrHp on
		/// every HP change.
		/// </summary>
		public void CheckCharacterHp(object arg)
		{
			if (this.CharacterData.attribute.currHp <= 0)
			{
				this.character.SetNextState(typeof(AircraftStateDie).Name);
			}
		}

		/// <summary>
		/// For remote aircraft, copies the received direction into targetDirection so that OnUpdate
		/// turns toward it gradually.
		/// </summary>
		public void UpdateTargetDirection(object arg)
		{
			if (this.Character != Singleton<CharacterManager>.Instance.SelfCharacter)
			{
				this.Character.CharacterData.targetDirection = this.Character.CharacterData.direction;
			}
		}

		/// <summary>
		/// Kill credit handler, raised with the character this aircraft hit. GetType is compared
		/// exactly, so subclasses of Monster or Aircraft do not match. Nothing happens while the
		/// target is still alive.
		/// </summary>
		public void AttackOther(object arg)
		{
			Type type = arg.GetType();
			if (type == typeof(Monster))
			{
				Monster monster = arg as Monster;
				if (!monster.IsAlive)
				{
					this.CharacterData.ChangeLevelExperience(monster.CharacterData.killExperience);
					if (monster.CharacterData.killBuffIds != null)
					{
						// Kill buffs go to every living aircraft of this faction, including this
						// one. Each teammate gets one new buff instance per id.
						List<Aircraft> teammates = Singleton<CharacterManager>.Instance.FindCharacters<Aircraft>((Aircraft c) => c.CharacterData.faction == this.character.CharacterData.faction);
						for (int i = 0; i < teammates.Count; i++)
						{
							if (teammates[i].IsAlive)
							{
								for (int j = 0; j < monster.CharacterData.killBuffIds.Length; j++)
								{
									BuffInfoLANVAZA buffInfo = BuffInfoFactory.CreateBuffInfo(monster.CharacterData.killBuffIds[j]);
									teammates[i].CharacterBuff.PushBuff(buffInfo);
								}
							}
						}
					}
				}
			}
			else if (type == typeof(Aircraft))
			{
				Aircraft aircraft = arg as Aircraft;
				if (!aircraft.IsAlive)
				{
					// Experience for killing an aircraft comes from the victim's level table, at
					// its current levelIndex.
					int kill_experience = aircraft.CharacterData.levelExperiences[aircraft.CharacterData.levelIndex].kill_experience;
					this.CharacterData.ChangeLevelExperience(kill_experience);
				}
			}
		}

		/// <summary>
		/// Hitting a wall ends the uncontrol buff, which lets ProcessNextAction apply steering
		/// again.
		/// </summary>
		public void CollisionWall(object arg)
		{
			BuffInfoLANVAZA buffInfoLANVAZA = (this.character as Aircraft).CharacterBuff.Find((BuffInfoLANVAZA c) => c.Id == LANVAZAConst.UNCONTROL_BUFF_ID);
			if (buffInfoLANVAZA != null)
			{
				(this.character as Aircraft).CharacterBuff.FinishBuff(buffInfoLANVAZA);
			}
		}
	}
}
