/*
 * Drives the on-screen side of one Aircraft: a skin object taken from a pool, its Spine skeleton,
 * the experience, level, health and name widgets, a queued message label and up to two wing-plane
 * followers. Init subscribes handlers to the character's named events and OnDestroy removes the
 * same set, so every later update arrives as an event callback. InitCompleted must run after Init
 * because it reads character and calls UpdateLevel, which is what first fetches the skin and
 * assigns skeleton; every handler that touches skeleton depends on that. Turning is a small state
 * machine: UpdateEulerAngles starts Turn_L, Spine events advance animationState, and the TurnBack
 * coroutine plays Turn_B once waitTime has run out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GameFramework;
using UnityEngine.UI;
using Spine;
using Spine.Unity;

namespace LANVAZA
{
    public class AircraftModel : MonoBehaviour
    {
        [SerializeField]
        private Transform model;
        [SerializeField]
        private Transform wingPlaneModel;
        [SerializeField]
        private Image expBar;
        [SerializeField]
        private Text levelText;
        [SerializeField]
        private Image bloodBar;
        [SerializeField]
        private Text nameText;
        [SerializeField]
        private Text messageText;

        public Transform Model
        {
            get { return model; }
        }

        public SkeletonGraphic Skeleton
        {
            get { return skeleton; }
        }

        private GameObject skin;
        private string skinName;

        private Queue<string> messageQueue;
        private float messageShowTime;
        private bool messageIsShow;

        private Aircraft character;
        private SkeletonGraphic skeleton;
        /// <summary>
        /// Turn direction of the current Turn_L: 1 when the target angle is larger, -1 when it is
        /// smaller, 0 after ResetAnimation.
        /// </summary>
        private int turnState;
        private int animationState;//0 Turn_L开始 1 Turn_L动作 2 Turn_L结束 3 Turn_B动作
        /// <summary>
        /// Set to 0.1 by every rotation update that still differs by more than 3 degrees; TurnBack
        /// counts it down before playing Turn_B.
        /// </summary>
        private float waitTime;
        private List<WingPlaneFollowController> controllers;

        /// <summary>
        /// Fills each serialized reference left empty by looking up a fixed child path. If a child
        /// is missing, Find returns null and the GetComponent call on it throws.
        /// </summary>
        private void Awake()
        {
            if (!model)
            {
                model = transform.Find("Model");
            }

            if (!wingPlaneModel)
            {
                wingPlaneModel = transform.Find("Model/WingPlane");
            }

            if (!expBar)
            {
                expBar = transform.Find("Exp/Image").GetComponent<Image>();
            }
            if (!levelText)
            {
                levelText = transform.Find("Exp/Level").GetComponent<Text>();
            }

            if (!bloodBar)
            {
                bloodBar = transform.Find("Blood/Image").GetComponent<Image>();
            }

            if (!nameText)
            {
                nameText = transform.Find("Name").GetComponent<Text>();
            }

            if (!messageText)
            {
                messageText = transform.Find("Message").GetComponent<Text>();
            }
            messageQueue = new Queue<string>();
            controllers = new List<WingPlaneFollowController>();
        }

        /// <summary>
        /// Keeps the character and binds handlers by event name; the matching RemoveEvent calls in
        /// OnDestroy must use the same names and methods.
        /// </summary>
        public void Init(Aircraft character)
        {
            this.character = character;
            character.RegisterEvent("CHARACTER_LIVE", OpenModel);
            character.RegisterEvent("CHARACTER_DIE", CloseModel);
            character.RegisterEvent("CHARACTER_SHOW_MODEL", ShowModel);
            character.RegisterEvent("CHARACTER_HIDE_MODEL", HideModel);
            character.RegisterEvent("CHARACTER_UPDATE_EXP", UpdateEXP);
            character.RegisterEvent("CHARACTER_UPDATE_HP", UpdateBloodBar);
            character.RegisterEvent("CHARACTER_UPDATE_EULERANGLES", UpdateEulerAngles);
            character.RegisterEvent("CHARACTER_LEVEL_CHANGE", UpdateLevel);
            character.RegisterEvent("CHARACTER_ATTRIBUTE_CHANGE", ShowMessage);
        }

        /// <summary>
        /// Passing false to UpdateLevel loads the skin without pushing the level-up buff. Self gets
        /// a green bar and green name, an ally of the same faction gets a blue bar and blue name,
        /// and anyone else keeps the default bar sprite with a red name.
        /// </summary>
        public void InitCompleted()
        {
            UpdateLevel(false);

            SetWingPlaneModel();

            nameText.text = character.CharacterData.PlayerName;

            if (character == Singleton<CharacterManager>.Instance.SelfCharacter)
            {
                Sprite bloodSprite = Singleton<LoadAssetManager>.Instance.LoadAsset<UGUIAtlas>("Sprites/Battle")["fight_HP_green"];
                SetBloodBarSprite(bloodSprite);
                nameText.color = new Color32(42, 251, 48, 255);
            }
            else if (character.CharacterData.faction == Singleton<CharacterManager>.Instance.SelfCharacter.CharacterData.faction)
            {
                Sprite bloodSprite = Singleton<LoadAssetManager>.Instance.LoadAsset<UGUIAtlas>("Sprites/Battle")["fight_HP_blue"];
                SetBloodBarSprite(bloodSprite);
                nameText.color = new Color32(30, 177, 247, 255);
            }
            else
            {
                nameText.color = new Color32(250, 15, 27, 255);
            }
        }

        private void OnDestroy()
        {
            character.RemoveEvent("CHARACTER_LIVE", OpenModel);
            character.RemoveEvent("CHARACTER_DIE", CloseModel);
            character.RemoveEvent("CHARACTER_SHOW_MODEL", ShowModel);
            character.RemoveEvent("CHARACTER_HIDE_MODEL", HideModel);
            character.RemoveEvent("CHARACTER_UPDATE_EXP", UpdateEXP);
            character.RemoveEvent("CHARACTER_UPDATE_HP", UpdateBloodBar);
            character.RemoveEvent("CHARACTER_UPDATE_EULERANGLES", UpdateEulerAngles);
            character.RemoveEvent("CHARACTER_LEVEL_CHANGE", UpdateLevel);
            character.RemoveEvent("CHARACTER_ATTRIBUTE_CHANGE", ShowMessage);
        }

        /// <summary>
        /// Alpha is forced back to 1 because HideModel may have dimmed an allied skeleton to 0.4.
        /// The animation and the followers are reset so a revived aircraft starts from Stay.
        /// </summary>
        private void OpenModel(object arg)
        {
            model.gameObject.SetActive(true);
            expBar.transform.parent.gameObject.SetActive(true);
            bloodBar.transform.parent.gameObject.SetActive(true);
            nameText.gameObject.SetActive(true);

            skeleton.color = new Color(skeleton.color.r, skeleton.color.g, skeleton.color.b, 1.0f);

            ResetAnimation();

            for (int i = 0; i < controllers.Count; ++i)
            {
                controllers[i].Reset();
            }
        }

        private void CloseModel(object arg)
        {
            model.gameObject.SetActive(false);
            expBar.transform.parent.gameObject.SetActive(false);
            bloodBar.transform.parent.gameObject.SetActive(false);
            nameText.gameObject.SetActive(false);

            for (int i = 0; i < controllers.Count; ++i)
            {
                controllers[i].Close();
            }
        }

        /// <summary>
        /// An enemy that is alive is fully reopened; an ally, or an enemy that is dead, only gets
        /// its alpha restored, so a dead enemy stays closed.
        /// </summary>
        private void ShowModel(object arg)
        {
            if (character.CharacterData.faction != Singleton<CharacterManager>.Instance.SelfCharacter.CharacterData.faction && character.IsAlive)
            {
                OpenModel(arg);
                return;
            }
            skeleton.color = new Color(skeleton.color.r, skeleton.color.g, skeleton.color.b, 1.0f);
        }

        /// <summary>
        /// Enemies disappear completely, while self and allies stay visible at 0.4 alpha.
        /// </summary>
        private void HideModel(object arg)
        {
            if (character.CharacterData.faction != Singleton<CharacterManager>.Instance.SelfCharacter.CharacterData.faction)
            {
                CloseModel(arg);
                return;
            }
            skeleton.color = new Color(skeleton.color.r, skeleton.color.g, skeleton.color.b, 0.4f);
        }

        /// <summary>
        /// arg is a boxed bool: true adds the level-up buff, false (as sent from the death state)
        /// only refreshes the display. Unboxing any other value throws. The pool key is
        /// "POOL_BATTLE_SKIN" followed by the skin level's battle_asset, and the skin is swapped
        /// only when that key changes.
        /// </summary>
        private void UpdateLevel(object arg)
        {
            levelText.text = character.CharacterData.levelExperiences[character.CharacterData.levelIndex].battle_level.ToString();

            string skin_pool_name = "POOL_BATTLE_SKIN" + character.CharacterData.currentSkinLevel.battle_asset;
            if (!skin || skinName != skin_pool_name)
            {
                if (skin)
                {
                    // The handler is detached before the skin goes back to the pool, so a reused
                    // skin does not report events to this model.
                    skeleton.AnimationState.Event -= OnAnimationEvent;
                    // Local scale and position are read before the push and written back after it,
                    // so the pooled object keeps the values it had here.
                    var localScale = skin.transform.localScale;
                    var localPos = skin.transform.localPosition;
                    Singleton<PoolManager>.Instance.PushGameObjectElement(skinName, skin);
                    skin.transform.localScale = localScale;
                    skin.transform.localPosition = localPos;
                }
                skinName = skin_pool_name;
                skin = Singleton<PoolManager>.Instance.GetGameObjectElement(skinName);
                // On a missing pool entry only an error is logged; skin stays null, so the next
                // call looks the pool up again.
                if (skin == null)
                {
                    Debug.LogError("can not get pool " + skinName);
                }
                else
                {
                    skin.transform.SetParent(model, false);
                    // Rotation is cleared because the parent model carries the aircraft's heading.
                    skin.transform.localEulerAngles = Vector3.zero;

                    skeleton = skin.GetComponentInChildren<SkeletonGraphic>();
                    skeleton.AnimationState.Event += OnAnimationEvent;
                }
            }

            if ((bool)arg)
            {
                character.CharacterBuff.PushBuff(character.CharacterData.levelUpBuff);
            }
        }

        /// <summary>
        /// Fills the bar with progress between the current and next level thresholds. Example:
        /// thresholds 100 and 250 with experience 160 give 60 / 150 = 0.4. At the last level the
        /// bar is simply full.
        /// </summary>
        private void UpdateEXP(object arg)
        {
            if (character.CharacterData.levelIndex >= character.CharacterData.levelExperiences.Length - 1)
            {
                expBar.fillAmount = 1;
                return;
            }
            int levelIndex = character.CharacterData.levelIndex;
            var levelExperiences = character.CharacterData.levelExperiences;
            int exp = character.CharacterData.experience - levelExperiences[levelIndex].need_experience;
            int diff = levelExperiences[levelIndex + 1].need_experience - levelExperiences[levelIndex].need_experience;
            expBar.fillAmount = (float)exp / diff;
        }

        private void UpdateBloodBar(object arg)
        {
            // Example: currHp 30 of Hp 120 gives a fill of 0.25.
            bloodBar.fillAmount = (float)character.CharacterData.attribute.currHp / (float)character.CharacterData.attribute.Hp;
        }

        /// <summary>
        /// A gap of 270 degrees or more is taken as a wrap-around: current 350 and target 10 differ
        /// by 340, so the target becomes 370 and the turn is read as +20. Within ±3 degrees no
        /// animation changes and waitTime is not refreshed, letting TurnBack finish.
        /// </summary>
        private void UpdateEulerAngles(object arg)
        {
            float currentAngle = model.localEulerAngles.z;
            float targetAngle = character.CharacterData.eulerAngles.z;

            if (currentAngle - targetAngle >= 270.0f)
            {
                targetAngle = targetAngle + 360.0f;
            }
            if (targetAngle - currentAngle >= 270.0f)
            {
                targetAngle = targetAngle - 360.0f;
            }

            if (currentAngle + 3.0f < targetAngle)
            {
                waitTime = 0.1f;
                // A new Turn_L starts on a change of direction or when idle, and on this side only
                // for a gap over 5 degrees. If Turn_B is already playing in the same direction,
                // Turn_L is restarted and advanced by its mix duration.
                if (turnState != 1 || animationState == 0)
                {
                    if (currentAngle + 5.0f < targetAngle)
                    {
                        turnState = 1;
                        animationState = 0;
                        skeleton.transform.localEulerAngles = Vector3.zero;
                        skeleton.AnimationState.ClearTracks();
                        skeleton.AnimationState.SetAnimation(0, "Turn_L", false);
                    }
                }
                else if (animationState == 3)
                {
                    TrackEntry currentTrack = skeleton.AnimationState.SetAnimation(0, "Turn_L", false);
                    skeleton.AnimationState.Update(currentTrack.MixDuration);
                }
            }
            else if (currentAngle - 3.0f > targetAngle)
            {
                waitTime = 0.1f;
                // The decreasing side restarts at a gap over 3 degrees and mirrors the skeleton
                // 180 degrees about Y, so the same Turn_L clip plays the other way.
                if (turnState != -1 || animationState == 0)
                {
                    turnState = -1;
                    animationState = 0;
                    skeleton.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
                    skeleton.AnimationState.ClearTracks();
                    skeleton.AnimationState.SetAnimation(0, "Turn_L", false);
                }
                else if (animationState == 3)
                {
                    skeleton.AnimationState.ClearTracks();
                    TrackEntry currentTrack = skeleton.AnimationState.SetAnimation(0, "Turn_L", false);
                    skeleton.AnimationState.Update(currentTrack.MixDuration);
                }
            }

            // The model always snaps to the exact target heading; the animation only decorates the
            // turn.
            model.localEulerAngles = character.CharacterData.eulerAngles;
        }

        /// <summary>
        /// Advances animationState from the Start and End events of Turn_L and Turn_B, and sets the
        /// followers' isTurn while a turn is in progress. Only the current skin's skeleton is
        /// subscribed.
        /// </summary>
        void OnAnimationEvent(TrackEntry trackEntry, Spine.Event e)
        {
            if (trackEntry.animation.name == "Turn_L" && e.Data.Name == "Start")
            {
                animationState = 1;
                for (int i = 0; i < controllers.Count; ++i)
                {
                    controllers[i].isTurn = true;
                }
            }
            else if (trackEntry.animation.name == "Turn_L" && e.Data.Name == "End")
            {
                animationState = 2;
                StartCoroutine(TurnBack());
            }
            else if (trackEntry.animation.name == "Turn_B" && e.Data.Name == "Start")
            {
                animationState = 3;
            }
            else if (trackEntry.animation.name == "Turn_B" && e.Data.Name == "End")
            {
                animationState = 0;
                for (int i = 0; i < controllers.Count; ++i)
                {
                    controllers[i].isTurn = false;
                }
            }
        }

        /// <summary>
        /// Turn_B waits until rotation updates have stopped exceeding the 3 degree band for 0.1 s;
        /// if waitTime is already at or below zero it plays in the same frame.
        /// </summary>
        IEnumerator TurnBack()
        {
            while (waitTime > 0)
            {
                yield return null;
                waitTime -= Time.deltaTime;
            }

            skeleton.AnimationState.ClearTracks();
            skeleton.AnimationState.SetAnimation(0, "Turn_B", false);
        }

        /// <summary>
        /// Returns to the Stay animation with both turn fields at 0, matching the states that
        /// UpdateEulerAngles treats as idle.
        /// </summary>
        private void ResetAnimation()
        {
            skeleton.AnimationState.ClearTracks();
            skeleton.AnimationState.SetAnimation(0, "Stay", false);
            turnState = 0;
            animationState = 0;
            for (int i = 0; i < controllers.Count; ++i)
            {
                controllers[i].isTurn = false;
            }
        }

        /// <summary>
        /// A non-string arg is enqueued as null. StartCoroutine runs the coroutine up to its first
        /// yield at once, so messageIsShow is already true before a second call in the same frame,
        /// and only one display loop runs.
        /// </summary>
        private void ShowMessage(object arg)
        {
            messageQueue.Enqueue(arg as string);
            if (!messageIsShow)
            {
                StartCoroutine(ShowMessage());
            }
        }

        IEnumerator ShowMessage()
        {
            messageIsShow = true;
            while (messageQueue.Count > 0)
            {
                messageText.text = messageQueue.Dequeue();
                messageShowTime = 0f;
                // A message stays 1 s when nothing is waiting, but only 0.5 s once another is
                // queued: one queued at 0.3 s is shown at 0.5 s, one queued at 0.7 s on the next
                // frame.
                while (messageShowTime < 1f || messageQueue.Count > 0 && messageShowTime < 0.5f)
                {
                    yield return null;
                    messageShowTime += Time.deltaTime;
                }
            }
            messageText.text = string.Empty;
            messageIsShow = false;
        }

        public void SetBloodBarSprite(Sprite sprite)
        {
            bloodBar.sprite = sprite;
        }

        /// <summary>
        /// Only the first two wing planes are used, each following child "0" or "1" of
        /// wingPlaneModel and parented beside the character. Each starts closed and is reset by
        /// OpenModel.
        /// </summary>
        private void SetWingPlaneModel()
        {
            if (character.CharacterData.battleWingPlanes != null && character.CharacterData.battleWingPlanes.Length > 0)
            {
                var model = character.CharacterData.battleWingPlanes[0].Model;
                model.transform.SetParent(character.transform.parent);
                model.transform.localScale = new Vector3(1, 1, 1);
                model.transform.localPosition = character.CharacterData.position.ToVector3();
                var controller = model.AddComponent<WingPlaneFollowController>();
                var targetPoint = wingPlaneModel.Find("0");
                controller.Init(targetPoint, character.CharacterData.battleWingPlanes[0], character);
                controller.Close();
                controllers.Add(controller);

                if (character.CharacterData.battleWingPlanes.Length > 1)
                {
                    model = character.CharacterData.battleWingPlanes[1].Model;
                    model.transform.SetParent(character.transform.parent);
                    model.transform.localScale = new Vector3(1, 1, 1);
                    controller = model.AddComponent<WingPlaneFollowController>();
                    targetPoint = wingPlaneModel.Find("1");
                    controller.Init(targetPoint, character.CharacterData.battleWingPlanes[1], character);
                    controller.Close();
                    controllers.Add(controller);
                }
            }
        }
    }
}
