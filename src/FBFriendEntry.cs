/*
 * One row of the friends panel: the friend's name, and a mark while the friend is picked for the
 * race. A tap on the row picks or unpicks the friend, keeping the Facebook id in
 * PlayerData.SelectedFriendList.
 */
using UnityEngine;
using UnityEngine.UI;

public class FBFriendEntry : MonoBehaviour
{
    public Text nameText;
    public GameObject selectedMark;

    string friendId;

    public void PopulateTextItems(FBFriendsData friend)
    {
        friendId = friend.id;
        nameText.text = friend.name;
        selectedMark.SetActive(false);
    }

    public void SelectFriend()
    {
        if (PlayerData.SharedObject().SelectedFriendList.Contains(friendId))
        {
            PlayerData.SharedObject().SelectedFriendList.Remove(friendId);
        }
        else
        {
            PlayerData.SharedObject().SelectedFriendList.Add(friendId);
        }
        selectedMark.SetActive(PlayerData.SharedObject().SelectedFriendList.Contains(friendId));
    }
}
