/*
 * Runs the team battle loading screen. Awake builds one Loading_Team_Item per battle seat, places
 * blue seats in the top team slots and red seats in the bottom slots, fills in names and aircraft,
 * and zeroes each slider. Later messages either start a loading coroutine on the view or move one
 * seat's slider, which is matched by seat id.
 */
using UnityEngine.UI;
using System.Collections.Generic;
using GameFramework;
using UnityEngine;
using System.Collections;

namespace LANVAZA.UI
{
    /// <summary>
    /// UI handles for one seat's slot, keyed by seatId for progress updates.
    /// </summary>
    public class Loading_Team_Item
    {
        public int seatId;
        public Text player_name;
        public Text aircraft_name;
        public Transform aircraft;
        public Slider loading_progress;
        public Transform rootTransform;
    }
    public class TeamMatchingLoadingViewScript
    {
        private CustomView loadingView;
        private List<Loading_Team_Item> playerItems = new List<Loading_Team_Item>();
        /// <summary>
        /// Points at the first top-team slot's slider, the same one the first blue seat uses;
        /// OnEnable resets it to zero.
        /// </summary>
        private Slider progressBar;

        public void Awake(CustomView view)
        {
            loadingView = view;
            progressBar = view.transform.Find("Top/TopTeam/Player1/percent_slider").GetComponent<Slider>();

            // Separate counters give each faction its own slot numbering, whatever the order in
            // BattleSeats. For example, the first two blue seats go to top Player1 and Player2,
            // and the first red seat goes to bottom Player1.
            int bluenum = 0;
            int rednum = 0;
            for (int i = 0; i < GameData.BattleStateData.BattleSeats.Length; i++)
            {
                Loading_Team_Item player = new Loading_Team_Item();

                if (GameData.BattleStateData.BattleSeats[i].Faction == BattleFaction.Blue)
                {
                    bluenum++;
                    player.rootTransform = view.transform.Find("Top/TopTeam/Player" + (bluenum));
                    player.aircraft_name = view.transform.Find("Top/TopTeam/Player" + (bluenum) + "/aircraft/Text").GetComponent<Text>();
                    player.player_name = view.transform.Find("Top/TopTeam/Player" + (bluenum) + "/name").GetComponent<Text>();
                    player.aircraft = view.transform.Find("Top/TopTeam/Player" + (bluenum) + "/aircraft");
                    player.loading_progress = view.transform.Find("Top/TopTeam/Player" + (bluenum) + "/percent_slider").GetComponent<Slider>();

                }
                else if (GameData.BattleStateData.BattleSeats[i].Faction == BattleFaction.Red)
                {
                    rednum++;
                    player.rootTransform = view.transform.Find("Bottom/BottomTeam/Player" + (rednum));
                    player.aircraft_name = view.transform.Find("Bottom/BottomTeam/Player" + (rednum) + "/aircraft/Text").GetComponent<Text>();
                    player.player_name = view.transform.Find("Bottom/BottomTeam/Player" + (rednum) + "/name").GetComponent<Text>();
                    player.aircraft = view.transform.Find("Bottom/BottomTeam/Player" + (rednum) + "/aircraft");
                    player.loading_progress = view.transform.Find("Bottom/BottomTeam/Player" + (rednum) + "/percent_slider").GetComponent<Slider>();

                }

                {//公共逻辑
                    // This step is shared by both factions and expects each seat to be Blue or
                    // Red, since only those branches fill the slot fields used here.
                    player.aircraft_name.text = GameData.BattleStateData.BattleSeats[i].AircraftConfig.name;
                    player.player_name.text = GameData.BattleStateData.BattleSeats[i].nickname;
                    player.seatId = GameData.BattleStateData.BattleSeats[i].seat_id;
                    LANVAZAUtil.SetAircraftMode(player.aircraft, GameData.BattleStateData.BattleSeats[i].AircraftSkinConfig.id);
                    player.loading_progress.value = 0;
                    // Only slots that received a seat are activated here.
                    player.rootTransform.gameObject.SetActive(true);
                    playerItems.Add(player);
                }

            }
        }

        public void Start(CustomView view)
        {

        }

        public void OnEnable(CustomView view)
        {
            progressBar.value = 0;
        }

        public void StartLoading(CustomView view, IMessage message)
        {
            // The body must be an IEnumerator; it runs on the view because this class is not a
            // component and cannot start coroutines itself.
            loadingView.StartCoroutine((IEnumerator)message.Body);
        }

        public void UpdateLoadingProgress(CustomView view, IMessage message)
        {
            // The body is [seatId, percent] with percent from 0 to 100; for example, 45 becomes a
            // slider value of 0.45. Updates for an unknown seat are ignored.
            var body = message.Body as object[];
            int seatid = (int)body[0];
            int progress = (int)body[1];

            Loading_Team_Item loadingItem = LANVAZAUtil.Find(playerItems.ToArray(), (Loading_Team_Item c) => { return c.seatId == seatid; });
            if (loadingItem != null)
            {
                loadingItem.loading_progress.value = progress / 100.0f;
            }
        }


    }
}
