/*
 * Loads the achievement tiers from the AchievementsConfiguration plist in Resources during Awake
 * and hands them to the AchievementManager on the same GameObject. The tiers are parsed into one
 * list per type, then interleaved into a single list so the first tier of every type comes before
 * any second tier. testList receives a second interleaved list that holds the same Achievement
 * objects.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementDetails : MonoBehaviour {

    AchievementManager achievementManager;
    public List<Achievements.Achievement> testList = new List<Achievements.Achievement>();
    void Awake()
    {
        achievementManager = GetComponent<AchievementManager>();
        ReadDataFromPlist();
    }
    public void ReadDataFromPlist()
    {
        Hashtable resultsHT = new Hashtable();


        TextAsset Tasset = (TextAsset)Resources.Load("plists/AchievementsConfiguration");


        if (PlistManager.ParsePListFile(Tasset.text, ref resultsHT))
        {


            Hashtable achivementDictionaryInPlist = (resultsHT["Achievements"] as Hashtable);

            List<List<Achievements.Achievement>> _achievementTable = new List<List<Achievements.Achievement>>();

            // Walks every type before lastIndex_DonotUse. Each type name must be a key in the
            // Achievements dictionary holding an array, because a missing key yields null and the
            // foreach then throws.
            for (int i = 0; i < (int)Achievements.Achievement.AchvievementType.lastIndex_DonotUse; i++)
            {
                string typeKey = ((Achievements.Achievement.AchvievementType)i).ToString();
                ArrayList achvementDetails = achivementDictionaryInPlist[typeKey] as ArrayList;

                List<Achievements.Achievement> _tableList = new List<Achievements.Achievement>();
                foreach (Hashtable tableItem in achvementDetails)
                {
                    Achievements.Achievement Achievement = new Achievements.Achievement();
                    
                    Achievement.achievementType = (Achievements.Achievement.AchvievementType)Enum.Parse(typeof(Achievements.Achievement.AchvievementType), (string)tableItem["achievementType"]);
                    Achievement.description = (string)tableItem["description"];
                    // reward and times are stored as strings in the plist, and int.Parse throws on
                    // anything that is not a whole number.
                    Achievement.reward = int.Parse((string)tableItem["reward"]);
                    Achievement.times = int.Parse((string)tableItem["times"]);
                    

                    _tableList.Add(Achievement);
                }
                _achievementTable.Add(_tableList);
            }

            
            achievementManager.achievements.Clear();
            achievementManager.achievements = Decode2DAchievementsTo1D(_achievementTable);
            testList.Clear();
            testList = Decode2DAchievementsTo1D(_achievementTable);

        }
        else
        {
            Debug.LogError("ERROR LOADING ACHIEVEMENTS PLIST");
        }

     

    }

    /// <summary>
    /// Reads column by column: with lists [A1, A2, A3] and [B1] the result is A1, B1, A2, A3. n is
    /// the length of the longest list, and shorter lists are skipped once their items run out.
    /// </summary>
    public List<Achievements.Achievement> Decode2DAchievementsTo1D(List<List<Achievements.Achievement>> list2D)
    {

        List<Achievements.Achievement> list1D = new List<Achievements.Achievement>();
        int m = list2D.Count;
        int n = 0;

        foreach (List<Achievements.Achievement> list in list2D)
        {
            if (list.Count > n)
            {
                n = list.Count;
            }
        }

        for (int j = 0; j < n; j++)
        {
            for (int i = 0; i < m; i++)
            {
                if (j < list2D[i].Count)
                {
                    list1D.Add(list2D[i][j]);
                }
            }
        }
        return list1D;
    }



}
