/*
 * Fills one leaderboard row's rank, name and score texts, picks a character picture by index, and
 * swaps the background sprite to mark the player's own row.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoardEntry : MonoBehaviour
{
    public Text rankText;
    public Text nameText;
    public Text scoreText;

    public Image playerImage;
    public Image backImage;
    public Sprite playerBack;
    public Sprite originalBack;

    public Sprite[] pictures;

    public void PopulateTextItems(string rank, string name, string score,int playerId = 0, bool isPlayer = false)
    {

        // Names over 17 characters are cut to 14 plus an ellipsis, 17 in all, so a 20-character
        // name shows only its first 14.
        if(name.Length > 17)
        {
            name = name.Substring(0, 14)+"...";
        }
        rankText.text = rank;
        nameText.text = name;
        scoreText.text = score;

        Debug.Log("PLAYER-ID:" + playerId);
        // The picture changes only when an image is assigned and the index is below the array
        // length.
        if (playerImage && playerId < pictures.Length)
        {
            playerImage.sprite = pictures[playerId];
        }

        if (isPlayer)
        {
            backImage.sprite = playerBack;
        }
        else
        {
            backImage.sprite = originalBack;
        }
    }
}
