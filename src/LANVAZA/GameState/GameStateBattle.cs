/*
 * Builds the battle scene when the battle state is entered. Enter opens the loading UI, seeds the
 * shared random generator, gathers config-driven asset paths into one ordered list, and starts
 * several asynchronous loads whose progress sources are stored with a weight in asyncRequests. The
 * Create*Data methods run first and fill the fields that the load callbacks later index into, so
 * the order of those calls fixes where each asset sits in the loaded array. When the main load
 * finishes, its callback instantiates the battle root, medicines, monsters, aircraft and explosion
 * pools, then queues the weather load, which spawns weather once its assets are cached.
 * LoadingRoutine polls the weighted requests every frame, reports progress for the battle mode,
 * and signals the end of loading.
 */
using GameFramework;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LANVAZA.GameState
{
    /// <summary>
    /// Enter is the only entry point; the fields below are filled by the data-building methods
    /// during Enter and read later by the asynchronous load callbacks, so they must be set before
    /// those callbacks run.
    /// </summary>
    public class GameStateBattle
    {
        /// <summary>
        /// Instance of the BattleRoot prefab, also published through
        /// GameData.BattleStateData.BattleRoot.
        /// </summary>
        private GameObject battleRoot;
        /// <summary>
        /// The "BattleCanvas" child of battleRoot; every layer lookup for medicines, monsters,
        /// aircraft, weather and the background goes through it, so it must be set by
        /// CreateBattleRoot before any of those Create methods run.
        /// </summary>
        private Transform battleCanvas;

        /// <summary>
        /// Monster config rows with unique ids, in the order their ids first appear in the born
        /// areas; its indices match monsterAssets and the first entries of the main load result.
        /// </summary>
        private List<lanvaza_monster> monsterDatas;
        /// <summary>
        /// Loaded monster prefabs, one slot per monsterDatas entry at the same index, filled in the
        /// main load callback.
        /// </summary>
        private GameObject[] monsterAssets;

        /// <summary>
        /// Seat list taken from GameData.BattleStateData.BattleSeats; its length drives aircraft
        /// creation and the aircraft explosion pool size.
        /// </summary>
        private PlayerFightInfo[] battleSeats;
        /// <summary>
        /// Skin and wing plane model paths with duplicates removed across all seats; each loaded
        /// entry becomes a pool keyed "POOL_BATTLE_SKIN" plus the path.
        /// </summary>
        private List<string> skinAssetPaths;

        /// <summary>
        /// Drop groups in build order: the medicine born area's group always comes first, followed
        /// by each distinct monster drop group that has items and a nonzero count.
        /// </summary>
        private List<DropOutInfo> dropOutInfos;

        /// <summary>
        /// Maps each asynchronous request's progress source to its weight in the loading bar;
        /// LoadingRoutine divides the weighted sum by the total weight, and the field is set to
        /// null once loading finishes.
        /// </summary>
        private Dictionary<IProgress, float> asyncRequests;

        public void Enter()
        {
            // Chaos mode opens one loading screen, other modes open a background plus the team
            // matching loading view; LoadingRoutine closes the same prefabs on the reconnect path,
            // so these paths must stay in step with it.
            if (GameData.BattleStateData.BattleMode == BattleMode.Chaos)
            {
                UIManager.Instance.OpenUI("Assets/LANVAZA/UI/Loading/Resources/Loading/UI_Loading.prefab");
            }
            else
            {
                UIManager.Instance.OpenUI("Assets/LANVAZA/UI/Loading/Resources/Loading/UI_Loading_Background.prefab");
                UIManager.Instance.OpenUI("Assets/LANVAZA/UI/TeamMatching/Resources/TeamMatching/UI_TeamMatching_Loading.prefab", false);
            }
            // Created before any Create method runs, because CreateBattleUI and the later loads
            // add their requests to it.
            asyncRequests = new Dictionary<IProgress, float>();
            // The routine yields before its first read of asyncRequests, so the requests
            // registered later in this method are already present when progress is first summed.
            Facade.Instance.SendMessageCommand("StartLoading", LoadingRoutine());
            //播放战斗背景音乐
            Singleton<MusicManager>.Instance.PlayBackgroundMusic("Assets/Resources/Audios/Battle/audio_bgm_battle.mp3");
            //设置物理碰撞关系
            Singleton<ColliderManager>.Instance.SetCollisionLayer("Bullet", new string[] { "Aircraft", "Monster" });
            Singleton<ColliderManager>.Instance.SetCollisionLayer("Aircraft", new string[] { "Medicine" });
            Singleton<ColliderManager>.Instance.SetCollisionLayer("Weather", new string[] { "Aircraft" });
            //初始化随机种子
            Singleton<CharacterManager>.Instance.InitRandom(GameData.BattleStateData.BattleSeed);
            //初始化UI
            CreateBattleUI();
            //创建数据
            List<string> assetPaths = new List<string>();
            // These calls append to assetPaths in a fixed order (unique monster models, then skin
            // and wing plane models, then one medicine atlas per medicine drop item), and the main
            // load callback relies on exactly that order to locate each result. CreateBulletPool
            // and CreateDropOutInfos also read monsterDatas and battleSeats, so they must follow
            // the first two calls.
            CreateMonsterData(assetPaths);
            CreateAircraftData(assetPaths);
            CreateDropOutInfos(assetPaths);
            CreateBulletPool();
            //资源加载
            string[] loadAssetPaths = new string[]
            {
                "Assets/LANVAZA/Battle/Resources/Battle/BattleRoot.prefab",
                "Assets/LANVAZA/Battle/Resources/Battle/CharacterModle/Medicine.prefab",
                "Assets/LANVAZA/Battle/Resources/Battle/CharacterModle/Monster.prefab",
                "Assets/LANVAZA/Battle/Resources/Battle/CharacterModle/Aircraft.prefab",
                "Assets/FX/Resources/FX_Prefabs/FX_FJ01_Baozha.prefab",
            };
            // The five fixed prefabs go last, so in the result array they sit right after the
            // medicine atlases, in the order BattleRoot, Medicine, Monster, Aircraft, explosion
            // FX.
            assetPaths.AddRange(loadAssetPaths);
            // The main load carries weight 0.5. Worked layout: with 2 unique monsters, 3 skin
            // paths and 2 medicine items, indices 0-1 are monsters, 2-4 skins, 5-6 atlases, 7
            // BattleRoot, 8 Medicine, 9 Monster, 10 Aircraft and 11 the explosion FX.
            asyncRequests.Add(Singleton<LoadAssetManager>.Instance.LoadAssetsAsync(assetPaths.ToArray(), (loadAssetInfos) =>
            {
                //怪物与机体模型加载完成
                for (int i = 0; i < monsterAssets.Length; i++)
                {
                    // Monster paths were added first, so result i is the model for
                    // monsterDatas[i].
                    monsterAssets[i] = loadAssetInfos[i].assetObject as GameObject;
                }
                int assetOffsetIndex = monsterAssets.Length;
                for (int i = 0; i < skinAssetPaths.Count; i++)
                {
                    LoadAssetInfo loadAssetInfo = loadAssetInfos[assetOffsetIndex + i];
                    // A failed skin load is logged and skipped without creating a pool; the
                    // offsets that follow stay fixed because every path still occupies its slot in
                    // the result array.
                    if (loadAssetInfo == null || loadAssetInfo.assetObject == null)
                    {
                        Debug.LogError("can not load Asset " + skinAssetPaths[i]);
                        continue;
                    }
                    string key = "POOL_BATTLE_SKIN" + skinAssetPaths[i];
                    Singleton<PoolManager>.Instance.CreateGameObjectPool(key, loadAssetInfo.assetObject as GameObject);
                }
                // Moves the offset past the monster and skin entries to the first medicine atlas.
                assetOffsetIndex = monsterAssets.Length + skinAssetPaths.Count;
                //药品资源加载完成
                for (int i = 0; i < dropOutInfos.Count; i++)
                {
                    DropOutItem[] dropOutItems = dropOutInfos[i].dropOutItems;
                    for (int j = 0; j < dropOutItems.Length; j++)
                    {
                        DropOutItem dropoutItem = dropOutItems[j];
                        // Only items given a uObjs array in CreateDropOutInfos had an atlas path
                        // added, so only they consume a result slot; walking dropOutInfos and
                        // their items in build order keeps assetOffsetIndex aligned with those
                        // paths.
                        if (dropoutItem.uObjs != null)
                        {
                            lanvaza_medicine medicineData = dropoutItem.itemData as lanvaza_medicine;
                            // The atlas is indexed by the medicine's sprite name, and the
                            // resulting sprite goes into slot 1 of uObjs; slot 0 receives the
                            // medicine prefab later in CreateMedicine and CreateMonsters.
                            dropoutItem.uObjs[1] = (loadAssetInfos[assetOffsetIndex].assetObject as UGUIAtlas)[medicineData.asset.sprite];
                            assetOffsetIndex++;
                        }
                    }
                }
                //初始化对象
                CreateBattleRoot(loadAssetInfos[assetOffsetIndex].assetObject as GameObject);
                // After the atlas loop the offset points at BattleRoot, and CreateBattleRoot has
                // already run by this point, so battleCanvas is available to the Create calls
                // below. The medicine prefab is passed to CreateMonsters as well so it can fill
                // slot 0 of the monster drop items.
                GameObject medicinePrefab = loadAssetInfos[assetOffsetIndex + 1].assetObject as GameObject;
                CreateMedicine(medicinePrefab);
                CreateMonsters(loadAssetInfos[assetOffsetIndex + 2].assetObject as GameObject, medicinePrefab);
                CreateAircrafts(loadAssetInfos[assetOffsetIndex + 3].assetObject as GameObject);
                // Monster and aircraft explosion pools are both built from the same explosion FX
                // prefab, the last fixed path.
                CreateMonsterBoomPool(loadAssetInfos[assetOffsetIndex + 4].assetObject as GameObject);
                CreateAircraftBoomPool(loadAssetInfos[assetOffsetIndex + 4].assetObject as GameObject);
                // The weather load is queued only here, after battleCanvas exists, because its
                // callback spawns weather under the canvas; its request joins asyncRequests while
                // LoadingRoutine is already polling, and the routine re-sums every frame so it is
                // counted from then on.
                CreateWeatherPool();
            }), 0.5f);
        }
        public void Exit()
        {

        }
        //创建战斗UI
        private void CreateBattleUI()
        {
            // Index 1 is the mode-specific panel (chaos or team), which the completion callback
            // opens by reading loadAssetPaths[1]; the tip prefabs are only cached here, not
            // opened.
            string[] loadAssetPaths = new string[]
            {
                "Assets/LANVAZA/UI/Battle/Resources/Battle/UI_Battle.prefab",
                GameData.BattleStateData.BattleMode == BattleMode.Chaos? "Assets/LANVAZA/UI/Battle/Resources/Battle/UI_Battle_Chaos.prefab" : "Assets/LANVAZA/UI/Battle/Resources/Battle/UI_Battle_Team.prefab",
                "Assets/LANVAZA/UI/Battle/Resources/Battle/Tips/UI_Battle_BeHurtTip.prefab",
                "Assets/LANVAZA/UI/Battle/Resources/Battle/Tips/UI_Battle_CloseToWallTip.prefab",
                "Assets/LANVAZA/UI/Battle/Resources/Battle/Tips/UI_Battle_KillTip.prefab",
                "Assets/LANVAZA/UI/Battle/Resources/Battle/Tips/UI_Battle_LowHpTip.prefab",
                "Assets/LANVAZA/UI/Battle/Resources/Battle/Tips/UI_Battle_MultiKillTip.prefab",
                "Assets/LANVAZA/UI/Battle/Resources/Battle/Tips/UI_Battle_MonsterBornTip.prefab",
                "Assets/LANVAZA/UI/Battle/Resources/Battle/Tips/UI_Battle_GameStartTip.prefab",
            };
            // Caches all listed UI prefabs asynchronously with weight 0.3, then opens the main
            // battle UI and the mode panel once the cache is ready.
            asyncRequests.Add(UIManager.Instance.PushUIInfoCacheAsync(loadAssetPaths, (uiInfos) =>
            {
                UIManager.Instance.OpenUI("Assets/LANVAZA/UI/Battle/Resources/Battle/UI_Battle.prefab", false);
                UIManager.Instance.OpenUI(loadAssetPaths[1], false);
            }), 0.3f);
            // With Unity's Depth clear flag the UI camera clears only the depth buffer, so
            // whatever was drawn before it stays visible behind the UI.
            UIManager.Instance.UICamera.clearFlags = CameraClearFlags.Depth;
        }
        //创建子弹对象池
        private void CreateBulletPool()
        {
            // Maps an asset path to its pool key; keying by path means each asset is loaded and
            // pooled once even when several seats, wing planes or monsters use it, and the first
            // prefix recorded for a path is the one kept.
            Dictionary<string, string> poolKeyByAsset = new Dictionary<string, string>();
            #region 玩家子弹
            for (int i = 0; i < battleSeats.Length; i++)
            {
                //特殊的技能子弹
                lanvaza_aircraft_bullet bulletData = battleSeats[i].AircraftBulletConfig;
                // A seat without a bullet config skips its level bullets and its bullet explosion,
                // but its skill and wing planes are still scanned.
                if (bulletData != null)
                {
                    //具体等级子弹
                    lanvaza_bullet_level[] bulletLevelDatas = LANVAZAUtil.FindAll(ConfigData.Instance.lanvaza_bullet_levels, (c) => { return c.bullet_id == bulletData.id; });
                    // Every level of the seat's bullet is pooled, not only the starting level, so
                    // a level change during battle finds its pool already built.
                    for (int j = 0; j < bulletLevelDatas.Length; j++)
                    {
                        if (!poolKeyByAsset.ContainsKey(bulletLevelDatas[j].battle_asset))
                        {
                            poolKeyByAsset.Add(bulletLevelDatas[j].battle_asset, "POOL_BATTLE_BULLET" + bulletLevelDatas[j].battle_asset);
                        }
                    }
                    //技能爆炸
                    if (!poolKeyByAsset.ContainsKey(bulletData.boom_asset))
                    {
                        poolKeyByAsset.Add(bulletData.boom_asset, "POOL_BATTLE_BULLET_BOOM" + bulletData.boom_asset);
                    }
                }
                //技能子弹
                lanvaza_skill skillData = LANVAZAUtil.Find(ConfigData.Instance.lanvaza_skills, (c) => { return c.id == battleSeats[i].AircraftConfig.skill_id; });
                // Only a found skill with a positive skill_bullet_id is looked up further.
                if (skillData != null && skillData.skill_bullet_id > 0)
                {
                    //技能子弹及爆炸
                    lanvaza_skill_bullet skillBulletData = LANVAZAUtil.Find(ConfigData.Instance.lanvaza_skill_bullets, (c) => { return c.id == skillData.skill_bullet_id; });
                    if (skillBulletData != null)
                    {
                        if (!poolKeyByAsset.ContainsKey(skillBulletData.asset))
                        {
                            poolKeyByAsset.Add(skillBulletData.asset, "POOL_BATTLE_BULLET" + skillBulletData.asset);
                        }
                        // A skill bullet's explosion asset may be empty, in which case it gets no
                        // pool.
                        if (!string.IsNullOrEmpty(skillBulletData.boom_asset) && !poolKeyByAsset.ContainsKey(skillBulletData.boom_asset))
                        {
                            poolKeyByAsset.Add(skillBulletData.boom_asset, "POOL_BATTLE_BULLET_BOOM" + skillBulletData.boom_asset);
                        }
                    }
                }
                //僚机配置
                lanvaza_wingplane_level[] wingPlaneData = battleSeats[i].WingPlaneLevelConfig;
                // Each wing plane level adds its bullet and bullet explosion, then its own skill
                // bullet by the same rule used for the aircraft skill.
                if (wingPlaneData != null)
                {
                    for (int j = 0; j < wingPlaneData.Length; j++)
                    {
                        //子弹
                        if (!poolKeyByAsset.ContainsKey(wingPlaneData[j].bullet_asset))
                        {
                            poolKeyByAsset.Add(wingPlaneData[j].bullet_asset, "POOL_BATTLE_BULLET" + wingPlaneData[j].bullet_asset);
                        }
                        //爆炸
                        if (!poolKeyByAsset.ContainsKey(wingPlaneData[j].bullet_boom_asset))
                        {
                            poolKeyByAsset.Add(wingPlaneData[j].bullet_boom_asset, "POOL_BATTLE_BULLET_BOOM" + wingPlaneData[j].bullet_boom_asset);
                        }
                        //技能
                        lanvaza_skill wingPlaneSkillData = LANVAZAUtil.Find(ConfigData.Instance.lanvaza_skills, (c) => { return c.id == wingPlaneData[j].skill_id; });
                        if (wingPlaneSkillData != null && wingPlaneSkillData.skill_bullet_id > 0)
                        {
                            //技能子弹及爆炸
                            lanvaza_skill_bullet skillBulletData = LANVAZAUtil.Find(ConfigData.Instance.lanvaza_skill_bullets, (c) => { return c.id == wingPlaneSkillData.skill_bullet_id; });
                            if (skillBulletData != null)
                            {
                                if (!poolKeyByAsset.ContainsKey(skillBulletData.asset))
                                {
                                    poolKeyByAsset.Add(skillBulletData.asset, "POOL_BATTLE_BULLET" + skillBulletData.asset);
                                }
                                if (!string.IsNullOrEmpty(skillBulletData.boom_asset) && !poolKeyByAsset.ContainsKey(skillBulletData.boom_asset))
                                {
                                    poolKeyByAsset.Add(skillBulletData.boom_asset, "POOL_BATTLE_BULLET_BOOM" + skillBulletData.boom_asset);
                                }
                            }
                        }
                    }
                }
            }
            #endregion
            #region 怪物子弹
            // Monster skills are scanned the same way; a monster whose skill_ids is null is
            // skipped.
            for (int i = 0; i < monsterDatas.Count; i++)
            {
                if (monsterDatas[i].skill_ids == null || monsterDatas.Count == 0)
                {
                    continue;
                }
                for (int j = 0; j < monsterDatas[i].skill_ids.Length; j++)
                {
                    //技能子弹
                    lanvaza_skill skillData = LANVAZAUtil.Find(ConfigData.Instance.lanvaza_skills, (c) => { return c.id == monsterDatas[i].skill_ids[j]; });
                    if (skillData != null && skillData.skill_bullet_id > 0)
                    {
                        //技能子弹及爆炸
                        lanvaza_skill_bullet skillBulletData = LANVAZAUtil.Find(ConfigData.Instance.lanvaza_skill_bullets, (c) => { return c.id == skillData.skill_bullet_id; });
                        if (skillBulletData != null)
                        {
                            if (!poolKeyByAsset.ContainsKey(skillBulletData.asset))
                            {
                                poolKeyByAsset.Add(skillBulletData.asset, "POOL_BATTLE_BULLET" + skillBulletData.asset);
                            }
                            if (!string.IsNullOrEmpty(skillBulletData.boom_asset) && !poolKeyByAsset.ContainsKey(skillBulletData.boom_asset))
                            {
                                poolKeyByAsset.Add(skillBulletData.boom_asset, "POOL_BATTLE_BULLET_BOOM" + skillBulletData.boom_asset);
                            }
                        }
                    }
                }
            }
            #endregion
            // When nothing needs pooling, no load request is added.
            if (poolKeyByAsset.Count > 0)
            {
                string[] keys = new string[poolKeyByAsset.Count];
                // A Dictionary enumerates Keys and Values in matching order, so keys[i],
                // poolKeys[i] and loadAssetInfos[i] refer to the same asset.
                poolKeyByAsset.Keys.CopyTo(keys, 0);
                string[] poolKeys = new string[poolKeyByAsset.Count];
                poolKeyByAsset.Values.CopyTo(poolKeys, 0);
                // Runs as a separate load with weight 0.1, independent of the main load.
                asyncRequests.Add(Singleton<LoadAssetManager>.Instance.LoadAssetsAsync(keys, (loadAssetInfos) =>
                {
                    for (int i = 0; i < poolKeys.Length; i++)
                    {
                        // A failed load is logged under its pool key and no pool is created for
                        // it.
                        if (loadAssetInfos[i] == null || loadAssetInfos[i].assetObject == null)
                        {
                            Debug.LogError("can not load Asset " + poolKeys[i]);
                            continue;
                        }
                        Singleton<PoolManager>.Instance.CreateGameObjectPool(poolKeys[i], loadAssetInfos[i].assetObject as GameObject);
                    }
                }), 0.1f);
            }
        }
        //创建天气对象池
        private void CreateWeatherPool()
        {
            // Weather rows are deduplicated by asset path; when two rows share a path, the type of
            // the first one is recorded.
            Dictionary<string, WeatherType> assetMap = new Dictionary<string, WeatherType>();
            lanvaza_weather[] weatherDatas = ConfigData.Instance.lanvaza_weathers;
            for (int i = 0; i < weatherDatas.Length; i++)
            {
                if (!assetMap.ContainsKey(weatherDatas[i].asset))
                {
                    assetMap.Add(weatherDatas[i].asset, (WeatherType)weatherDatas[i].type);
                }
            }
            WeatherType[] weatherTypes = new WeatherType[assetMap.Count];
            string[] keys = new string[assetMap.Count];
            assetMap.Keys.CopyTo(keys, 0);
            assetMap.Values.CopyTo(weatherTypes, 0);
            // Without any weather rows nothing is loaded and CreateWeather is never called.
            if (assetMap.Count > 0)
            {
                asyncRequests.Add(Singleton<LoadAssetManager>.Instance.LoadAssetsAsync(keys, (loadAssetInfos) =>
                {
                    for (int i = 0; i < assetMap.Count; i++)
                    {
                        if (loadAssetInfos[i] == null || loadAssetInfos[i].assetObject == null)
                        {
                            Debug.LogError("can not load Asset " + keys[i]);
                            continue;
                        }
                        // The cache holds every successfully loaded weather prefab keyed by asset
                        // path; CreateWeather looks prefabs up here and skips any asset missing
                        // from it.
                        GameData.BattleStateData.WeatherCache = new Dictionary<string, GameObject>();
                        for (int j = 0; j < loadAssetInfos.Length; j++)
                        {
                            if (loadAssetInfos[j] == null || loadAssetInfos[j].assetObject == null)
                            {
                                continue;
                            }
                            GameData.BattleStateData.WeatherCache.Add(keys[j], loadAssetInfos[j].assetObject as GameObject);
                        }
                    }
                    // Weather is spawned only after the cache is filled, from inside the load
                    // callback.
                    CreateWeather();
                }), 0.1f);
            }
        }
        //创建战斗挂点
        private void CreateBattleRoot(GameObject prefab)
        {
            // The instance is published in GameData so other battle code can reach the root, and
            // it receives a BattleInfoController component.
            battleRoot = GameObject.Instantiate(prefab);
            GameData.BattleStateData.BattleRoot = battleRoot;
            battleRoot.AddComponent(typeof(LANVAZA.BattleInfoController));
            battleCanvas = battleRoot.transform.Find("BattleCanvas");
            // The background is sized from the activity area and decorated with random islands and
            // clouds while the root is being created.
            InitBackground(battleCanvas);
        }
        //创建怪物数据及其模型路径，确保怪物ID不重复并有对应的表结构
        private void CreateMonsterData(List<string> assetPaths)
        {
            // Rebuilt on every Enter, so data from a previous battle does not carry over.
            monsterDatas = new List<lanvaza_monster>();
            //根据出生点创建怪物数据
            for (int i = 0; i < ConfigData.Instance.lanvaza_global.battle_monster_born_areas.Length; i++)
            {
                // Several born areas may name the same monster; the Exists check keeps one entry
                // per id, so monsterAssets loads each model only once.
                int monsterId = ConfigData.Instance.lanvaza_global.battle_monster_born_areas[i].monster_id;
                if (!monsterDatas.Exists((c) => { return c.id == monsterId; }))
                {
                    // A born area whose monster id has no config row is left out here, and
                    // CreateMonsters later skips that area.
                    lanvaza_monster monsterData = LANVAZAUtil.Find(ConfigData.Instance.lanvaza_monsters, (c) => { return c.id == monsterId; });
                    //防止策划配置错误
                    if (monsterData != null)
                    {
                        monsterDatas.Add(monsterData);
                        assetPaths.Add(monsterData.asset);
                    }
                }
            }
            // Sized to the unique monster count so the main load callback can fill it by index.
            monsterAssets = new GameObject[monsterDatas.Count];
        }
        //创建机体数据及其模型路径
        private void CreateAircraftData(List<string> assetPaths)
        {
            // Held in a field because CreateBulletPool, CreateAircrafts and CreateAircraftBoomPool
            // all read it later.
            battleSeats = GameData.BattleStateData.BattleSeats;
            skinAssetPaths = new List<string>();
            for (int i = 0; i < battleSeats.Length; i++)
            {
                //机体皮肤模型路径
                lanvaza_aircraft_skin skinData = battleSeats[i].AircraftSkinConfig;
                if (skinData != null)
                {
                    lanvaza_skin_level[] skinLevelDatas = LANVAZAUtil.FindAll(ConfigData.Instance.lanvaza_skin_levels, (c) => { return c.skin_id == skinData.id; });
                    for (int j = 0; j < skinLevelDatas.Length; j++)
                    {
                        // Every level's battle model of the seat's skin is collected, with
                        // duplicates removed across all seats.
                        if (!skinAssetPaths.Contains(skinLevelDatas[j].battle_asset))
                        {
                            skinAssetPaths.Add(skinLevelDatas[j].battle_asset);
                        }
                    }
                }
                //僚机模型路径
                lanvaza_wingplane_level[] wingPlaneData = battleSeats[i].WingPlaneLevelConfig;
                if (wingPlaneData != null)
                {
                    for (int j = 0; j < wingPlaneData.Length; j++)
                    {
                        // Wing plane models share the same list and pool prefix as aircraft skins.
                        if (!skinAssetPaths.Contains(wingPlaneData[j].asset))
                        {
                            skinAssetPaths.Add(wingPlaneData[j].asset);
                        }
                    }
                }
            }
            // Appended after the monster paths, which is why the load callback starts skins at
            // monsterAssets.Length.
            assetPaths.AddRange(skinAssetPaths);
        }
        //创建怪物和药品掉落数据
        private void CreateDropOutInfos(List<string> assetPaths)
        {
            // uniqueDropOutDatas and uniqueDropOutItemsDatas are parallel lists: entry i of one
            // holds the header and entry i of the other its items.
            dropOutInfos = new List<DropOutInfo>();
            List<lanvaza_dropout> uniqueDropOutDatas = new List<lanvaza_dropout>();
            List<lanvaza_dropout_item[]> uniqueDropOutItemsDatas = new List<lanvaza_dropout_item[]>();
            //出生点的药掉落组创建
            int dropOutId = ConfigData.Instance.lanvaza_global.battle_medicine_born_area.medicine_id;
            lanvaza_dropout dropOutData = LANVAZAUtil.Find(ConfigData.Instance.lanvaza_dropouts, (c) => { return c.id == dropOutId; });
            lanvaza_dropout_item[] dropOutItemsData = LANVAZAUtil.FindAll(ConfigData.Instance.lanvaza_dropout_items, (c) => { return c.dropout_id == dropOutId; });
            // The medicine born area's group is added without filters, so it is always first in
            // dropOutInfos, and CreateMedicine finds it by medicine_id.
            uniqueDropOutDatas.Add(dropOutData);
            uniqueDropOutItemsDatas.Add(dropOutItemsData);
            //怪物的掉落组创建
            for (int i = 0; i < monsterDatas.Count; i++)
            {
                dropOutId = monsterDatas[i].dropout_id;
                dropOutData = LANVAZAUtil.Find(ConfigData.Instance.lanvaza_dropouts, (c) => { return c.id == dropOutId; });
                dropOutItemsData = LANVAZAUtil.FindAll(ConfigData.Instance.lanvaza_dropout_items, (c) => { return c.dropout_id == dropOutId; });
                //如果为空则直接跳过
                if (uniqueDropOutDatas.Contains(dropOutData) || dropOutItemsData == null || dropOutItemsData.Length == 0 || dropOutData.count == 0)
                {
                    continue;
                }
                uniqueDropOutDatas.Add(dropOutData);
                uniqueDropOutItemsDatas.Add(dropOutItemsData);
            }
            for (int i = 0; i < uniqueDropOutItemsDatas.Count; i++)
            {
                dropOutItemsData = uniqueDropOutItemsDatas[i];
                DropOutItem[] dropOutItems = new DropOutItem[dropOutItemsData.Length];
                for (int j = 0; j < dropOutItems.Length; j++)
                {
                    dropOutItems[j] = new DropOutItem();
                    dropOutItems[j].weight = dropOutItemsData[j].weight;
                    dropOutItems[j].itemCount = dropOutItemsData[j].count;
                    //这边根据策划需求，掉落物为药
                    lanvaza_medicine medicineData = LANVAZAUtil.Find(ConfigData.Instance.lanvaza_medicines, (c) => { return c.id == dropOutItemsData[j].item_id; });
                    if (medicineData != null)
                    {
                        dropOutItems[j].itemData = medicineData;
                        dropOutItems[j].uObjs = new Object[2];
                        // One atlas path per medicine item, even when two items use the same
                        // atlas; the main load callback consumes exactly one result per item with
                        // uObjs, in this same order.
                        assetPaths.Add(medicineData.asset.atlas);
                    }
                }
                // The DropOutInfo takes the group's count and id from the parallel header list at
                // the same index.
                dropOutInfos.Add(new DropOutInfo(dropOutItems, uniqueDropOutDatas[i].count, uniqueDropOutDatas[i].id));
            }
        }
        //创建药对象
        private void CreateMedicine(GameObject medicinePrefab)
        {
            Transform medicineLayer = battleCanvas.Find("MedicineLayer");
            // The medicine born area defines a grid between left/right and bottom/top with a fixed
            // spacing; spacing must be positive for these loops to end.
            battle_medicine_respawn_area medicineData = ConfigData.Instance.lanvaza_global.battle_medicine_born_area;
            DropOutInfo dropOutInfo = dropOutInfos.Find((c) => { return c.dropOutId == medicineData.medicine_id; });
            // Worked example: left -100, right 100, spacing 100 gives x = 0, 100, 200 and world x
            // = -100, 0, 100, so three columns; a span that is not a multiple of spacing leaves a
            // gap at the right edge.
            for (int x = 0; x + medicineData.left <= medicineData.right; x += medicineData.spacing)
            {
                for (int y = 0; y + medicineData.bottom <= medicineData.top; y += medicineData.spacing)
                {
                    GameObject medicine = GameObject.Instantiate(medicinePrefab);

                    medicine.transform.SetParent(medicineLayer);
                    medicine.transform.localScale = Vector3.one;

                    Medicine medicineCS = Singleton<CharacterManager>.Instance.CreateCharacter<Medicine>(medicine);

                    // Every medicine gets the same identity, FACTION_MEDICINE used as both id and
                    // type, unlike monsters, which add their born-area index.
                    int gameActorType = LANVAZAConst.FACTION_MEDICINE;
                    int gameActorId = gameActorType;
                    // Slot 0 of each medicine drop item is set to the medicine prefab; repeating
                    // this for every grid cell writes the same value each time.
                    if (dropOutInfo != null)
                    {
                        foreach (DropOutItem dropoutItem in dropOutInfo.dropOutItems)
                        {
                            if (dropoutItem.uObjs != null)
                            {
                                dropoutItem.uObjs[0] = medicinePrefab;
                            }
                        }
                    }
                    medicineCS.CharacterData.InitIdentity(gameActorId, gameActorType, medicineCS.GetType().Name);
                    // Each medicine shares the single medicine DropOutInfo and the configured
                    // respawn time.
                    medicineCS.CharacterData.InitConfigData(dropOutInfo, medicineData.respawn_time);
                    // Positions are integer world coordinates offset from the area's bottom-left
                    // corner.
                    medicineCS.CharacterData.position = new IntVector2(x + medicineData.left, y + medicineData.bottom);
                    medicineCS.InitCompleted();
                }
            }
        }
        //创建怪物对象
        private void CreateMonsters(GameObject prefab, GameObject medicinePrefab)
        {
            battle_monster_respawn_area[] monsterBornAreas = ConfigData.Instance.lanvaza_global.battle_monster_born_areas;
            int monsterCount = monsterBornAreas.Length;
            Transform monsterLayer = battleCanvas.Find("MonsterLayer");
            for (int i = 0; i < monsterCount; i++)
            {
                // CreateMonsterData left out an area's monster missing from the config
                if (!monsterDatas.Exists((c) => { return c.id == monsterBornAreas[i].monster_id; }))
                {
                    continue;
                }
                GameObject monster = GameObject.Instantiate(prefab);
                monster.transform.SetParent(monsterLayer);
                monster.transform.localScale = Vector3.one;

                Monster monsterCS = Singleton<CharacterManager>.Instance.CreateCharacter<Monster>(monster);

                int gameActorType = LANVAZAConst.FACTION_MONSTER;
                // The id uses the born-area index i rather than a running count, so ids stay tied
                // to area positions even when an earlier area was skipped.
                int gameActorId = gameActorType + i;
                monsterCS.CharacterData.InitIdentity(gameActorId, gameActorType, monsterCS.GetType().Name);
                // The index into monsterDatas is also the index into monsterAssets, since both
                // were built in the same order.
                int index = monsterDatas.FindIndex((c) => { return c.id == monsterBornAreas[i].monster_id; });
                monsterCS.CharacterData.InitConfigData(monsterBornAreas[i], monsterDatas[index]);
                // A nonzero boss_ai_id replaces the monster's AI with a behavior built from the
                // matching boss AI row.
                if (monsterDatas[index].boss_ai_id != 0)
                {
                    monsterCS.SetMonsterAI(new MonsterBehaviorConfig[] { new MonsterBehaviorConfig(System.Array.Find(ConfigData.Instance.lanvaza_boss_ais, (c) => { return c.id == monsterDatas[index].boss_ai_id; })) });
                }
                // Finds the DropOutInfo matching the monster's dropout_id; a group skipped in
                // CreateDropOutInfos is not found, so dropOutInfo may be null.
                DropOutInfo dropOutInfo = dropOutInfos.Find((c) => { return c != null && c.dropOutId == monsterDatas[index].dropout_id; });
                if (dropOutInfo != null)
                {
                    foreach (DropOutItem dropoutItem in dropOutInfo.dropOutItems)
                    {
                        if (dropoutItem.uObjs != null)
                        {
                            dropoutItem.uObjs[0] = medicinePrefab;
                        }
                    }
                }
                // The drop array always holds one element, which may be null when the monster's
                // group was filtered out.
                monsterCS.CharacterData.InitModelAssets(monsterAssets[index], new DropOutInfo[] { dropOutInfo });
                monsterCS.InitCompleted();
            }
        }
        //创建机体对象
        private void CreateAircrafts(GameObject prefab)
        {
            battle_area activityArea = ConfigData.Instance.lanvaza_global.battle_aircraft_activity_area;
            // Chaos and team modes use separate born-area tables.
            battle_area[] bornAreas = GameData.BattleStateData.BattleMode == BattleMode.Chaos ?
                 ConfigData.Instance.lanvaza_global.battle_aircraft_chaos_mode_born_areas : ConfigData.Instance.lanvaza_global.battle_aircraft_team_mode_born_areas;
            int bornSafeLockLimit = ConfigData.Instance.lanvaza_global.battle_aircraft_revive_time;
            int maxEnergy = ConfigData.Instance.lanvaza_global.battle_energy_maximum;
            int energyRecoverRate = ConfigData.Instance.lanvaza_global.battle_energy_recover_rate;
            int energyConsumeRate = ConfigData.Instance.lanvaza_global.battle_energy_consume_rate;
            Transform aircraftLayer = battleCanvas.Find("AircraftLayer");
            for (int i = 0; i < battleSeats.Length; i++)
            {
                // Each aircraft sits under its own "Layer" + i RectTransform on the aircraft
                // layer, so seats are separate siblings under AircraftLayer.
                GameObject layer = new GameObject("Layer" + i, typeof(RectTransform));
                Transform layerTrans = layer.transform;
                layerTrans.SetParent(aircraftLayer);
                layer.layer = aircraftLayer.gameObject.layer;
                layerTrans.localScale = Vector3.one;
                layerTrans.localPosition = Vector3.zero;

                GameObject aircraft = GameObject.Instantiate(prefab);
                aircraft.transform.SetParent(layerTrans);
                aircraft.transform.localScale = Vector3.one;

                Aircraft aircraftCS = Singleton<CharacterManager>.Instance.CreateCharacter<Aircraft>(aircraft);

                // Identity comes from the seat: seat_id as id and Faction as type.
                aircraftCS.CharacterData.InitIdentity(battleSeats[i].seat_id, battleSeats[i].Faction, aircraftCS.GetType().Name);
                // Faction is treated as 1-based and wraps over the born areas; with 2 areas,
                // faction 1 uses area 0, faction 2 area 1 and faction 3 area 0 again.
                battle_area bornArea = bornAreas[(battleSeats[i].Faction - 1) % bornAreas.Length];
                BuffInfoLANVAZA bornBuffInfo = BuffInfoFactory.CreateBuffInfo(ConfigData.Instance.lanvaza_global.battle_aircraft_revive_buff_id);
                BuffInfoLANVAZA levelUpBuffInfo = BuffInfoFactory.CreateBuffInfo(ConfigData.Instance.lanvaza_global.battle_aircraft_levelup_buff_id);
                BuffInfoLANVAZA energyBuffInfo = BuffInfoFactory.CreateBuffInfo(ConfigData.Instance.lanvaza_global.battle_energy_buff_id);

                lanvaza_aircraft aircraft_cfg = battleSeats[i].AircraftConfig;
                lanvaza_aircraft_skin aircraft_skin_cfg = battleSeats[i].AircraftSkinConfig;
                lanvaza_aircraft_bullet aircraft_bullet_cfg = battleSeats[i].AircraftBulletConfig;

                // The aircraft, skin and bullet level tables are filtered to this seat's configs
                // and handed to InitAttributeData together with the shared experience table.
                lanvaza_aircraft_level[] aircraftLevelDatas = LANVAZAUtil.FindAll(ConfigData.Instance.lanvaza_aircraft_levels, (c) => { return c.aircraft_id == aircraft_cfg.id; });
                lanvaza_skin_level[] skinLevelDatas = LANVAZAUtil.FindAll(ConfigData.Instance.lanvaza_skin_levels, (c) => { return c.skin_id == aircraft_skin_cfg.id; });
                lanvaza_bullet_level[] bulletLevelDatas = LANVAZAUtil.FindAll(ConfigData.Instance.lanvaza_bullet_levels, (c) => { return c.bullet_id == aircraft_bullet_cfg.id; });
                lanvaza_level_experience[] levelUpExperienceDatas = ConfigData.Instance.lanvaza_level_experiences;
                aircraftCS.CharacterData.PlayerAvatarId = battleSeats[i].cur_avatar_id;
                aircraftCS.CharacterData.PlayerName = battleSeats[i].nickname;
                aircraftCS.CharacterData.InitConfigData(bornArea, activityArea, bornSafeLockLimit, bornBuffInfo, levelUpBuffInfo);
                // The aircraft is passed as both arguments to CreateBattleSkill.
                aircraftCS.CharacterData.InitSkillData(BattleSkillFactory.CreateBattleSkill(aircraftCS, aircraftCS, aircraft_cfg.skill_id));
                aircraftCS.CharacterData.InitEnergyData(maxEnergy, energyBuffInfo, energyRecoverRate, energyConsumeRate);
                aircraftCS.CharacterData.InitAttributeData(aircraft_skin_cfg, aircraft_bullet_cfg, aircraftLevelDatas, skinLevelDatas, bulletLevelDatas, levelUpExperienceDatas);
				if (battleSeats[i].WingPlaneLevelConfig != null)
				{
                    BattleWingPlane[] battleWingPlanes = new BattleWingPlane[battleSeats[i].WingPlaneLevelConfig.Length];
					for (int j = 0; j < battleWingPlanes.Length; j++)
					{
						// The aircraft prefab must have a child "Model/WingPlane/0", "/1" and so
						// on for each wing plane level; its local position becomes the wing
						// plane's integer offset.
						IntVector2 localPosition = new IntVector2(aircraftCS.transform.Find("Model/WingPlane/" + j).localPosition);
						battleWingPlanes[j] = new BattleWingPlane(aircraftCS, battleSeats[i].WingPlaneLevelConfig[j], localPosition);
					}
					aircraftCS.CharacterData.InitWingPlaneData(battleWingPlanes);
				}
				// Only the seat matching SelfSeatId is marked as the local player.
				if (battleSeats[i].seat_id == GameData.BattleStateData.SelfSeatId)
                {
                    aircraftCS.SetSelfPlayer();
                }
                // Seats carrying a robot config get an AI behavior tree chosen by ai_tree_id.
                if (battleSeats[i].AircraftAiRobot != null)
                {
                    aircraftCS.SetAircraftAI(new AircraftBehaviorConfig[] { new AircraftBehaviorConfig(System.Array.Find(ConfigData.Instance.lanvaza_aircraft_ais, (c) => { return c.id == battleSeats[i].AircraftAiRobot.ai_tree_id; })) });
                }
                aircraftCS.CharacterTrigger.SetTriggerInfos(TriggerInfoFactory.GetTriggerInfos(aircraftCS));
            }
            // InitCompleted runs in a second pass, after every seat has been configured, on all
            // aircraft CharacterManager reports.
            foreach (var aircraftCS in Singleton<CharacterManager>.Instance.FindCharacters<Aircraft>())
            {
                aircraftCS.InitCompleted();
            }
        }
        //创建怪物对象池
        private void CreateMonsterBoomPool(GameObject prefab)
        {
            int monsterCount = ConfigData.Instance.lanvaza_global.battle_monster_born_areas.Length;
            // The count of born areas and twice that count are passed to the pool; with 6 areas
            // the call receives 6 and 12.
            Singleton<PoolManager>.Instance.CreateGameObjectPool("POOL_BATTLE_MONSTER_BOOM", prefab, monsterCount, monsterCount * 2);
        }

        //创建玩家对象池
        private void CreateAircraftBoomPool(GameObject prefab)
        {
            int aircraftCount = battleSeats.Length;
            // Same scheme as the monster pool, based on the number of seats.
            Singleton<PoolManager>.Instance.CreateGameObjectPool("POOL_BATTLE_AIRCRAFT_BOOM", prefab, aircraftCount, aircraftCount * 2);
        }

        //创建天气
        private void CreateWeather()
        {
            Transform layer = battleCanvas.Find("WeatherLayer");
            battle_area activityArea = ConfigData.Instance.lanvaza_global.battle_aircraft_activity_area;
            // Indices 0 to total_maxnum - 1 are shuffled by inserting each one at a random
            // position among those already placed, giving a seeded permutation of spawn slots.
            List<int> allSpawnIndex = new List<int>();
            for (int i = 0; i < ConfigData.Instance.lanvaza_global.weather_data.total_maxnum; i++)
            {
                allSpawnIndex.Add(i);
            }
            List<int> randomSpawnIndex = new List<int>();
            foreach (var index in allSpawnIndex)
            {
                randomSpawnIndex.Insert(Singleton<CharacterManager>.Instance.GetNextRandom(0, randomSpawnIndex.Count), index);
            }
            // For each weather type, maxnum instances are drawn from that type's rows;
            // randomSpawnIndex must hold at least WeatherType.num times maxnum entries for the
            // indexing below.
            for (int i = 0; i < (int)WeatherType.num; i++)
            {
                lanvaza_weather[] weatherData = System.Array.FindAll(ConfigData.Instance.lanvaza_weathers, (c) => { return c.type == i; });
                for (int j = 0; j < ConfigData.Instance.lanvaza_global.weather_data.maxnum; j++)
                {
                    // A random draw happens even when the chosen asset is missing and the instance
                    // is skipped, so the random sequence advances the same way in either case.
                    int weatherIndex = Singleton<CharacterManager>.Instance.GetNextRandom(0, weatherData.Length);
                    // A weather whose asset did not load is not cached
                    if (!GameData.BattleStateData.WeatherCache.ContainsKey(weatherData[weatherIndex].asset))
                    {
                        continue;
                    }
                    GameObject weather = GameObject.Instantiate(GameData.BattleStateData.WeatherCache[weatherData[weatherIndex].asset]);
                    Transform weatherTrans = weather.transform;
                    weatherTrans.SetParent(layer);
                    weather.layer = layer.gameObject.layer;
                    weatherTrans.localPosition = Vector3.zero;
                    int gameActorType = LANVAZAConst.FACTION_WEATHER;
                    // The id adds the weather row id to FACTION_WEATHER, so two instances drawn
                    // from the same row share an id.
                    int gameActorId = gameActorType + weatherData[weatherIndex].id;
                    Weather weatherCS = Singleton<CharacterManager>.Instance.CreateCharacter<Weather>(weather);
                    weatherCS.CharacterData.InitIdentity(gameActorId, gameActorType, weatherCS.GetType().Name);
                    // The spawn slot i * maxnum + j is distinct for each type and instance pair;
                    // with maxnum 3, type 1 instance 2 takes shuffled slot 5.
                    weatherCS.CharacterData.InitConfigData(weatherData[weatherIndex], activityArea, randomSpawnIndex[i * ConfigData.Instance.lanvaza_global.weather_data.maxnum + j]);
                    weatherCS.InitCompleted();
                }
            }
        }

        private IEnumerator LoadingRoutine()
        {
            // Cleared at the start and set again only at the very end, after the end-of-loading
            // handling has run.
            GameData.BattleStateData.loadingCompleted = false;
            float progress = 0;
            // The threshold sits just below 1 so a weighted ratio that rounds to slightly under
            // 1.0 in float still ends the loop.
            while (progress < 0.999999f)
            {
                yield return null;
                float realProgress = 0f;
                // Requests with nothing to load are never added, so the weights are summed too
                float weight = 0f;
                foreach (KeyValuePair<IProgress, float> pair in asyncRequests)
                {
                    // Each request's progress is scaled by its weight (UI 0.3, main 0.5, bullets
                    // 0.1, weather 0.1); with UI done, the main load at half and bullets done
                    // before weather is queued, the ratio is (0.3 + 0.25 + 0.1) / 0.9, about 0.72.
                    realProgress += pair.Key.Progress * pair.Value;
                    weight += pair.Value;
                }
                // Progress rises by at most 0.03 per frame, so loading lasts at least 34 frames
                // even when every asset is ready at once.
                progress = Mathf.Min(realProgress / weight, progress + 0.03f);
                if (GameData.BattleStateData.BattleMode == BattleMode.Chaos)
                {
                    Facade.Instance.SendMessageCommand("UpdateLoadingProgress", progress);
                }
                else
                {
                    // In team modes the local percentage is sent to the server and, for every AI
                    // seat, reported locally as that seat's progress.
                    TcpSendMsgFunc.SendTeamRoomLoadingProgress((int)(progress * 100));
                    //机器人自动上报进度到服务器
                    foreach (var aircraftData in GameData.BattleStateData.BattleSeats)
                    {
                        if (aircraftData.is_ai)
                        {
                            Facade.Instance.SendMessageCommand("UpdateLoadingProgress", aircraftData.seat_id, (int)(progress * 100));
                        }
                    }
                }
            }
            // One more frame passes after progress reaches the end before the end-of-loading steps
            // run.
            yield return null;
            asyncRequests = null;
            if (GameData.BattleStateData.BattleMode == BattleMode.Chaos)
            {
                // On reconnect the client closes its own loading UI and starts the lockstep game
                // immediately; otherwise it only tells the server that loading has ended.
                if(GameData.BattleStateData.IsReconn)
                {
                    //主线程变为Reconnect携带
                    GameData.BattleStateData.IsReconn = false;
                    UIManager.Instance.CloseUI("Assets/LANVAZA/UI/Loading/Resources/Loading/UI_Loading.prefab");
                    Facade.Instance.SendMessageCommand("LOCKSTEP_GAME_START");
                    Facade.Instance.SendMessageCommand("BattleInitCompleted");
                }
                else
                {
                    TcpSendMsgFunc.SendChaosRoomEndLoading();
                }
            }
            else
            {
                // Same split as chaos mode, but closing the two team loading prefabs opened in
                // Enter.
                if (GameData.BattleStateData.IsReconn)
                {
                    //主线程变为Reconnect携带
                    GameData.BattleStateData.IsReconn = false;
                    UIManager.Instance.CloseUI("Assets/LANVAZA/UI/Loading/Resources/Loading/UI_Loading_Background.prefab", true);
                    UIManager.Instance.CloseUI("Assets/LANVAZA/UI/TeamMatching/Resources/TeamMatching/UI_TeamMatching_Loading.prefab", true);
                    Facade.Instance.SendMessageCommand("LOCKSTEP_GAME_START");
                    Facade.Instance.SendMessageCommand("BattleInitCompleted");
                }
                else
                {
                    TcpSendMsgFunc.SendTeamRoomEndLoading();
                }
            }
            GameData.BattleStateData.loadingCompleted = true;
        }

        //初始化背景
        private void InitBackground(Transform battleCanvas)
        {
            Transform liveArea = battleCanvas.Find("LiveAreBackground");
            battle_area activityArea = ConfigData.Instance.lanvaza_global.battle_aircraft_activity_area;
            // The live background covers the activity area plus 1920 by 1280; an area from -2000
            // to 2000 wide and -1500 to 1500 high gives 5920 by 4280.
            liveArea.GetComponent<RectTransform>().sizeDelta = new Vector2(activityArea.right - activityArea.left + 1920, activityArea.top - activityArea.bottom + 1280);

            Transform boundaryBackgroud = battleCanvas.Find("BoundaryBackgroud");
            RectTransform top = boundaryBackgroud.Find("Top").GetComponent<RectTransform>();
            RectTransform down = boundaryBackgroud.Find("Down").GetComponent<RectTransform>();
            RectTransform left = boundaryBackgroud.Find("Left").GetComponent<RectTransform>();
            RectTransform right = boundaryBackgroud.Find("Right").GetComponent<RectTransform>();
            Transform backgroundElement = battleCanvas.Find("BackgroudElement");
            Transform boundary = boundaryBackgroud.Find("Boundary");
            // Both boundary frames are centered and exceed the activity area by a fixed margin: 20
            // here and 35 for Boundarynew, so the example area gives 4020 by 3020 and 4035 by
            // 3035.
            boundary.GetComponent<RectTransform>().sizeDelta = new Vector2(activityArea.right - activityArea.left + 20, activityArea.top - activityArea.bottom + 20);
            boundary.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
            // Edge panels are placed beyond each side by a quarter of that side's coordinate; with
            // top 1500 the top panel's y is 1500 + 375 = 1875, and with left -2000 the left
            // panel's x is -2000 + -500 = -2500.
            top.sizeDelta = new Vector2(activityArea.top / 2, 2 * activityArea.right - activityArea.left);
            top.anchoredPosition = new Vector2(0, activityArea.top + activityArea.top / 4);
            down.sizeDelta = new Vector2(activityArea.top / 2, 2 * activityArea.right - activityArea.left);
            down.anchoredPosition = new Vector2(0, activityArea.bottom + activityArea.bottom / 4);
            left.sizeDelta = new Vector2(activityArea.right / 2, 2 * activityArea.top - activityArea.bottom);
            left.anchoredPosition = new Vector2(activityArea.left + activityArea.left / 4, 0);
            right.sizeDelta = new Vector2(activityArea.right / 2, 2 * activityArea.top - activityArea.bottom);
            right.anchoredPosition = new Vector2(activityArea.right + activityArea.right / 4, 0);

            Transform boundarynew = boundaryBackgroud.Find("Boundarynew");
            boundarynew.GetComponent<RectTransform>().sizeDelta = new Vector2(activityArea.right - activityArea.left + 35, activityArea.top - activityArea.bottom + 35);
            boundarynew.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;


            #region 生成岛屿
            background_element[] islandsList = ConfigData.Instance.lanvaza_global.battle_background_islands;
            for (int i = 0; i < islandsList.Length; i++)
            {
                // Corners are reordered into min and max so GetNextRandom always receives the
                // lower bound first, whichever way round the config lists them.
                int x1 = islandsList[i].x1 < islandsList[i].x2 ? islandsList[i].x1 : islandsList[i].x2;
                int x2 = islandsList[i].x1 > islandsList[i].x2 ? islandsList[i].x1 : islandsList[i].x2;
                int y1 = islandsList[i].y1 < islandsList[i].y2 ? islandsList[i].y1 : islandsList[i].y2;
                int y2 = islandsList[i].y1 > islandsList[i].y2 ? islandsList[i].y1 : islandsList[i].y2;
                int x = Singleton<CharacterManager>.Instance.GetNextRandom(x1, x2);
                int y = Singleton<CharacterManager>.Instance.GetNextRandom(y1, y2);
                // Islands load synchronously, so they add nothing to the weighted loading
                // progress.
                GameObject islandAsset = LoadAssetManager.Instance.LoadAsset<GameObject>(islandsList[i].asset);
                GameObject island = GameObject.Instantiate(islandAsset);
                island.transform.SetParent(backgroundElement);
                island.transform.localScale = Vector3.one;
                island.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
            }
            #endregion
            #region 生成云朵

            background_element[] cloudsList = ConfigData.Instance.lanvaza_global.battle_background_clouds;
            for (int i = 0; i < cloudsList.Length; i++)
            {
                // Clouds use the same min and max reordering, and those bounds also become the two
                // points the cloud moves between.
                int x1 = cloudsList[i].x1 < cloudsList[i].x2 ? cloudsList[i].x1 : cloudsList[i].x2;
                int x2 = cloudsList[i].x1 > cloudsList[i].x2 ? cloudsList[i].x1 : cloudsList[i].x2;
                int y1 = cloudsList[i].y1 < cloudsList[i].y2 ? cloudsList[i].y1 : cloudsList[i].y2;
                int y2 = cloudsList[i].y1 > cloudsList[i].y2 ? cloudsList[i].y1 : cloudsList[i].y2;
                int x = Singleton<CharacterManager>.Instance.GetNextRandom(x1, x2);
                int y = Singleton<CharacterManager>.Instance.GetNextRandom(y1, y2);
                GameObject cloudAsset = LoadAssetManager.Instance.LoadAsset<GameObject>(cloudsList[i].asset);
                GameObject cloud = GameObject.Instantiate(cloudAsset);
                cloud.transform.SetParent(backgroundElement);
                cloud.transform.localScale = Vector3.one;
                cloud.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
                // Each cloud gets a BackGroudMove running between the min corner and the max
                // corner of its range, with MoveTime 20.
                cloud.AddComponent(typeof(BackGroudMove));
                BackGroudMove cloudMove = cloud.GetComponent<BackGroudMove>();
                cloudMove.MoveTime = 20;
                cloudMove.point1 = new Vector2(x1, y1);
                cloudMove.point2 = new Vector2(x2, y2);
            }
            #endregion
        }
    }
}
