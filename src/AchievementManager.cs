/*
 * Builds the achievements scroll list from the loaded tiers and answers progress and description
 * queries for the rows. PopulateScrollView first syncs every tier's claim state with PlayerPrefs
 * and the PlayerData counters. It then sorts the list, removes old rows and instantiates one
 * AchievementEntry per tier. Rows reach the shared popup, the gem text and the counter lookups
 * through the static achievementManager, which is set in Awake. AchievementDetails fills the
 * achievements list, and each sort replaces it with a new list.
 */
using UnityEngine;

using System.Collections.Generic;
using UnityEngine.UI;

public class AchievementManager : MonoBehaviour {

	/// <summary>
	/// The tier objects are shared with the rows built from them, so state changes made by an entry
	/// show here.
	/// </summary>
	public List<Achievements.Achievement> achievements;
    /// <summary>
    /// Holds the last instance to run Awake; the rows and SortArrayList read counters through it.
    /// </summary>
    public static AchievementManager achievementManager;

   public RectTransform contentRect;
  
    public GameObject ScrollContent;
   
    public ScrollRect scrollview;
    public GameObject scrollItem;

    public GameObject achievementPopUp;
    public Text rewardText;
    public Text GemText;


    /// <summary>
    /// Added to contentRect's top anchor for every row created. With 0.125 and eight tiers, the
    /// anchor rises by 1.0.
    /// </summary>
    public float itemHeight = 0.125f;
    Vector2 defaultAnchorMax;

    void Awake()
    {
        achievementManager = this;
        defaultAnchorMax = contentRect.anchorMax;
    }
    void Start () {
  
    }

    public void PopulateScrollView()
    {

        // States must be current before sorting, because SortAchievementsList groups the tiers by
        // state.
        foreach (var achievement in achievements)
        {
            AssignValues(achievement);
        }

        
        SortAchievementsList();
        
        
        scrollview.gameObject.SetActive(true);
        
        // Rows from an earlier call are destroyed. Destroy takes effect at the end of the frame,
        // so those rows still exist while the new rows are added.
        AchievementEntry[] achievementEntries = contentRect.gameObject.GetComponentsInChildren<AchievementEntry>();
        
        foreach (AchievementEntry entry in achievementEntries)
        {
            Destroy(entry.gameObject);
        }

        contentRect.anchorMax = defaultAnchorMax;
        for (int i = 0; i < achievements.Count; i++)
        {
            // anchorMax.y grows by itemHeight for each row created, starting from the value it
            // held at Awake.
            Vector2 maxAnchorValue = new Vector2(contentRect.anchorMax.x, contentRect.anchorMax.y + itemHeight);
            contentRect.anchorMax = maxAnchorValue;

            GameObject GO_Item = Instantiate(scrollItem);
            GO_Item.GetComponent<AchievementEntry>().SetAchievement(achievements[i]);
           
             // SetAchievement must come before AssignValues, which reads the tier's type, target
             // and reward.
             GO_Item.GetComponent<AchievementEntry>().AssignValues();
            GO_Item.GetComponent<AchievementEntry>().enabled = true;
            // Assigning parent keeps the world transform, so the local scale is set back to 1
            // afterwards.
            GO_Item.transform.parent = ScrollContent.transform;
            GO_Item.transform.localScale = new Vector3(1f, 1f, 1f);

            
           
        }

        // (0, 1) scrolls to the top, where the ready tiers are listed, and the scrollbar is set to
        // match if there is one.
        scrollview.normalizedPosition = new Vector2(0, 1);

        if (scrollview.gameObject.GetComponentInChildren<Scrollbar>())
        {
            scrollview.gameObject.GetComponentInChildren<Scrollbar>().value = 1;
        }
    }

    /// <summary>
    /// Orders the tiers as ready to claim in their current order, then not ready sorted by progress
    /// from highest to lowest, then claimed. With claimed A, notReady B at 20%, ready C and
    /// notReady D at 60%, the result is C, D, B, A. The old list is cleared and the new one
    /// assigned.
    /// </summary>
    void SortAchievementsList()
    {

            List<Achievements.Achievement> _readyToClaimList = new List<Achievements.Achievement>();
            List<Achievements.Achievement> _UnclamiedList = new List<Achievements.Achievement>();
            
            for (int j = 0; j < achievements.Count; j++)
            {
                if (achievements[j].state == Achievements.Achievement.ClaimState.readyToclaim)
                {
                    _readyToClaimList.Add(achievements[j]);
                }
            }
            for (int j = 0; j < achievements.Count; j++)
            {
                if (achievements[j].state == Achievements.Achievement.ClaimState.notReadyToClaim)
                {
                    _UnclamiedList.Add(achievements[j]);
                }
            }

        _UnclamiedList = SortArrayList(_UnclamiedList);

        for (int j = 0; j < _UnclamiedList.Count; j++)
        {
            _readyToClaimList.Add(_UnclamiedList[j]);
        }
            // Claimed tiers go last and keep their order from the list.
            for (int j = 0; j < achievements.Count; j++)
            {
                if (achievements[j].state == Achievements.Achievement.ClaimState.claimed)
                {
                _readyToClaimList.Add(achievements[j]);
                }
            }
            achievements.Clear();
            achievements = _readyToClaimList;
        
    }
    
    /// <summary>
    /// Reads the stored state, defaulting to 0, and compares the live counter with the target. A
    /// reached tier becomes 1 unless it is 2 (claimed), which is left as it is. A tier below target
    /// is written 0, whatever it held before.
    /// </summary>
    public void AssignValues(Achievements.Achievement achievement)
    {
        achievement.state = (Achievements.Achievement.ClaimState)PlayerPrefs.GetInt(achievement.achievementType.ToString() + achievement.times.ToString(), (int)Achievements.Achievement.ClaimState.notReadyToClaim);

        int timesValue = GetTimesForType(achievement.achievementType);

        if (timesValue >= achievement.times)
        {
            if (achievement.state == Achievements.Achievement.ClaimState.claimed)
            {
                return;
            }
            else
            {
                PlayerPrefs.SetInt(achievement.achievementType.ToString() + achievement.times.ToString(), (int)Achievements.Achievement.ClaimState.readyToclaim);
                achievement.state = (Achievements.Achievement.ClaimState)PlayerPrefs.GetInt(achievement.achievementType.ToString() + achievement.times.ToString(), (int)Achievements.Achievement.ClaimState.notReadyToClaim);
            }
        }
        else if (timesValue < achievement.times)
        {
            PlayerPrefs.SetInt(achievement.achievementType.ToString() + achievement.times.ToString(), (int)Achievements.Achievement.ClaimState.notReadyToClaim);
            achievement.state = (Achievements.Achievement.ClaimState)PlayerPrefs.GetInt(achievement.achievementType.ToString() + achievement.times.ToString(), (int)Achievements.Achievement.ClaimState.notReadyToClaim);
        }
    }


    /// <summary>
    /// Orders by counter over target, highest first: each position i is compared with every later
    /// position and swapped whenever the later one is higher. For percentages 20, 50, 30, i=0 swaps
    /// in 50 to give 50, 20, 30, and i=1 swaps in 30 to give 50, 30, 20. The list is changed in
    /// place and also returned.
    /// </summary>
    List<Achievements.Achievement> SortArrayList(List<Achievements.Achievement> listToSort)
    {

        for (int i = 0; i < listToSort.Count - 1; i++)
        {
            Achievements.Achievement tempAchievement1 = listToSort[i];

            for (int j = i + 1; j < listToSort.Count; j++)
            {
                Achievements.Achievement tempAchievement2 = listToSort[j];

                // Percentages are recomputed from PlayerData for every pair rather than cached.
                int tempTimesValue2 = achievementManager.GetTimesForType(tempAchievement2.achievementType);
                float tempPercentage2 = (float)tempTimesValue2 / (float)tempAchievement2.times * 100.0f;

                int tempTimesValue1 = achievementManager.GetTimesForType(tempAchievement1.achievementType);
                float tempPercentage1 = (float)tempTimesValue1 / (float)tempAchievement1.times * 100.0f;

                // The comparison is strict, so equal percentages are never swapped.
                if (tempPercentage1 < tempPercentage2)
                {

                    Achievements.Achievement temp = tempAchievement1;
                    tempAchievement1 = tempAchievement2;
                    tempAchievement2 = temp;

                    listToSort[i] = tempAchievement1;
                    listToSort[j] = tempAchievement2;
                    Debug.Log("---" + listToSort.Count);
                }
            }
        }

        return listToSort;
    }

    /// <summary>
    /// Maps each type to its PlayerData counter; lastIndex_DonotUse and any other value give 0.
    /// </summary>
    public int GetTimesForType(Achievements.Achievement.AchvievementType achievementType)
    {
        
        int times = 0;

        switch (achievementType)
        {
            case Achievements.Achievement.AchvievementType.Wins:
                times = PlayerData.SharedObject().GetNumberOfWins();
                break;
            case Achievements.Achievement.AchvievementType.PowerUpUseRocket:
                times = PlayerData.SharedObject().GetRocketUseCount();
                break;
            case Achievements.Achievement.AchvievementType.PowerUpUseShield:
                times = PlayerData.SharedObject().GetShieldUseCount();
                break;
            case Achievements.Achievement.AchvievementType.PowerUpUseBoost:
                times = PlayerData.SharedObject().GetBoostUseCount();
                break;
            case Achievements.Achievement.AchvievementType.PowerUpUseBubble:
                times = PlayerData.SharedObject().GetBubbleUseCount();
                break;
            case Achievements.Achievement.AchvievementType.PowerUpUseSmoke:
                times = PlayerData.SharedObject().GetSmokeUseCount();
                break;
            case Achievements.Achievement.AchvievementType.PowerUpUseIceCube:
                times = PlayerData.SharedObject().GetIceCubeUseCount();
                break;
            case Achievements.Achievement.AchvievementType.PowerUpCollectRocket:
                times = PlayerData.SharedObject().GetRocketCollectCount();
                break;
            case Achievements.Achievement.AchvievementType.PowerUpCollectShield:
                times = PlayerData.SharedObject().GetShieldCollectCount();
                break;
            case Achievements.Achievement.AchvievementType.PowerUpCollectBoost:
                times = PlayerData.SharedObject().GetBoostCollectCount();
                break;
            case Achievements.Achievement.AchvievementType.PowerUpCollectBubble:
                times = PlayerData.SharedObject().GetBubbleCollectCount();
                break;
            case Achievements.Achievement.AchvievementType.PowerUpCollectSmoke:
                times = PlayerData.SharedObject().GetSmokeCollectCount();
                break;
            case Achievements.Achievement.AchvievementType.PowerUpCollectIceCube:
                times = PlayerData.SharedObject().GetIceCubeCollectCount();
                break;

            default:
                break;
        }

        return times;
    }
    /// <summary>
    /// Builds the row text from the target, so Wins with 5 gives "Win 5 Races"; unmatched types
    /// return string.Empty.
    /// </summary>
    public string GetDescriptionForType(int times, Achievements.Achievement.AchvievementType achievementType)
    {
        string description = string.Empty;

        switch (achievementType)
        {
            case Achievements.Achievement.AchvievementType.Wins:
                description = "Win " + times + " Races";
                break;
            case Achievements.Achievement.AchvievementType.PowerUpUseRocket:
                description = "Use " + times + " Rockets";
                break;
            case Achievements.Achievement.AchvievementType.PowerUpUseShield:
                description = "Use " + times + " Shields";
                break;
            case Achievements.Achievement.AchvievementType.PowerUpUseBoost:
                description = "Use " + times + " Boosts";
                break;
            case Achievements.Achievement.AchvievementType.PowerUpUseBubble:
                description = "Use " + times + " Bubbles";
                break;
            case Achievements.Achievement.AchvievementType.PowerUpUseSmoke:
                description =  "Use " + times + " Smokes";
                break;
            case Achievements.Achievement.AchvievementType.PowerUpUseIceCube:
                description = "Use " + times + " Ice Cubes";
                break;
            case Achievements.Achievement.AchvievementType.PowerUpCollectRocket:
                description = "Collect " + times + " Rockets";
                break;
            case Achievements.Achievement.AchvievementType.PowerUpCollectShield:
                description = "Collect " + times + " Shields";
                break;
            case Achievements.Achievement.AchvievementType.PowerUpCollectBoost:
                description = "Collect " + times + " Boosts";
                break;
            case Achievements.Achievement.AchvievementType.PowerUpCollectBubble:
                description = "Collect " + times + " Bubbles";
                break;
            case Achievements.Achievement.AchvievementType.PowerUpCollectSmoke:
                description = "Collect " + times + " Smokes";
                break;
            case Achievements.Achievement.AchvievementType.PowerUpCollectIceCube:
                description = "Collect " + times  + " Ice Cubes";
                break;


            default:
                break;
        }

        return description;
    }
}
