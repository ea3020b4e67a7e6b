/*
 * Fetches a leaderboard from NMA2_WebServices and builds a scrollable list of LeaderBoardEntry
 * rows, plus a pinned entry for the current user. Enabling the component subscribes to the score
 * events and calls FetchScores, which shows the loading screen and clears allScores. The
 * completion handler decodes the JSON into allScores and schedules PopulateScrollView, which
 * rebuilds the rows and then fills the user entry through UserEntryPopulate. A failure, or a
 * response without payload.users, shows errorPanel instead. The loading screen also acts as a busy
 * flag, because SwitchList ignores tab changes while it is active.
 */
using System.Collections;
using easy;
using UnityEngine;
using UnityEngine.UI;

public class GetLeaderboardWebService : MonoBehaviour
{

    /// <summary>
    /// Set in Awake, so when there are several instances, Instance returns the one awakened last.
    /// </summary>
    static GetLeaderboardWebService instance;
    public RectTransform contentRect;
    public GameObject ScrollContent;
    public ScrollRect scrollview;
    public GameObject scrollItem;
    public LeaderBoardEntry userEntry;
    public GameObject HeroicSelected;
    public GameObject Heroic;
    public GameObject LegendarySelected;
    public GameObject Legendary;
    public GameObject loadingScreen;
    public LeaderBoardEntry playerScore;
    public GameObject fBGamePlayPanel;
    public GameObject[] tabButtonHighlight;
    public Text title;
    public GameObject errorPanel;
    private Vector2 defaultPos;
    private Vector2 defaultAnchorMax;
    public ArrayList allScores = new ArrayList();
    public float itemHeight = 0.125f;
    public string flag = "points";
    private string userFBusedIDis = string.Empty;
    private string userFBchangedIDis = string.Empty;

    public static GetLeaderboardWebService Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
        // The starting anchorMax is kept so each PopulateScrollView can reset the content height
        // before growing it again.
        defaultPos = contentRect.anchoredPosition;
        defaultAnchorMax = contentRect.anchorMax;
    }

    void OnDisable()
    {
        // Unsubscribing on disable keeps a disabled or destroyed leaderboard from reacting to
        // later score responses.
        NMA2_WebServices.onGetScoresComplete -= NMA2_WebServices_onGetScoresComplete;
        NMA2_WebServices.onGetScoresFailed -= NMA2_WebServices_onGetScoresFailed;
    }

    void OnEnable()
    {
        // The handlers are attached before FetchScores, so a completion raised by the request
        // finds a listener.
        NMA2_WebServices.onGetScoresComplete += NMA2_WebServices_onGetScoresComplete;
        NMA2_WebServices.onGetScoresFailed += NMA2_WebServices_onGetScoresFailed;
        FetchScores();
    }

    //values from json
    private void NMA2_WebServices_onGetScoresComplete(string response)
    {
        Debug.Log("Response Get Scores = " + response);
        Hashtable responseHash = easy.JSON.JsonDecode(response) as Hashtable;

        // The response must be an object whose "payload" object holds a "users" array. If either
        // key is missing, the error panel replaces the loading screen and nothing is populated.
        if (!responseHash.ContainsKey("payload"))
        {
            errorPanel.SetActive(true);
            loadingScreen.SetActive(false);
            return;
        }
        Hashtable payload = responseHash["payload"] as Hashtable;
        if (!payload.ContainsKey("users"))
        {
            errorPanel.SetActive(true);
            loadingScreen.SetActive(false);
            return;
        }
        ArrayList users = payload["users"] as ArrayList;
        // allScores refers to the same decoded list as users, and PopulateScrollView reads it
        // after the 0.1 s Invoke delay.
        allScores = payload["users"] as ArrayList;

        Invoke("PopulateScrollView", 0.1f);


        foreach (Hashtable hs in users)
        {
            // The cast unboxes, so it succeeds only when the decoder produced a boxed int for this
            // field.
            int scoreX = (int)hs["current_level_total_score"];
            Debug.Log("current_level_total_score = " + scoreX);
        }

        Debug.Log("USERS = " + users.Count);
        scrollview.gameObject.SetActive(true);
        userEntry.gameObject.SetActive(true);
        loadingScreen.SetActive(false);
    }

    //if there is error in json
    private void NMA2_WebServices_onGetScoresFailed(string response)
    {
        errorPanel.SetActive(true);
        loadingScreen.SetActive(false);
    }




    //calling service to get response
    public void FetchScores()
    {
        scrollview.gameObject.SetActive(false);
        userEntry.gameObject.SetActive(false);
        loadingScreen.SetActive(true);
        // Clearing here means a tab switch or a re-enable never mixes old rows with the new
        // response.
        allScores.RemoveRange(0, allScores.Count);
        NMA2_WebServices.Api.GetScores(PlayerData.SharedObject().GetUserId(), PlayerData.SharedObject().GetCurrentGameLevel(), 50);

    }



    //populating list with json response
    public void PopulateScrollView()
    {
        scrollview.gameObject.SetActive(true);
        userEntry.gameObject.SetActive(true);
        loadingScreen.SetActive(false);
        LeaderBoardEntry[] oldScores = contentRect.gameObject.GetComponentsInChildren<LeaderBoardEntry>();
        // check if we have any previous leaderboard entries, wipe those out
        foreach (LeaderBoardEntry oldScore in oldScores)
        {
            // Destroy takes effect at the end of the frame, so the old rows are still children
            // while the new ones are added this frame.
            Destroy(oldScore.gameObject);
        }
       
			// Defaults to the last element. If no row's user_id matches the player, the pinned
			// user entry shows the last element.
			int userIndex = allScores.Count-1;
      
		
		int id = allScores.Count - 1;
		
		// Resetting anchorMax first stops the height from accumulating across refreshes, and each
		// row then adds itemHeight. For example, a default y of 1, itemHeight 0.125 and 9 users
		// give 8 rows and a final y of 2.0.
		contentRect.anchorMax = defaultAnchorMax;
		// The loop stops before the last element, so that element gets no row of its own.
		for (int i = 0; i < allScores.Count - 1; i++)
			{
				Vector2 anchorPos = new Vector2(contentRect.anchorMax.x, contentRect.anchorMax.y + itemHeight);
				contentRect.anchorMax = anchorPos;

				GameObject temp = Instantiate(scrollItem);
            Hashtable val = allScores[i] as Hashtable;
				string points = val["current_level_total_score"].ToString();
				int rank = int.Parse(val["current_level_rank"].ToString());
				// A rank below 1 is replaced by the list position, so a rank of 0 at index 2 is
				// shown as 3.
				if (rank < 1)
				{
					rank = i + 1;
				}
				string name = (string)val["user_name"];
				int playerId = -1;
				bool isItPlayer = false;
				// Other players get a random picture index from 0 to 3, since the int overload
				// excludes 4. The player's own row uses their current character instead.
				int currentCharray = Random.Range(0, 4);
				if(val["user_id"].ToString().Equals(PlayerData.SharedObject().GetUserId()))
				{
            userIndex = i;
					isItPlayer = true;
					currentCharray = PlayerData.SharedObject().GetCurrentCharacter();
				}
				temp.GetComponent<LeaderBoardEntry>().PopulateTextItems(rank.ToString(),name,points,currentCharray,isItPlayer);

				// Setting parent this way keeps the world scale, so localScale is reset to 1
				// afterwards.
				temp.transform.parent = ScrollContent.transform;
				temp.transform.localScale = new Vector3(1, 1, 1);

			}



        // Scrolls to the top, and the scrollbar, when present, is set to 1 to match.
        scrollview.normalizedPosition = new Vector2(0f, 1f);
        if (scrollview.gameObject.GetComponentInChildren<Scrollbar>())
        {

            scrollview.gameObject.GetComponentInChildren<Scrollbar>().value = 1;


        }

			UserEntryPopulate (userIndex);
    }



    /// <summary>
    /// Fills the pinned userEntry from allScores[index] with the same rank fallback as the rows. It
    /// always marks the entry as the player and uses their current character.
    /// </summary>
    void UserEntryPopulate(int  index)
    {
        Hashtable val = allScores[index] as Hashtable;
        string points = val["current_level_total_score"].ToString();
        string name = (string)val["user_name"];
        int rank = int.Parse(val["current_level_rank"].ToString());

        if (rank < 1)
        {
            rank = index + 1;
        }
        userEntry.PopulateTextItems(rank.ToString(), name, points, PlayerData.SharedObject().GetCurrentCharacter(), true);
    }
    /// <summary>
    /// Sorts allScores ascending by an int "rank" key using pairwise swaps. value1 tracks the
    /// current slot, so after each inner loop, position i holds the smallest rank. For example,
    /// ranks 5,3,1 become 3,5,1 and then 1,5,3 on the first pass. Entries need int "rank" values
    /// like the ones LoadDummyData adds.
    /// </summary>
    void SortArrayList()
    {
        for (int i = 0; i < allScores.Count - 1; i++)
        {
            Hashtable value1 = allScores[i] as Hashtable;
            for (int j = i + 1; j < allScores.Count; j++)
            {

                Hashtable value2 = allScores[j] as Hashtable;

                if ((int)value2["rank"] < (int)value1["rank"])
                {
                    Hashtable temp = new Hashtable();
                    temp = value1;
                    value1 = value2;
                    value2 = temp;
					
                    allScores[i] = value1;
                    allScores[j] = value2;

                    Debug.Log("Length is Now: " + allScores.Count);
                }
            }
        }
    }

    /// <summary>
    /// Appends five sample entries with ranks 5, 3, 1, 2 and 4 under the name, rank and points
    /// keys.
    /// </summary>
    void LoadDummyData()
    {

        Hashtable temp = new Hashtable();
        temp.Add("name", "sample player");
        temp.Add("rank",5);
        temp.Add("points", 121);
        allScores.Add(temp);

        Hashtable temp1 = new Hashtable();
        temp1.Add("name", "sample player");
        temp1.Add("rank", 3);
        temp1.Add("points", 121);
        allScores.Add(temp1);
        Hashtable temp2 = new Hashtable();
        temp2.Add("name", "sample player");
        temp2.Add("rank", 1);
        temp2.Add("points", 121);
        allScores.Add(temp2);
        Hashtable temp3 = new Hashtable();
        temp3.Add("name", "sample player");
        temp3.Add("rank", 2);
        temp3.Add("points", 121);
        allScores.Add(temp3);
        Hashtable temp4 = new Hashtable();
        temp4.Add("name", "sample player");
        temp4.Add("rank", 4);
        temp4.Add("points", 121);
        allScores.Add(temp4);
    }

    public void ShowFBGamePlayPanel()
    {
        fBGamePlayPanel.SetActive(true);
    }

    public void HideFBGamePlayPanel()
    {
        fBGamePlayPanel.SetActive(false);
    }

    /// <summary>
    /// Maps a tab index to a stat key and a title, and any index outside 0 to 5 falls back to
    /// "points". It returns early while loading. After setting the title, it also returns without
    /// refetching if the key did not change.
    /// </summary>
    public void SwitchList(int tabValue)
    {
        if (loadingScreen.activeSelf)
        {
            return;
        }

        string temp = flag;
        switch (tabValue)
        {
            case 0:
                flag = "points";
                title.text = "High Scores";
                break;

            case 1:
                flag = "totalTimePlayed";
                title.text = "Time Played";

                break;

            case 2:
                flag = "accuracy";
                title.text = "Accuracy";
                break;

            case 3:
                flag = "longestShotDistance";
                title.text = "Longest Shot";
                break;

            case 4:
                flag = "totalHeadKills";
                title.text = "Headshots";
                break;

            case 5:
                flag = "totalKills";
                title.text = "Total Kills";
                break;
            default:

                flag = "points";
                title.text = "High Scores";
                break;
        }

        if (temp == flag)
        {
            return;
        }


        // Turns off every tab highlight so that only the chosen tab's highlight stays on.
        for (int i = 0; i < tabButtonHighlight.Length; i++)
        {
            tabButtonHighlight[i].SetActive(false);
        }
        tabButtonHighlight[tabValue].SetActive(true);

        FetchScores();

    }

    /// <summary>
    /// Splits seconds into hours, minutes and seconds and pads each to two digits. For example,
    /// 3725 gives 1, 2 and 5 and returns 01:02:05. Hours of 100 or more print with all their
    /// digits.
    /// </summary>
    string SecondsToTimeFormat(int seconds)
    {
        int minutes = seconds / 60;
        seconds = seconds % 60;

        int hours = minutes / 60;
        minutes = minutes % 60;

        string secs, mins, hrs;
        if (seconds < 10)
        {
            secs = "0" + seconds;
        }
        else
        {
            secs = seconds + "";
        }
        if (minutes < 10)
        {
            mins = "0" + minutes;
        }
        else
        {
            mins = minutes + "";
        }
        if (hours < 10)
        {
            hrs = "0" + hours;
        }
        else
        {
            hrs = hours + "";
        }
        return hrs + ":" + mins + ":" + secs;
    }
}
