/*
 * One Facebook friend of the player, the element type of PlayerData.FriendList.
 */
[System.Serializable]
public class FBFriendsData
{
    public string id;
    public string name;
}
