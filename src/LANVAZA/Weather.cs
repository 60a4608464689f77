/*
 * Describes a weather character. WeatherData places its spawn rectangle in one cell of a grid laid
 * over the battle area by MapId. Weather builds its born and destroy states, enters the born state
 * and registers a collider once initialization completes, and removes the collider when disabled.
 */
using UnityEngine;
using GameFramework;
using LANVAZA;

	public class WeatherData:CharacterData
    {
        public lanvaza_weather weatherData;
        public BattleArea bornArea;
        public int MapId;
        public void InitConfigData(lanvaza_weather weatherData,battle_area bornAreaData, int MapId)
        {
            this.weatherData = weatherData;
            this.MapId = MapId;
            // MapId % 4 picks the column and MapId / 4 the row, each step being half the area's
            // right or top value under integer division. Example: left 0, right 1000, top 1000,
            // size 100 by 100 and MapId 5 give left 550, top 450, right 1000, bottom 0.
            int left = bornAreaData.left + MapId % 4*(bornAreaData.right / 2)+weatherData.size.x1/2;
            int top = bornAreaData.top - MapId/4 *(bornAreaData.top/2)- weatherData.size.y1 / 2;
            int right = left + bornAreaData.right / 2- weatherData.size.x1 / 2;
            int bottom = top -bornAreaData.top / 2+weatherData.size.y1/2;  
                
           
            // BattleArea takes top, bottom, left, right in that order.
            bornArea = new BattleArea(top, bottom, left, right);
        }
        public WeatherData()
	    {

	    }
    }

namespace LANVAZA
{
    public class Weather : Character
    {
        /// <summary>
        /// 角色数据
        /// </summary>
        public WeatherData CharacterData
        {
            get { return  characterData as WeatherData; }
        }
        /// <summary>
        /// 角色碰撞器
        /// </summary>
        private CharacterCollider characterCollider;

        /// <summary>
        /// 天气类型
        /// </summary>
        public WeatherType WeatherType;
        /// <summary>
        /// 初始化角色状态
        /// </summary>
        protected override void InitStates()
        {
            base.InitStates();
            //誕生状态
            CharacterStateBase state = new WeatherStateBorn();
            stateMap.Add(state.StateName, state);
            //销毁状态
            state = new WeatherStateDestroy();
            stateMap.Add(state.StateName, state);
            //初始化状态
            foreach (var value in stateMap)
            {
                // Runs after all states are added, so both base and weather states are initialized
                // with this character.
                value.Value.Init(this);
            }
        }
         protected override void Awake()
        {
           
            //初始化数据
            characterData = new WeatherData();
            //初始化状态
            InitStates();
        }
         /// <summary>
         /// 初始化角色完成
         /// </summary>
         public override void InitCompleted()
         {
             SetNextState(typeof(WeatherStateBorn).Name);
             //设置角色碰撞器
             characterCollider = new CharacterCollider(this);
            
             //添加角色碰撞器
             ColliderManager.Instance.AddCollider(characterCollider);
         }
         protected override void OnDisable()
         {
             base.OnDisable();
             // The manager may already be gone during teardown, so removal is skipped in that
             // case; the field is cleared either way, so a later InitCompleted creates a fresh
             // collider.
             if(ColliderManager.Instance)
                ColliderManager.Instance.RemoveCollider(characterCollider);
             characterCollider = null;
         }
         
    }
}

public class WeatherModel : MonoBehaviour
{
    private Weather character;
    void Start()
    {
    }

    public void Init()
    {
    }
}
