/*
 * Shows a claim panel for an ad reward and, when it is claimed, adds the stored coins or gems to
 * PlayerData. ShowRewardPopup must run first because it records the type and amount that
 * ClaimReward uses. After the claim, the menu or race screen is refreshed and the panel closes.
 */
using UnityEngine.UI;
using UnityEngine;

public class RewardPopup : MonoBehaviour
{
    public Image imageCoin, imageGem;
    public Text quantityText;
    int quantityToAdd;
    AdsManager.AdRewardType rewardToAdd;
    public GameObject claimPanel;

    private void Start()
    {
        claimPanel.SetActive(false);
    }

    public void ShowRewardPopup(AdsManager.AdRewardType rewardType, int quantity)
    {
        // For a reward type other than coins or gems, neither icon is switched and ClaimReward
        // adds nothing.
        if(rewardType == AdsManager.AdRewardType.coins)
        {
            imageCoin.gameObject.SetActive(true);
            imageGem.gameObject.SetActive(false);
        }
        else if(rewardType == AdsManager.AdRewardType.gems)
        {
            imageCoin.gameObject.SetActive(false);
            imageGem.gameObject.SetActive(true);
        }

        quantityText.text = "+" + quantity;

        rewardToAdd = rewardType;
        quantityToAdd = quantity;

        claimPanel.SetActive(true);
    }

    public void ClaimReward()
    {
        switch(rewardToAdd)
        {
            case AdsManager.AdRewardType.coins:
                PlayerData.SharedObject().SetNumberOfCoins(PlayerData.SharedObject().GetNumberOfCoins() + quantityToAdd);
            break;
            case AdsManager.AdRewardType.gems:
                PlayerData.SharedObject().SetNumberOfGems(PlayerData.SharedObject().GetNumberOfGems() + quantityToAdd);
            break;
        }

        // MenuManager is used when both exist; in a race, the player's finishing-board row gains
        // the amount and its ad button is hidden.
        if(MenuManager.Instance)
        {
            MenuManager.Instance.UpdateCoinsAndGemsUI();
			MenuManager.Instance.gemAnim.SetActive(true);
        }
        else if (TarainManager.instance)
        {
            TarainManager.instance.gemAnim.SetActive(true);
            TarainManager.instance.positionManager.playerPanel.UpdateGems(quantityToAdd);
        }

        claimPanel.SetActive(false);
    }
}
