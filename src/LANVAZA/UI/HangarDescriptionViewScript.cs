/*
 * Fills the hangar description panel for one aircraft: stat sliders with numeric labels, the
 * aircraft model and the aircraft's skill. RefeshDescriptionPanel turns the message's index into
 * an aircraft id, resolves widgets through SetLocalComponentAndTransform, then SetAircraftProperty
 * writes every value from ConfigData.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using GameFramework;

namespace LANVAZA.UI
{
    public class HangarDescriptionViewScript
    {
        private Transform descriptionPanel;
        private Slider att;
        private Slider spe;
        private Slider def;
        private Slider crit;
        private Slider hp;
        private Transform aircraftModel;
        private Image skillIcon;
        private Text skillName;
        private Text skillContext;
    //构造函数
    public HangarDescriptionViewScript()
        {
        }

        //初始化脚本
        public void Start(CustomView view)
        {
            //获取脚本挂载组件Transform
            SetLocalComponentAndTransform(view);
        }

        /// <summary>
        /// The message body is a position in lanvaza_aircrafts; the config id is taken from that
        /// entry.
        /// </summary>
        public void RefeshDescriptionPanel(CustomView view,IMessage message)
        {
            //获取飞机Id
            int index = (int)message.Body;
            int aircraftId = SingletonPtr<ConfigData>.Instance.lanvaza_aircrafts[index].id;
            //获取组件
            SetLocalComponentAndTransform(view);
            //设置属性面板值
            SetAircraftProperty(aircraftId);
        }
        //设置飞机属性
        private void SetAircraftProperty(int id)
        {
            lanvaza_aircraft aircraftInfo = Array.Find(SingletonPtr<ConfigData>.Instance.lanvaza_aircrafts, c => c.id == id);
            // Each slider gets the stat divided by 999 as a float, so att 333 gives about 0.333
            // and the label shows the raw number 333.
            att.value = (float)aircraftInfo.att / 999;
            att.transform.Find("Value").GetComponent<Text>().text = aircraftInfo.att.ToString();
            spe.value = (float)aircraftInfo.movespeed / 999;
            spe.transform.Find("Value").GetComponent<Text>().text = aircraftInfo.movespeed.ToString();
            def.value = (float)aircraftInfo.def / 999;
            def.transform.Find("Value").GetComponent<Text>().text = aircraftInfo.def.ToString();
            crit.value = (float)aircraftInfo.crit / 999;
            crit.transform.Find("Value").GetComponent<Text>().text = aircraftInfo.crit.ToString();
            hp.value = (float)aircraftInfo.hp / 999;
            hp.transform.Find("Value").GetComponent<Text>().text = aircraftInfo.hp.ToString();
            // Gets a skin entry for this aircraft through LANVAZAUtil.Find and then looks it up
            // again by its id to pass to SetAircraftMode.
            int skinid = LANVAZAUtil.Find(SingletonPtr<ConfigData>.Instance.lanvaza_aircraft_skins, c => c.aircraft_id == id).id;
            LANVAZAUtil.SetAircraftMode(aircraftModel, Array.Find(SingletonPtr<ConfigData>.Instance.lanvaza_aircraft_skins,c => c.id == skinid));
            // The skill is found by the aircraft's skill_id and supplies the name and context
            // text; the icon is set from the aircraft entry.
            lanvaza_skill skillInfo = Array.Find(SingletonPtr<ConfigData>.Instance.lanvaza_skills, c => c.id == aircraftInfo.skill_id);
            LANVAZAUtil.SetSkillIcon(skillIcon, aircraftInfo);
            skillName.text = skillInfo.name;
            skillContext.text = skillInfo.context;

        }
        //获取脚本挂载组件Transform
        private void SetLocalComponentAndTransform(CustomView view)
        {
            // Widgets are resolved once and then cached, with descriptionPanel acting as the
            // marker that this has been done.
            if (descriptionPanel == null)
            {
                descriptionPanel = view.transform.Find("Description");
                att = descriptionPanel.Find("Property/info/Attack").GetComponent<Slider>();
                spe = descriptionPanel.Find("Property/info/Speed").GetComponent<Slider>();
                def = descriptionPanel.Find("Property/info/Defense").GetComponent<Slider>();
                crit = descriptionPanel.Find("Property/info/Cirt").GetComponent<Slider>();
                hp = descriptionPanel.Find("Property/info/Hp").GetComponent<Slider>();
                aircraftModel = descriptionPanel.Find("Model");
                skillIcon = descriptionPanel.Find("Property/SkillIcon").GetComponent<Image>();
                skillName = descriptionPanel.Find("Property/SkillName").GetComponent<Text>();
                skillContext = descriptionPanel.Find("Property/SkillContext").GetComponent<Text>();
            }
        }
    }
}
