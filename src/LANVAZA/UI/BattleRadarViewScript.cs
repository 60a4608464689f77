/*
 * Drives the battle radar, which places arrows at the screen edge pointing toward other aircraft
 * and boss monsters that are off screen. BattleInitCompleted builds one indicator per target by
 * reusing and cloning the Indication template, and wraps each indicator in an
 * IBattleRadarCharacter. The CharacterStepInfo registered in Start then calls Update on every
 * wrapper each step. Both wrappers use the same placement math. They take the target's offset from
 * the local aircraft and hide the arrow while that offset lies inside a half-screen rectangle.
 * Otherwise they scale the offset back onto that rectangle's border and rotate the arrow toward
 * the target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameFramework;
using UnityEngine;
using UnityEngine.UI;

namespace LANVAZA.UI
{
    public class BattleRadarViewScript
    {
        private CharacterStepInfo stepInfo;
        /// <summary>
        /// Created only in BattleInitCompleted; OnTimerUpdate iterates it, so the step callbacks
        /// expect that initialization to have run.
        /// </summary>
        private List<IBattleRadarCharacter> radarCharacters;
        public void Start(CustomView view)
        {
            stepInfo = new CharacterStepInfo("UI_Battle_Radar", OnTimerUpdate);
            stepInfo.Init();
        }

        public void BattleInitCompleted(CustomView view, IMessage message)
        {
            radarCharacters = new List<IBattleRadarCharacter>();
            Transform indication = view.transform.Find("Indication");
            // Each indicator is cloned from the one before, so it starts from the template's sprite
            Sprite friendSprite = indication.GetComponent<Image>().sprite;
            Aircraft self = CharacterManager.Instance.SelfCharacter as Aircraft;
            List<Aircraft> aircrafts = CharacterManager.Instance.FindCharacters<Aircraft>();
            // The local aircraft is removed so it never gets an arrow pointing at itself.
            aircrafts.Remove(CharacterManager.Instance.SelfCharacter as Aircraft);
            for (int i = 0; i < aircrafts.Count; i++)
            {
                // The first aircraft takes the template itself; each later one clones the previous
                // indicator into the same parent.
                if (i > 0)
                {
                    indication = GameObject.Instantiate(indication, indication.parent);
                }
                indication.name = aircrafts[i].CharacterData.type + aircrafts[i].CharacterData.id;
                BattleRadarAircraft radarAircraft = new BattleRadarAircraft(indication, aircrafts[i], self);
                indication.GetComponent<Image>().sprite = friendSprite;
                radarAircraft.SetFaction();
                radarCharacters.Add(radarAircraft);
            }
            // Only monsters with a nonzero boss_ai_id appear on the radar.
            List<Monster> monsters = CharacterManager.Instance.FindCharacters<Monster>(c=>c.CharacterData.monsterData.boss_ai_id != 0);
            for (int i = 0; i < monsters.Count; i++)
            {
                // With no other aircraft the first boss takes the template itself
                if (i > 0 || aircrafts.Count > 0)
                {
                    indication = GameObject.Instantiate(indication, indication.parent);
                }
                indication.name = monsters[i].CharacterData.type + monsters[i].CharacterData.id;
                BattleRadarMonster radarMonster = new BattleRadarMonster(indication, monsters[i], self);
                radarCharacters.Add(radarMonster);
            }
            // Models are attached only after all cloning is done, so no clone copies an
            // instantiated aircraft model. Indices are offset by the aircraft count: with 3
            // aircraft and 2 bosses, the aircraft get -3 to -1, which their SetModel ignores, and
            // the bosses get 0 and 1.
            for (int i = 0; i < radarCharacters.Count; i++)
            {
                radarCharacters[i].SetModel(i - aircrafts.Count);
            }
        }

        private void OnTimerUpdate(int stepTime, int timeSinceInit, int accumulatedTime)
        {
            for (int i = 0; i < radarCharacters.Count; i++)
            {
                radarCharacters[i].Update();
            }
        }
    }

    public class BattleRadarAircraft : IBattleRadarCharacter
    {
        private Transform indication;
        private Aircraft targetCharacter;
        private Aircraft selfCharacter;

        /// <summary>
        /// Shared by every aircraft indicator and set once, when the type is first used.
        /// </summary>
        private static int radarRange;
        private static BattleArea boundary;
        static BattleRadarAircraft()
        {
            radarRange = ConfigData.Instance.lanvaza_global.battle_radar_range;
            int top = GameData.ScreenHeight / 2;
            int right = GameData.ScreenWidth / 2;
            // Rectangle built from half the screen height and width around the origin; offsets
            // inside it count as on screen.
            boundary = new BattleArea(top, -top, -right, right);
        }
        public BattleRadarAircraft(Transform indication, Aircraft targetCharacter, Aircraft selfCharacter)
        {
            this.indication = indication;
            this.targetCharacter = targetCharacter;
            this.selfCharacter = selfCharacter;
        }

        public void SetFaction()
        {
            var indicationImage = indication.GetComponent<Image>();
            // Other factions switch to a different atlas sprite. The same faction keeps the
            // indicator's current sprite, which BattleInitCompleted resets to the template's
            // sprite just before this call.
            if (targetCharacter.CharacterData.faction != selfCharacter.CharacterData.faction)
            {
                indicationImage.sprite = LoadAssetManager.Instance.LoadAsset<UGUIAtlas>("Sprites/UI_Battle")["ico48"];
            }
        }

        /// <summary>
        /// The index is not used here. The Model placeholder image is hidden, and a copy of the
        /// target's skeleton is shown in its place, shrunk to 0.4 and with zero local rotation.
        /// </summary>
        public void SetModel(int index)
        {
            Transform model = indication.Find("Model");
            model.GetComponent<Image>().enabled = false;
            model.transform.localScale = new Vector3(0.4f, 0.4f, 1);
            GameObject aircraft = GameObject.Instantiate(targetCharacter.CharacterModel.Skeleton.gameObject, model);
            aircraft.transform.localEulerAngles = Vector3.zero;
        }

        public void Update()
        {
            // World offset from self to target, used directly as the indicator's position offset.
            Vector3 screenPosition = (targetCharacter.CharacterData.position - selfCharacter.CharacterData.position).ToVector3();
            //目标和自己之间的距离超过雷达范围，或者目标不可见，则雷达指标不显示
            if (targetCharacter.IsShow && screenPosition.magnitude <= radarRange)
            {
                // Inside the rectangle the target counts as on screen and the arrow is hidden; the
                // arrow is shown only outside it.
                if (screenPosition.x < boundary.left || screenPosition.x > boundary.right || screenPosition.y < boundary.bottom || screenPosition.y > boundary.top)
                {
                    indication.gameObject.SetActive(true);
                    // A zero half-extent gives a zero ratio instead of a division by zero.
                    float xRatio = boundary.right == 0 ? 0 : Mathf.Abs(screenPosition.x / boundary.right);
                    float yRatio = boundary.top == 0 ? 0 : Mathf.Abs(screenPosition.y / boundary.top);
                    float maxRatio = xRatio > yRatio ? xRatio : yRatio;
                    // Dividing by the larger ratio moves the point onto the rectangle's border.
                    // With right 960 and top 540, an offset of (1920, 270) gives ratios 2 and 0.5
                    // and lands at (960, 135) on the right edge.
                    screenPosition = maxRatio == 0 ? Vector3.zero : screenPosition / maxRatio;
                    indication.localPosition = screenPosition;
                    // Vector3.Angle is unsigned, 0 to 180 from up, so the sign comes from x. A
                    // target straight to the right gives 90 and a z rotation of -90, which turns
                    // the arrow clockwise to face right.
                    float angle = Vector3.Angle(Vector3.up, screenPosition);
                    indication.localEulerAngles = new Vector3(0, 0, screenPosition.x > 0 ? -angle : angle);
                }
                else
                {
                    indication.gameObject.SetActive(false);
                }
            }
            else
            {
                indication.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Radar wrapper for a boss monster. Unlike the aircraft wrapper, it has no range limit, tracks
    /// the target while it is alive, and sets its own sprites.
    /// </summary>
    public class BattleRadarMonster : IBattleRadarCharacter
    {
        private Transform indication;
        private Transform model;
        private Monster targetCharacter;
        private Aircraft selfCharacter;
        private static int radarRange;
        private static BattleArea boundary;
        static BattleRadarMonster()
        {
            // With no range limit, a boss arrow is hidden only when the boss is dead or on screen.
            radarRange = int.MaxValue;
            int top = GameData.ScreenHeight / 2;
            int right = GameData.ScreenWidth / 2;
            boundary = new BattleArea(top, -top, -right, right);
        }
        public BattleRadarMonster(Transform indication, Monster targetCharacter, Aircraft selfCharacter)
        {
            this.indication = indication;
            // The Model child is reset to unit scale and centred, whatever values the indicator it
            // was cloned from carried.
            this.model = indication.Find("Model");
            this.model.transform.localScale = Vector3.one;
            this.model.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            this.targetCharacter = targetCharacter;
            this.selfCharacter = selfCharacter;
        }

        public void SetModel(int index)
        {
            Image indicationImage = indication.GetComponent<Image>();
            Image modelImage = this.model.GetComponent<Image>();
            // Index 0, the first boss, gets one sprite pair and every later boss the other;
            // SetNativeSize resizes each image to its new sprite.
            if (index == 0)
            {
                indicationImage.sprite = LoadAssetManager.Instance.LoadSprite("Sprites/Battle", "zuobiao_1");
                indicationImage.SetNativeSize();
                modelImage.sprite = LoadAssetManager.Instance.LoadSprite("Sprites/Battle", "honglong_1");
                modelImage.SetNativeSize();
            }
            else
            {
                indicationImage.sprite = LoadAssetManager.Instance.LoadSprite("Sprites/Battle", "zuobiao_2");
                indicationImage.SetNativeSize();
                modelImage.sprite = LoadAssetManager.Instance.LoadSprite("Sprites/Battle", "bainiu_1");
                modelImage.SetNativeSize();
            }
        }

        public void Update()
        {
            Vector3 screenPosition = (targetCharacter.CharacterData.position - selfCharacter.CharacterData.position).ToVector3();
            //目标和自己之间的距离超过雷达范围，或者目标不可见，则雷达指标不显示
            if (targetCharacter.IsAlive && screenPosition.magnitude <= radarRange)
            {
                if (screenPosition.x < boundary.left || screenPosition.x > boundary.right || screenPosition.y < boundary.bottom || screenPosition.y > boundary.top)
                {
                    indication.gameObject.SetActive(true);
                    float xRatio = boundary.right == 0 ? 0 : Mathf.Abs(screenPosition.x / boundary.right);
                    float yRatio = boundary.top == 0 ? 0 : Mathf.Abs(screenPosition.y / boundary.top);
                    float maxRatio = xRatio > yRatio ? xRatio : yRatio;
                    screenPosition = maxRatio == 0 ? Vector3.zero : screenPosition / maxRatio;
                    indication.localPosition = screenPosition;
                    float angle = Vector3.Angle(Vector3.up, screenPosition);
                    indication.localEulerAngles = new Vector3(0, 0, screenPosition.x > 0 ? -angle : angle);
                    // The model is counter-rotated so it stays upright while the arrow turns.
                    model.localEulerAngles = new Vector3(0, 0, -indication.localEulerAngles.z);
                }
                else
                {
                    indication.gameObject.SetActive(false);
                }
            }
            else
            {
                indication.gameObject.SetActive(false);
            }
        }
    }
}
