/*
 * Fills a fixed pool of leaderboard rows from one of six score dictionaries, picked by the tab
 * name passed to LoadData. Awake publishes the component as the static Instance. LoadData writes
 * names and scores into the parallel arrays at the same index, starts a flag image load for world
 * tabs, and hides the rows it did not fill.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

namespace EnhancedScrollerLeaderboard {
	public class MultipleCellTypesDemo : MonoBehaviour {
		public static MultipleCellTypesDemo Instance;
		public GameObject[] rowGOArr;
		public TextMeshPro[] nameTextMeshProArr, scoreTextMeshProArr;
		public SpriteRenderer[] flagSpriteRendererArr;

		void Awake(){
			Instance = this;
		}
		//tabButtonName: the leaderboard tab button whose list is shown
		public void LoadData(string tabButtonName){
			Dictionary<string, FacebookRow> dict = null;
			bool isWorld = true;
			// The substring tests run in this order and the first match wins; a name that matches
			// none leaves dict null and returns with every row left as it was.
			if(tabButtonName.Contains("friends")){
				dict = FacebookConnect.Instance.friendDict;
				isWorld = false;
			}else if(tabButtonName.Contains("country")){
				dict = WorldConnect.Instance.countryDict;
				isWorld = false;
			}else if(tabButtonName.Contains("all_time")){
				dict = WorldConnect.Instance.worldAllDict;
			}else if(tabButtonName.Contains("montly")){
				dict = WorldConnect.Instance.worldMonthDict;
			}else if(tabButtonName.Contains("weekly")){
				dict = WorldConnect.Instance.worldWeekDict;
			}else if(tabButtonName.Contains("daily")){
				dict = WorldConnect.Instance.worldDayDict;
			}
			if(dict == null)
				return;

			int i = 0;
			foreach(FacebookRow row in dict.Values){
				if(i >= rowGOArr.Length)
					break;
				rowGOArr[i].SetActive(true);
				nameTextMeshProArr[i].text = row.machinedName;
				scoreTextMeshProArr[i].text = ((int)row.score).ToString();
				SpriteRenderer flag = flagSpriteRendererArr[i];
				flag.sprite = null;
				if(isWorld && !string.IsNullOrEmpty(row.flagName)){
					// The callback writes to the captured local flag rather than to
					// flagSpriteRendererArr[i], because i may have moved on by the time the sprite
					// arrives.
					GameVersionControl.Instance.pictureControleAndLoad("/uploaded/flag/", row.flagName + ".png", (Sprite sprite) => {
						flag.sprite = sprite;
					});
				}
				i++;
			}
			for(; i < rowGOArr.Length; i++){
				rowGOArr[i].SetActive(false);
			}
		}
	}
}
