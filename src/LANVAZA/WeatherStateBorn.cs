/*
 * Runs a weather object's live state. On entry it sizes the character from its config, caches the
 * tint of its child renderers and moves it to a random point in its spawn area. Collisions with
 * aircraft apply an effect chosen by the weather config's type, using random values drawn from
 * CharacterManager. OnStep counts elapsed time to move the weather again every 30000 units, and
 * restores any tint faded by a LeiYun hit.
 */
using UnityEngine;
using GameFramework;
using System.Collections.Generic;
using System;

namespace LANVAZA
{
    public  class WeatherStateBorn:CharacterStateBase
    {
        private List<Renderer> shaderList = new List<Renderer>();
        private List<Color> defaultColorList = new List<Color>();
        private int liveTime;
        private bool IsCollision;
        public Weather Character
        {
            get { return character as Weather; }
        }
        public WeatherData CharacterData
        {
            get { return character.CharacterData as WeatherData; }
        }
        public override bool OnEnter()
        {

            

            CharacterData.size_x = CharacterData.weatherData.size.x1;
            CharacterData.size_y = CharacterData.weatherData.size.y1;
            CharacterData.CollisionType = Collision_Type.Rect;
                                          
            character.transform.localPosition = CharacterData.position.ToVector3();
            character.NotifyEvent("CHARACTER_LIVE", null);
            // Only direct children are scanned, and each renderer's starting tint is stored at the
            // same index so OnStep can restore it.
            for (int i = 0; i < character.transform.childCount; i++)
            {
                Renderer render = character.transform.GetChild(i).GetComponent<Renderer>();
                if (render!=null)
                {
                    shaderList.Add(render);
                    defaultColorList.Add(render.material.GetColor("_TintColor"));
                }
            }
            Respawn();
            return true;

        }

        public override void OnCollision(Character other)
        {
            // Only aircraft are handled; other character types pass through with no effect.
            switch (other.CharacterData.type)
            {
                case "Aircraft":
                    Aircraft aircraft = other as Aircraft;
                    if (CharacterData.weatherData.type == (int)WeatherType.HeiDong )
                    {
                        // parm1 sets the split. A roll above it changes the aircraft's current hp
                        // by minus its Hp attribute; otherwise the aircraft moves to a random
                        // point of its live area. Example: with parm1 30, a roll of 45 takes hp
                        // and a roll of 20 moves the aircraft.
                        int roll = CharacterManager.Instance.GetNextRandom(0, 100);
                        if (roll > CharacterData.weatherData.parm1)
                        {//伤血
                            aircraft.CharacterData.ChangeCurrHp(null, -aircraft.CharacterData.attribute.Hp);
                        }
                        else
                        {//换位置
                            BattleArea area = aircraft.CharacterData.liveArea;
                            int x = CharacterManager.Instance.GetNextRandom(area.left, area.right);
                            int z = CharacterManager.Instance.GetNextRandom(area.bottom, area.top);
                            aircraft.CharacterData.UpdatePosition(x, z);

                        }

                    }
                    else if(CharacterData.weatherData.type==(int)WeatherType.XuanFeng)//大风
                    {
                        // The check stops a second hit from re-rolling the direction while the
                        // uncontrol buff is still on.
                        if (!aircraft.CharacterBuff.Contains(LANVAZAConst.UNCONTROL_BUFF_ID))
                        {
                            int x = CharacterManager.Instance.GetNextRandom(-100, 100);
                            int z = CharacterManager.Instance.GetNextRandom(-100, 100);
                            aircraft.CharacterData.UpdateDirection(x,z);
                            
                            aircraft.CharacterBuff.PushBuff(BuffInfoFactory.CreateBuffInfo(LANVAZAConst.UNCONTROL_BUFF_ID));
                            BuffInfoLANVAZA buff= aircraft.CharacterBuff.Find(c => {return  c.Id==LANVAZAConst.UNCONTROL_BUFF_ID;});
                            // The new buff's time is reduced by a random amount drawn between
                            // parm2 and parm1.
                            int time =CharacterManager.Instance.GetNextRandom(CharacterData.weatherData.parm2,CharacterData.weatherData.parm1);
                             buff.ReduceTime(time);
                            
                        }
                        
                        
                    }
                    else if (CharacterData.weatherData.type == (int)WeatherType.LeiYun)
                    {
                        IsCollision = true;
                       
                        // Tint alpha drops to 0.1 while each stored RGB is kept; IsCollision makes
                        // the next OnStep put the original colors back.
                        for (int i = 0; i < shaderList.Count; i++)
                        {
                            Color color = new Color(defaultColorList[i].r, defaultColorList[i].g, defaultColorList[i].b,0.1f);
                            shaderList[i].material.SetColor("_TintColor", color);
                        }

                        //雷雨减速
                        Weather leiYu = character as Weather;
                        // The slowdown buff uses its own rectangle test, taking parm1 and parm2
                        // times 1000 as the cloud's width and height, so a collision callback
                        // alone may not apply it.
                        if(CheckWeatherLeiYuCollision(aircraft, leiYu))
                        {
                            aircraft.CharacterBuff.PushBuff(BuffInfoFactory.CreateBuffInfo(LANVAZAConst.LEIYU_BUFF_ID));
                        }

                    }
                    break;
                    
            }
        }
        public override void OnStep(int lockstepTurnLength)
        {
            liveTime += lockstepTurnLength;

            // liveTime grows by each turn length, so with 100 per turn the weather moves after 300
            // steps and the counter restarts from zero.
            if (liveTime >= 30000)
            {
                Respawn();
                liveTime = 0;
            }
            if (IsCollision)
            {
                IsCollision = false;
                for (int i = 0; i < shaderList.Count; i++)
                {
                    shaderList[i].material.SetColor("_TintColor", defaultColorList[i]);
                }
            }
        }
        /// <summary>
        /// 重生
        /// </summary>
        public void Respawn()
        {
            // The position is drawn inside the rectangle computed by WeatherData.InitConfigData,
            // and the transform is updated at once so the view matches the data.
            long x = CharacterManager.Instance.GetNextRandom(CharacterData.bornArea.left, CharacterData.bornArea.right);
            long z = CharacterManager.Instance.GetNextRandom(CharacterData.bornArea.bottom, CharacterData.bornArea.top);
            
            CharacterData.position.Set(x,z);
            Character.transform.localPosition = CharacterData.position.ToVector3();
        }
        private bool CheckWeatherLeiYuCollision(Aircraft aircraft, Weather leiYu)
        {
            AircraftData aircraftData = aircraft.CharacterData;
            return CheckRectCollision(aircraftData.position.x, aircraftData.position.y, aircraftData.size_x, aircraftData.size_y, leiYu.CharacterData.position.x, leiYu.CharacterData.position.y, leiYu.CharacterData.weatherData.parm1*1000L, leiYu.CharacterData.weatherData.parm2 * 1000L);
        }
        /// <summary>
        /// Center-based overlap test: the rectangles miss when their centers are at least half the
        /// summed widths or heights apart. Example: x1 0, w1 100, x2 150, w2 200 give a half sum of
        /// 150, so 0 + 150 &lt;= 150 returns false and edge contact counts as no hit.
        /// </summary>
        private bool CheckRectCollision(long x1, long y1, long w1, long h1, long x2, long y2, long w2, long h2)
        {
            if (x1 >= x2 && x1 >= x2 + (w2 + w1) / 2)
            {
                return false;
            }
            if (x1 <= x2 && x1 + (w2 + w1) / 2 <= x2)
            {
                return false;
            }
            if (y1 >= y2 && y1 >= y2 + (h2 + h1) / 2)
            {
                return false;
            }
            if (y1 <= y2 && y1 + (h2 + h1) / 2 <= y2)
            {
                return false;
            }
            return true;
        }
    }
}
