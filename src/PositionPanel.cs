/*
 * Fills one finishing-board row with a racer's picture, name, place, coins and gems. On the
 * player's row it also offers a gem-multiplier ad when one is ready. WatchAd passes the stored
 * multiplier and place to TarainManager, and UpdateGems later adds a reward onto the number
 * already shown.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PositionPanel : MonoBehaviour
{
	public Image pic;
	public Text text, position, coins, gems, multiplierText;
	public GameObject adButton;
    public Image backImage;
    public Sprite playerBack, originalBack;
    int _multiplier = 1;

    /// <summary>
    /// Place handed to WatchAd; it stays 4 unless SetData gets the player's row while an ad is
    /// ready.
    /// </summary>
    int pos = 4;

	public void SetData(Sprite _pic, string _text, int _position, int _coins, int _gems, bool isPlayer = false)
	{
		pic.sprite = _pic;
		text.text = _text;
		position.text = _position.ToString();
		coins.text = _coins.ToString();
		gems.text = _gems.ToString();
        if (isPlayer)
        {
			if (AdsManager.Instance && AdsManager.Instance.IncentiveVideoAvailable()) {
				// Every place gets a multiplier of 2 here, so the button reads 2x with Gems on the
				// next line.
				pos = _position;
                if(pos == 1) {
                    _multiplier = 2;
                } else {
                    _multiplier = 2;
                }
                adButton.SetActive(true);
                multiplierText.text = _multiplier + "x\nGems";
            }
            else
                adButton.SetActive(false);
        }
        else { adButton.SetActive(false); }
        if (isPlayer)
        {
            backImage.sprite = playerBack;
        }
        else
        {
            backImage.sprite = originalBack;
        }
	}

	public void SetData(Sprite _pic, string _text)
	{
		pic.sprite = _pic;
		text.text = _text;
	}

	public void WatchAd()
	{
		TarainManager.instance.ShowGemMultiplierAd(_multiplier, pos);
	}

	public void UpdateGems(int _gems, bool showAd = false)
	{
		// Adds to the value read back from the label, so the label must hold a plain integer or
		// int.Parse throws.
		gems.text = (int.Parse(gems.text) + _gems).ToString();

        if (showAd) {
			adButton.SetActive(true);
			multiplierText.text = _multiplier + "x\nGems";
        }else
			adButton.SetActive(false);
	}
}
