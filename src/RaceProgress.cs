/*
 * Drives one racer icon on the race progress bar, showing its picture and a player or bot marker
 * and sliding it along the bar.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class RaceProgress : MonoBehaviour {

	public GameObject RaceProgParent;
	public RectTransform iconsRect;
	public Image iconsPic;
	public float width;
    public GameObject playerIcon, botIcon;

	public void SetImage(Sprite _iconsPic)
	{
		gameObject.SetActive(true);
		iconsPic.sprite = _iconsPic;
	}

    public void SetIcon(bool isPlayer)
    {
		print("isplayer: " + isPlayer);
        playerIcon.SetActive(isPlayer);
        botIcon.SetActive(!isPlayer);
    }

	public void SetPosition(float percentage)
	{
		// Maps 0 to 100 percent onto the bar and keeps the icon's y: width 400 and 50 percent put
		// the icon at x = 200.
		iconsRect.anchoredPosition = new Vector2(percentage * (width / 100),iconsRect.anchoredPosition.y);
	}

	void Update()
	{
		width = RaceProgParent.GetComponent<RectTransform>().rect.width;
	}
}
