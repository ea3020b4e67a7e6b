/*
 * The friends panel. When it first opens it puts one FBFriendEntry row per friend of
 * PlayerData.GetFriendList() under ScrollContent, with no friend picked yet. Its play button races
 * the picked friends online: it does what MenuManager.PlayGameMultiplayer does, playing with friends,
 * and does nothing while no friend is picked.
 */
using UnityEngine;

public class FriendListManager : MonoBehaviour
{
    public GameObject ScrollContent;
    public GameObject scrollItem;

    void Start()
    {
        PlayerData.SharedObject().SelectedFriendList.Clear();
        foreach (FBFriendsData friend in PlayerData.SharedObject().GetFriendList())
        {
            GameObject temp = Instantiate(scrollItem, ScrollContent.transform);
            temp.name = friend.name;
            temp.GetComponent<FBFriendEntry>().PopulateTextItems(friend);
        }
    }

    public void PlayWithFriends()
    {
        if (PlayerData.SharedObject().SelectedFriendList.Count == 0)
        {
            return;
        }
        PlayerData.SharedObject().IsPlayingwithFriend = true;
        gameObject.SetActive(false);
        MenuManager.Instance.PlayGameMultiplayer();
    }
}
