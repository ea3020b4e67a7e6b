/*
 * A plain serializable record for one achievement tier: its counter type, target count (times),
 * gem reward, description and claim state. ClaimState values 0, 1 and 2 are the integers kept in
 * PlayerPrefs, and the AchvievementType members before lastIndex_DonotUse are the plist keys, read
 * in order.
 */
using UnityEngine;

namespace   Achievements
{


[System.Serializable]
    public class Achievement
{

    public enum AchvievementType
    {
            Wins,
            PowerUpCollectRocket,
            PowerUpCollectShield,
            PowerUpCollectBoost,
            PowerUpCollectBubble,
            PowerUpCollectSmoke,
            PowerUpCollectIceCube,
            PowerUpUseRocket,
            PowerUpUseShield,
            PowerUpUseBoost,
            PowerUpUseBubble,
            PowerUpUseSmoke,
            PowerUpUseIceCube,
            lastIndex_DonotUse,
    }

    public AchvievementType achievementType;
    public  enum ClaimState
    {
        notReadyToClaim,
        readyToclaim,
        claimed,
    }
    public string description;
    public int reward;
    public int times;
    public Achievement.ClaimState state;
}
    }
