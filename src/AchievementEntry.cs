/*
 * Drives one row of the achievements list, showing a tier's description, gem reward and progress,
 * and turns the claim button on when the tier is reached. State lives in PlayerPrefs under the
 * type name joined with the target, such as Wins10. AssignValues rewrites that state from the live
 * counter, and statusChecker then picks which widgets show. ClaimReward stores the claimed state,
 * shows the reward popup and adds the gems after a short delay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class AchievementEntry : MonoBehaviour
{
    public Button claimButton;
    public Text achivementName;
    public Text numberOfGems;
    public Slider achievedSlider;
    public Text achievedPercentageText;
    public Image FillArea;



   public Achievements.Achievement achievement;


    public void SetAchievement(Achievements.Achievement achievementObject)
    {
        achievement = achievementObject;
    }

    /// <summary>
    /// Gives the row a placeholder achievement until SetAchievement supplies the shared one. The
    /// slider only displays progress and takes no input.
    /// </summary>
    void Awake()
    {
        achievement = new Achievements.Achievement();
        achievedSlider.interactable = false;
    }

    public void AssignState()
    {
        achievement.state = (Achievements.Achievement.ClaimState)PlayerPrefs.GetInt(achievement.achievementType.ToString() + achievement.times.ToString(), (int)Achievements.Achievement.ClaimState.notReadyToClaim);
    }

    public void AssignValues()
    {
        AssignState();

        int timesValue = AchievementManager.achievementManager.GetTimesForType(achievement.achievementType);

        // For a reached tier, the stored state becomes 1 (readyToclaim) and the button is enabled,
        // unless the tier is already claimed.
        if (achievement.times <= timesValue)
        {
            if (achievement.state == Achievements.Achievement.ClaimState.claimed)
            {
                claimButton.interactable = false;
            }
            else
            {
                claimButton.interactable = true;
                PlayerPrefs.SetInt(achievement.achievementType.ToString() + achievement.times.ToString(), (int)Achievements.Achievement.ClaimState.readyToclaim);
                achievement.state = (Achievements.Achievement.ClaimState)PlayerPrefs.GetInt(achievement.achievementType.ToString() + achievement.times.ToString());
            }

            achievedSlider.value = 100.0f;
            achievedPercentageText.text = "Claimed";
        }
        else if (achievement.times > timesValue)
        {
            // Shows partial progress as a percentage: with times 10 and a counter of 4 the slider
            // reads 40 and the text reads "40%". The cast to int truncates, so 3 of 7 shows "42%".
            achievedSlider.value = (float)timesValue / (float)achievement.times * 100.0f;
            achievedPercentageText.text = ((int)(((float)timesValue / (float)achievement.times) * 100.0f)).ToString() + "%";
            PlayerPrefs.SetInt(achievement.achievementType.ToString() + achievement.times.ToString(), (int)Achievements.Achievement.ClaimState.notReadyToClaim);
            achievement.state = (Achievements.Achievement.ClaimState)PlayerPrefs.GetInt(achievement.achievementType.ToString() + achievement.times.ToString());
        }
        statusChecker();

        achivementName.text = AchievementManager.achievementManager.GetDescriptionForType(achievement.times, achievement.achievementType);
        numberOfGems.text = achievement.reward.ToString();

    }
  
    /// <summary>
    /// Ready tiers show only the claim button. Other tiers show the slider and percentage, and
    /// claimed tiers also hide the slider fill by setting its alpha to zero.
    /// </summary>
    void statusChecker()
    {
        switch (achievement.state)
        {
            case Achievements.Achievement.ClaimState.notReadyToClaim:
                claimButton.gameObject.SetActive(false);
                achievedSlider.gameObject.SetActive(true);
                achievedPercentageText.gameObject.SetActive(true);
                break;
            case Achievements.Achievement.ClaimState.readyToclaim:
                claimButton.gameObject.SetActive(true);
                achievedSlider.gameObject.SetActive(false);
                achievedPercentageText.gameObject.SetActive(false);
                break;
            case Achievements.Achievement.ClaimState.claimed:
                claimButton.gameObject.SetActive(false);
                achievedSlider.gameObject.SetActive(true);
                FillArea.color = new Color(FillArea.color.r, FillArea.color.g, FillArea.color.b, 0.0f);
                achievedPercentageText.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The state is saved as 2 (claimed) at once. The achievement object is the same one held in
    /// the manager's list, so its state changes there too.
    /// </summary>
    public void ClaimReward()
    {

        AchievementManager.achievementManager.achievementPopUp.SetActive(true);
        
        AchievementManager.achievementManager.rewardText.text = achievement.reward.ToString();
        PlayerPrefs.SetInt(achievement.achievementType.ToString() + achievement.times.ToString(), (int)Achievements.Achievement.ClaimState.claimed);
            achievement.state = (Achievements.Achievement.ClaimState)PlayerPrefs.GetInt(achievement.achievementType.ToString() + achievement.times.ToString(), (int)Achievements.Achievement.ClaimState.notReadyToClaim);
        StartCoroutine(SetRewardAndClosePopUPView());

      
    }
    /// <summary>
    /// Waits one frame, then refreshes the widgets and starts the gem animation. After 0.8 seconds
    /// it adds the reward to PlayerData's gems and updates GemText, and after one more second it
    /// hides the popup.
    /// </summary>
    IEnumerator SetRewardAndClosePopUPView()
    {
        yield return new WaitForSeconds(0);
        statusChecker();
        MenuManager.Instance.gemAnim.SetActive(true);
        yield return new WaitForSeconds(0.8f);
        PlayerData.SharedObject().SetNumberOfGems(PlayerData.SharedObject().GetNumberOfGems() + achievement.reward);
        AchievementManager.achievementManager.GemText.text = PlayerData.SharedObject().GetNumberOfGems().ToString();
        yield return new WaitForSeconds(1);
        AchievementManager.achievementManager.achievementPopUp.SetActive(false);
    }
}
