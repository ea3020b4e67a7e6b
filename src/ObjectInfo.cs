/*
 * Tags a scene object with one kind from a fixed list, and on start gives plain platform objects a
 * random chance of gaining a BirdGenerator component.
 */
using UnityEngine;

public class ObjectInfo : MonoBehaviour
{
    /// <summary>
    /// Kinds an object can be tagged with; only platform changes what this class does.
    /// </summary>
    public enum ObjectType
    {
        platform,
        smallPlatform,
        inclinedPlatform,
        declinedPlatform,
        waterPlatform,
        waterPlatformSmall,
        mud,
        conveyerBelt,
        floatingPlatform,
        Cloud,
        FinishLine,
        brokenLeft,
        brokenRight,
        SpeedBreaker,
        FloatingTrigger,
        PowerUpCollactablerocketRandom,
        PowerUpCollactableBubbleTrapRandom,
        PowerUpCollactableSmokeRandom,
        PowerUpCollactableBoosterRandom,
        PowerUpCollactableShieldRandom,
        PowerUpCollactableShield,
        PowerUpCollactableBooster,
        PowerUpCollactableSmoke,
        PowerUpCollactableBubbleTrap,
        PowerUpCollactableRocket,
        Railing,
        Pole,
        FallBlocker,
        PendulumPlatform,
        PendulumPlatformJump,
        coin,
        Gems,
        FloatingTriggerDuck,
        PowerUpCollactableIceRandom,
        PowerUpCollactableIce,
        FallBlocker_Lamba,
        PhoneBooth,
        BusStand,
        firehydrant,
        TrefficCone,
        platform_Jungle,
        smallPlatform_Jungle,
        inclinedPlatform_Jungle,
        declinedPlatform_Jungle,
        waterPlatform_Jungle,
        brokenLeft_Jungle,
        brokenRight_Jungle,
        Tree_Jungle,
        SpeedBreaker_Jungle,
        inclinedBrokenPlatform_Jungle,
        declinedBrokenPlatform_Jungle,
        floatingPlatformJungle,
        woodenBoulderJungle,
    }
    /// <summary>
    /// Public, so Unity serializes it and it can be set per object in the Inspector.
    /// </summary>
    public ObjectType type;

    /// <summary>
    /// Holds the component added in Start; stays null when the roll fails or the type is not
    /// platform.
    /// </summary>
    private BirdGenerator birdGen;

    void Start()
    {
        if(type == ObjectType.platform)
        {
            // Integer Random.Range excludes its max, so it returns 1 to 999; only 1 to 149 pass,
            // 149 of 999 values, about 14.9 percent.
            if(Random.Range(1,1000)<150)
            {
                // Start runs once per component, so at most one generator is added this way.
                birdGen = gameObject.AddComponent<BirdGenerator>();
            }
        }
    }
}
