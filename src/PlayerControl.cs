/*
 * Drives one racer, whether a local human, a networked human or a bot. Awake sets fixed speed
 * values and, for the local human, wires the on-screen buttons. Update runs the start countdown,
 * the status timers, the bots' power-up decisions and the respawn search, while FixedUpdate pushes
 * Speed into the Rigidbody2D and handles falling and jumping. Most effects (boost, shield, bubble,
 * smoke, rocket, ice, shock, the Decline and Inclide tilts) change the shared Speed field and
 * schedule a restore through Invoke, usually ResettoDefault or Revoke, so some effects cancel
 * pending Invokes before adding their own. In multiplayer the controlling client sends actions as
 * Photon RPCs to all clients, which run the same [PunRPC] methods locally. A knockout hides the
 * player while a soul object drifts forward until a raycast finds ground; Respawn then restores
 * the player there and a 1.5 s flicker follows.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Photon;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class PlayerControl : Photon.MonoBehaviour, IPunObservable
{
    
    /// <summary>
    /// Photon RPC that runs on every client when the master client broadcasts it from Awake. It
    /// hands the received countdown value to the scene's CustomOnJoinedInstantiate and sets its
    /// Starttimer flag, and does nothing if the scene has no such object.
    /// </summary>
    [PunRPC]
    public void StartTimer(float time)
    {
        var OnjoinedInstantiate = FindObjectOfType<CustomOnJoinedInstantiate>();

        if (OnjoinedInstantiate != null)
        {
            OnjoinedInstantiate.timer = time;
            OnjoinedInstantiate.Starttimer = true;
        }
    }

    /// <summary>
    /// Seconds of pre-race countdown consumed by Update. Update shows (int)TimerToStartRace on the
    /// signals, so from 4 the display reads 3, 2, 1, 0, and the race starts once the value drops
    /// below zero.
    /// </summary>
    public float TimerToStartRace = 4;
    /// <summary>
    /// Remaining shock time. Shock reloads it from DefaultShocktimer, and Update counts it down
    /// while IsElectrecuted is set.
    /// </summary>
    public float TimeToRevertShock = 1F;
    /// <summary>
    /// Countdown to the next on/off toggle of ShockState during a shock. Update refills it to 0.1
    /// s, so with the 1 s shock set in Awake the overlay blinks about ten times.
    /// </summary>
    public float TimetochangeShockImage = 0.1f;
    /// <summary>
    /// While set, Update keeps pointing the main camera's CustomeSmoothFollow target at this player
    /// and zeroes the ground-distance tracking.
    /// </summary>
    public bool firsttimefall = true;
    /// <summary>
    /// Pairs a power-up kind with the prefab spawned on use and the HUD sprite. availablePowerUps
    /// is indexed by enum value plus one, so index 0 holds None and index 6 holds Ice.
    /// </summary>
    [System.Serializable]
    public class PowerUpClass
    {
        public GameObject PowerUpObject;
        public Sprite powerUpSprite;
        public PowerUps PowerUpType = PowerUps.None;
    }

    /// <summary>
    /// Selects the input and networking path. Player is a local human on keyboard and UI buttons.
    /// For NetworkPlayer, PhotonView.isMine decides which client drives it. Bot is an AI acting
    /// only locally, and NetworkBot is an AI whose actions go out as RPCs.
    /// </summary>
    [System.Serializable]
    public enum PlayerType
    {
        Player,
        NetworkPlayer,
        Bot,
        NetworkBot
    }

    /// <summary>
    /// None is -1, so Rocket through Ice map to 0 through 5. These are the integers cast to and
    /// from PlayerData in Awake and UsePowerUp.
    /// </summary>
    [System.Serializable]
    public enum PowerUps
    {
        None = -1,
        Rocket,
        Shield,
        Booster,
        Bubble,
        Smoke,
        Ice
    }

    /// <summary>
    /// Sets how often a bot obeys a TriggerAction in PerformAction. Rolls run from 1 to 9: Easy
    /// acts on 4 of the 9 values, Medium on 6 and Hard on 8.
    /// </summary>
    [System.Serializable]
    public enum Difficulty
    {
        Easy,
        Medium,
        Hard
    }

    public PlayerType _playerType;

    /// <summary>
    /// Horizontal velocity that UpdateMovement writes into the Rigidbody2D every physics step. All
    /// effects modify this one value, so the last writer wins until its scheduled restore fires.
    /// </summary>
    public float Speed;
    public float JumpForce;

    public Text waiting;

    Animator m_Animator;
    Rigidbody2D m_Body;

    public PhotonView m_PhotonView;

    /// <summary>
    /// Set by OnCollisionStay2D and cleared by OnCollisionExit2D for layer 10 contacts. It gates
    /// ground-distance updates, fall animations and bot jumps.
    /// </summary>
    public bool m_IsGrounded;
    public float lastGroundedY;
    /// <summary>
    /// Written by UpdateGroundDistance while airborne. It holds the distance from the player down
    /// to the first MyLayerMask hit within 175 units.
    /// </summary>
    public float distanceFromGround;
    public bool IsBalloned;
    public bool IsCountingDown;
    public bool IsGameStart;
    /// <summary>
    /// Jumps since the last landing. Jump allows a new jump while this is below 2, which gives one
    /// air jump, and OnCollisionStay2D resets it to 0 on ground once inJump has cleared.
    /// </summary>
    public int Jumpcounter;
    /// <summary>
    /// Delay between finding a respawn point and calling Respawn. It also scales other effects:
    /// InitiateBoost lasts a quarter of it and InitiateDecelerate half.
    /// </summary>
    public float TimetoRespawn;
    public float TimetoRestoreFromSmoke;

    public bool IsElectrecuted;

    public SpriteRenderer ShockState;

    public LayerMask MyLayerMask;

    /// <summary>
    /// Frames the boost wobble holds each pose. Update flips the pose when FrameCounter reaches 0
    /// and refills the counter to 3, so the pose changes every fourth frame.
    /// </summary>
    private int FramesToSkip = 3;
    #region PowerUps
    public bool IsShieldOn, IsPowerBoostOn;

    /// <summary>
    /// shieldtimer and PowerboostTimer count down in Update. The Default fields reload them each
    /// time the effect is activated.
    /// </summary>
    public float shieldtimer;
    public float PowerboostTimer;
    public float DefaultShieldTimer, DefaultPowerBoostTimer;
    public float DefaultShocktimer, DefaultIcedTime;

    public GameObject Shield, BoostEffect, Bubbletrap, RocketBlast, PowerBoost, ThunderEffect,IceEffect;
    #endregion

    #region Speed Control
    /// <summary>
    /// Awake overwrites every speed in these two regions with fixed values, so inspector values do
    /// not survive: default 12, boost 16, slip 6, sprint 4, bubble 2, smoke and rocket 1, ice 0.
    /// </summary>
    public float DefaultSpeed, SlippingSpeed, SprintingSpeed,BubbledSpeed,PowerBoostSpeed,SmokedSpeed,RocketSpeed;
    public float MaxSpeed, MinSpeed, InclinedSpeed, DeclineSpeed, IcedSpeed;
    #endregion

    #region RaceProgress

    public GameObject positionGO; // The Positon GO is used to synchornise the position of the players in multiplayer
    #endregion

    private int FrameCounter;
    private bool Scaleup;
    /// <summary>
    /// Status flags that other hit handlers read as guards. isBubbleHit in particular makes ice,
    /// rocket, smoke and knob hits return early until BubbleLess clears it.
    /// </summary>
    public bool isBubbleHit, isSmokeHit, isSlipHit,isRocketHit,isIceeHit;
    private bool doDuck;
    /// <summary>
    /// Cleared while bubbled or during a respawn, and set again by BubbleLess, Respawn or
    /// RespawnCoroutine. EndRace also clears CanJump.
    /// </summary>
    public bool CanJump = true, CanDuck = true;
    public RaceProgress raceProgress;
    public PowerUpClass currentPowerUp;
    public PowerUpClass[] availablePowerUps;
    public PowerUps startPowerUp;
    public Image powerUpImage;
    public Difficulty _difficulty;
    /// <summary>
    /// Bot jump request. PerformAction sets it and JumpFalse clears it 0.1 s later, so a bot may
    /// jump on each physics step inside that window.
    /// </summary>
    public bool doJump;
    public Transform EyesFront;
    public Transform EyesBack;
    /// <summary>
    /// Raycast results and enemy flags for the bot's power-up aim. Because they are fields, they
    /// keep their last value across frames whenever the matching ray is not cast.
    /// </summary>
    RaycastHit2D hitFront, hitBack;
    bool enemyOnFront, enemyOnBack;
    private Button jumpBtn, duckBtn, powerUpBtn;
    public GameObject BlastFx;
    public bool startRace;

    public Sprite DefaultPowerUpSprite;

    public PositionStage positionStage;

    public CapsuleCollider2D capsuleCollider;
    public bool hasFinished = false;

    public GameObject soul;

    public bool isDead;
    public GameObject bubbleBurstBtn;

    /// <summary>
    /// While interpolate is true, the controlling client sends its position to the other clients
    /// every interpolationTime seconds.
    /// </summary>
    public bool interpolate;
    public float interpolationTime;

    /// <summary>
    /// Respawn state. findRespawnPoint keeps Update's search running, respawnScheduled blocks
    /// repeat respawn starts until the player is restored, found latches the first valid point, and
    /// pos is the search position the soul follows. UsePowerUp also writes pos for its spawn
    /// offsets.
    /// </summary>
    bool findRespawnPoint = false;
    bool respawnScheduled = false;
    public Vector2 respawnPos;
    bool found = false;
    Vector2 pos;

    /// <summary>
    /// True during the post-respawn blink. While it is set, Update moves the player to the
    /// Flickering layer and most hit handlers return early.
    /// </summary>
    public bool flickering = false;
    /// <summary>
    /// While true, UpdateMovement stops writing Speed into the body, so the knockback impulse from
    /// SetTriggerPlayer is not overwritten.
    /// </summary>
    bool isKnobHit = false;
    /// <summary>
    /// Makes the network-loss handling in Update fire only once.
    /// </summary>
    bool disconnected;
    
    void Awake()
    {
        
        print("GameState: " + NMA2GameState.GetInstance().currentGameMode);
        // Each racer that wakes resets the race-end parameters and raceJoined on the shared
        // NMA2GameState.
        NMA2GameState.GetInstance().SetRaceEndParameters(false);
        NMA2GameState.GetInstance().raceJoined = false;
        // Every racer type looks up the HUD power-up image by tag, but PowerUpCollected and
        // UsePowerUp write to it only when this racer is the viewing human.
        powerUpImage = GameObject.FindWithTag("PowerUpImage").GetComponent<Image>();
        // Clears any held power-up before StartPowerUpAssign below applies the starting one.
        currentPowerUp.PowerUpType = PowerUps.None;
        capsuleCollider = GetComponent<CapsuleCollider2D>();

        // Only the local human (Player, or the owned NetworkPlayer) reads the chosen start
        // power-up from PlayerData and wires the on-screen buttons. Other types keep the
        // serialized startPowerUp.
        if (_playerType == PlayerType.Player)
        {
            startPowerUp = (PowerUps)PlayerData.SharedObject().GetPowerUpId();
            StartAssignments();
        }
        else if (_playerType == PlayerType.NetworkPlayer)
        {
            m_PhotonView = GetComponent<PhotonView>();
            if (m_PhotonView.isMine)
            {
                startPowerUp = (PowerUps)PlayerData.SharedObject().GetPowerUpId();
                StartAssignments();
                TarainManager.instance.AssignRaceProgressIcon(gameObject, true);
                // The owned player sits at z -5. Each remote player takes the next value of a
                // shared counter, so remote racers end up at distinct depths.
                transform.position = new Vector3(transform.position.x, transform.position.y, -5);
            }
            else
            {
                TarainManager.instance.AssignRaceProgressIcon(gameObject, false);
                transform.position = new Vector3(transform.position.x, transform.position.y, NMA2GameState.GetInstance().playerCounterLayerforMultiplayer++);

                // When a remote player's object appears on the master client, the master
                // broadcasts its countdown minus one to all clients through StartTimer. For
                // example, a timer of 7 becomes 6 everywhere, including on the master itself.
                if (PhotonNetwork.isMasterClient)
                {
                    var OnjoinedInstantiate = FindObjectOfType<CustomOnJoinedInstantiate>();
                    if (OnjoinedInstantiate != null)
                    {
                        m_PhotonView.RPC("StartTimer", PhotonTargets.All,OnjoinedInstantiate.timer-1);
                    }
                }
            }
        }
        else if (_playerType == PlayerType.NetworkBot)
        {
            m_PhotonView = GetComponent<PhotonView>();
            TarainManager.instance.AssignRaceProgressIcon(gameObject, false);
        }
        
        // Runs for every type, so bots also start out holding their startPowerUp.
        StartPowerUpAssign();
        MaxSpeed = 16;
        MinSpeed = 0;
        DefaultSpeed = 12;
        SlippingSpeed = 6;
        SprintingSpeed = 4;
        InclinedSpeed = 4;
        DeclineSpeed = 4;
        PowerBoostSpeed = 16;
        SmokedSpeed = 1;
        RocketSpeed = 1;
        BubbledSpeed = 2;
        IcedSpeed = 0;
        // One second each for shocks and smoke slowdowns.
        DefaultShocktimer = 1;
        TimetoRestoreFromSmoke = 1;
        m_Animator = GetComponent<Animator>();
        m_Body = GetComponent<Rigidbody2D>();

        // Starts in front of other sprites. InitiateRespawn moves the player behind them while
        // sinking.
        ChangeSortingLayer(true);
        // With IsGameStart set, Update runs the countdown branch as soon as IsCountingDown is set.
        IsGameStart = true;
        shieldtimer = DefaultShieldTimer;
      
        // Looked up only when the inspector left it empty. EndRace needs it for podium placement.
        if (!positionStage)
        {
            positionStage = GameObject.FindWithTag("PositionStage").GetComponent<PositionStage>();
        }

        // In any networked mode, the controlling client starts the position broadcast 3.5 s after
        // spawning.
        if(NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
        {
            if (m_PhotonView.isMine)
            {
                Invoke("InterpolateInvoke",3.5f);
            }
        }

    }

    /// <summary>
    /// Invoke target, needed because Invoke calls a method by name and cannot start a coroutine
    /// with an argument.
    /// </summary>
    void InterpolateInvoke()
    {
        StartCoroutine(InterPolateRoutine(interpolationTime));
    }

    /// <summary>
    /// The loop checks interpolate, waits, then sends x and y to the other clients. Clearing
    /// interpolate therefore stops the broadcast after at most one more message, and a false value
    /// at start sends nothing.
    /// </summary>
    IEnumerator InterPolateRoutine(float secs)
    {
        while(interpolate)
        {
            yield return new WaitForSeconds(secs);
            print("InterPolateDetection");
            m_PhotonView.RPC("InterPolatePosition", PhotonTargets.Others, (Vector2)transform.position);
        }
    }

    /// <summary>
    /// Remote copies snap to the sender's x and y but keep their own z, which preserves the
    /// per-player depth set in Awake.
    /// </summary>
    [PunRPC]
    void InterPolatePosition(Vector2 currentPos)
    {
        transform.position = new Vector3(currentPos.x, currentPos.y, transform.position.z);
    }

    /// <summary>
    /// Each owner sends this when its countdown ends. On every client it writes the owner's user
    /// name through the Position component on positionGO.
    /// </summary>
    [PunRPC]
    void SyncName(string PlayerName)
    {
        positionGO.GetComponent<Position>().name= PlayerName;
    }

    /// <summary>
    /// Wires the local human's controls. The camera gets the soul transform, and jump fires on
    /// pointer down. Duck uses two EventTrigger components for press and release, so the player
    /// stays ducked while the button is held. Each call adds new components and listeners, so a
    /// second call would fire every action twice per press.
    /// </summary>
    public void StartAssignments()
    {
        Camera.main.GetComponent<CustomeSmoothFollow>().Soul = soul.transform; 

        jumpBtn = GameObject.FindWithTag("JumpButton").GetComponent<Button>();
        duckBtn = GameObject.FindWithTag("DuckButton").GetComponent<Button>();
        powerUpBtn = GameObject.FindWithTag("PowerUpButton").GetComponent<Button>();

        EventTrigger jumpTrigger = jumpBtn.gameObject.AddComponent<EventTrigger>();
        var jumpEntry = new EventTrigger.Entry();
        jumpEntry.eventID = EventTriggerType.PointerDown;
        jumpEntry.callback.AddListener((e) => { Jump(); });
        jumpTrigger.triggers.Add(jumpEntry);

        //The Following events controll the ducking
        EventTrigger duckDownTrigger = duckBtn.gameObject.AddComponent<EventTrigger>();
        var duckDown = new EventTrigger.Entry();
        duckDown.eventID = EventTriggerType.PointerDown;
        duckDown.callback.AddListener((e) => { duck(true); });
        duckDownTrigger.triggers.Add(duckDown);

        EventTrigger duckUpTrigger = duckBtn.gameObject.AddComponent<EventTrigger>();
        var duckup = new EventTrigger.Entry();
        duckup.eventID = EventTriggerType.PointerUp;
        duckup.callback.AddListener((e) => { duck(false); });
        duckUpTrigger.triggers.Add(duckup);

        powerUpBtn.onClick.AddListener(() => { UsePowerUp(); });
    }

    /// <summary>
    /// Maps startPowerUp to availablePowerUps at enum value plus one. None, Shield and Booster use
    /// the sprite-only overload, which also raises PlayerData's collect count for Shield and
    /// Booster. Rocket, Bubble, Smoke and Ice use the overload that stores the prefab but counts
    /// nothing.
    /// </summary>
    public void StartPowerUpAssign()
    {
        //Assign the power up at the start of the race
        switch (startPowerUp)
        {
            case PowerUps.None:
                PowerUpCollected(PowerUps.None, availablePowerUps[0].powerUpSprite);
                break;
            case PowerUps.Rocket:
                PowerUpCollected(PowerUps.Rocket, availablePowerUps[1].PowerUpObject, availablePowerUps[1].powerUpSprite);
                break;
            case PowerUps.Shield:
                PowerUpCollected(PowerUps.Shield, availablePowerUps[2].powerUpSprite);
                break;
            case PowerUps.Booster:
                PowerUpCollected(PowerUps.Booster, availablePowerUps[3].powerUpSprite);
                break;
            case PowerUps.Bubble:
                PowerUpCollected(PowerUps.Bubble, availablePowerUps[4].PowerUpObject, availablePowerUps[4].powerUpSprite);
                break;
            case PowerUps.Smoke:
                PowerUpCollected(PowerUps.Smoke, availablePowerUps[5].PowerUpObject, availablePowerUps[5].powerUpSprite);
                break;
            case PowerUps.Ice:
                PowerUpCollected(PowerUps.Ice, availablePowerUps[6].PowerUpObject, availablePowerUps[6].powerUpSprite);
                break;
        }
    }

    /// <summary>
    /// Stores the kind and the prefab that UsePowerUp will spawn, without touching PlayerData
    /// counts. The HUD icon is swapped in with a DOTween shake only on the client that shows this
    /// human's HUD.
    /// </summary>
    public void PowerUpCollected(PowerUps _powerUpType, GameObject _powerUpObject, Sprite _powerUpSprite)
    {
        currentPowerUp.PowerUpType = _powerUpType;
        currentPowerUp.PowerUpObject = _powerUpObject;

        if (_playerType == PlayerType.Player)
        {
            powerUpImage.sprite = _powerUpSprite;
            powerUpImage.enabled = true;
            powerUpImage.transform.DOShakeScale(0.5f, 2, 3, 1);
        }
        else if (_playerType == PlayerType.NetworkPlayer && m_PhotonView.isMine)
        {
            powerUpImage.sprite = _powerUpSprite;
            powerUpImage.enabled = true;
            powerUpImage.transform.DOShakeScale(0.5f, 2, 3, 1);
        }
    }

    /// <summary>
    /// Sprite-only variant. It keeps the previous PowerUpObject, raises the PlayerData collect
    /// statistic for the new kind (None raises nothing), then updates the HUD like the other
    /// overload.
    /// </summary>
    public void PowerUpCollected(PowerUps _powerUpType, Sprite _powerUpSprite)
    {
        currentPowerUp.PowerUpType = _powerUpType;

        switch (currentPowerUp.PowerUpType)
        {
            case PowerUps.Booster:
                PlayerData.SharedObject().SetBoostCollectCount();
                break;
            case PowerUps.Bubble:
                PlayerData.SharedObject().SetBubbleCollectCount();
                break;
            case PowerUps.Rocket:
                PlayerData.SharedObject().SetRocketCollectCount();
                break;
            case PowerUps.Shield:
                PlayerData.SharedObject().SetShieldCollectCount();
                break;
            case PowerUps.Smoke:
                PlayerData.SharedObject().SetSmokeCollectCount();
                break;
            case PowerUps.Ice:
                PlayerData.SharedObject().SetIceCubeCollectCount();
                break;
        }

        if (_playerType == PlayerType.Player)
        {
            powerUpImage.sprite = _powerUpSprite;
            powerUpImage.enabled = true;
            powerUpImage.transform.DOShakeScale(0.5f, 2, 3, 1);
        }
        else if (_playerType == PlayerType.NetworkPlayer && m_PhotonView.isMine)
        {
            powerUpImage.sprite = _powerUpSprite;
            powerUpImage.enabled = true;
            powerUpImage.transform.DOShakeScale(0.5f, 2, 3, 1);
        }

    }
    /// <summary>
    /// Same dispatch as UsePowerUp, but without the playerControlsEnabled gate, without use-count
    /// statistics and without writing the PlayerData power-up id afterwards.
    /// </summary>
    public void UsePowerUpTutorial()
    {
        Debug.Log("UsePowerUp()");

        if (_playerType == PlayerType.Player)
        {
            powerUpImage.sprite = DefaultPowerUpSprite;
        }

        if (_playerType == PlayerType.NetworkPlayer && m_PhotonView.isMine)
        {
            powerUpImage.sprite = DefaultPowerUpSprite;
        }


        switch (currentPowerUp.PowerUpType)
        {
            case PowerUps.Booster:
                if (_playerType == PlayerType.NetworkPlayer || _playerType == PlayerType.NetworkBot)
                {
                    m_PhotonView.RPC("ActivatePowerBoost", PhotonTargets.All);
                }
                else if (_playerType == PlayerType.Player || _playerType == PlayerType.Bot)
                {
                    ActivatePowerBoost();
                }
                currentPowerUp.PowerUpType = PowerUps.None;
                currentPowerUp.PowerUpObject = null;

                break;
            case PowerUps.Bubble:

                // Bubble spawns 3.15 units behind and 0.14 above. pos is a Vector2, so the Vector3
                // built here loses its z and the instance is placed at z 0.
                pos = new Vector3(transform.position.x - 3.15f, transform.position.y + 0.14f, transform.position.z);

                if (_playerType == PlayerType.NetworkPlayer || _playerType == PlayerType.NetworkBot)
                {
                    if (NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
                    {
                        // Networked copies load a prefab named after the local prefab plus
                        // MultiPlayer, so a prefab X spawns XMultiPlayer. In single-player mode a
                        // network type spawns nothing.
                        PhotonNetwork.Instantiate(currentPowerUp.PowerUpObject.name + "MultiPlayer", pos, Quaternion.identity, 0);
                    }
                }
                else if (_playerType == PlayerType.Player || _playerType == PlayerType.Bot)
                {
                    Instantiate(currentPowerUp.PowerUpObject, pos, Quaternion.identity);
                }

                currentPowerUp.PowerUpType = PowerUps.None;
                currentPowerUp.PowerUpObject = null;

                break;
            case PowerUps.Rocket:

                pos = new Vector3(transform.position.x + 1.5f, transform.position.y + 0.65f, transform.position.z);

                if (_playerType == PlayerType.NetworkPlayer || _playerType == PlayerType.NetworkBot)
                {
                    if (NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
                    {
                        GameObject rocket = PhotonNetwork.Instantiate(currentPowerUp.PowerUpObject.name + "MultiPlayer", pos, Quaternion.identity, 0);
                        rocket.GetComponent<Rocket>().owner = gameObject;
                    }
                    AudioController.instance.fireRocket();
                }
                else if (_playerType == PlayerType.Player || _playerType == PlayerType.Bot)
                {
                    GameObject rocket = Instantiate(currentPowerUp.PowerUpObject, pos, Quaternion.identity);
                    rocket.GetComponent<Rocket>().owner = gameObject;
                    if (_playerType == PlayerType.Player)
                    {
                        AudioController.instance.fireRocket();
                    }

                }
                currentPowerUp.PowerUpType = PowerUps.None;
                currentPowerUp.PowerUpObject = null;

                break;

            case PowerUps.Shield:
                if (_playerType == PlayerType.NetworkPlayer || _playerType == PlayerType.NetworkBot)
                {
                    if (NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
                        m_PhotonView.RPC("ActivateShield", PhotonTargets.All);

                    AudioController.instance.ShieldEquip();
                }
                else if (_playerType == PlayerType.Player || _playerType == PlayerType.Bot)
                {
                    ActivateShield();

                    if (_playerType == PlayerType.Player)
                    {
                        AudioController.instance.ShieldEquip();
                    }
                }
                currentPowerUp.PowerUpType = PowerUps.None;
                currentPowerUp.PowerUpObject = null;

                break;
            case PowerUps.Smoke:

                pos = new Vector3(transform.position.x - 4.0f, transform.position.y + 0.47F, transform.position.z);
                GameObject SmokeInstance = null;
                if (_playerType == PlayerType.NetworkPlayer || _playerType == PlayerType.NetworkBot)
                {
                    if (NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
                    {
                        SmokeInstance = PhotonNetwork.Instantiate(currentPowerUp.PowerUpObject.name + "MultiPlayer", pos, Quaternion.identity, 0);
                    }
                    AudioController.instance.SmokeDeploy();
                }
                else if (_playerType == PlayerType.Player || _playerType == PlayerType.Bot)
                {
                    SmokeInstance = Instantiate(currentPowerUp.PowerUpObject, pos, Quaternion.identity);
                    if (_playerType == PlayerType.Player)
                    {
                        AudioController.instance.SmokeDeploy();
                    }

                }
                if (SmokeInstance != null && SmokeInstance.GetComponent<Smoke>() != null)
                {
                    SmokeInstance.GetComponent<Smoke>().pC = this;
                }

                currentPowerUp.PowerUpType = PowerUps.None;
                currentPowerUp.PowerUpObject = null;

                break;

            case PowerUps.Ice:

                pos = new Vector3(transform.position.x + 1.5f, transform.position.y + 0.65f, transform.position.z);

                if (_playerType == PlayerType.NetworkPlayer || _playerType == PlayerType.NetworkBot)
                {
                    if (NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
                    {
                        GameObject ice = PhotonNetwork.Instantiate(currentPowerUp.PowerUpObject.name + "MultiPlayer", pos, Quaternion.identity, 0);
                        ice.GetComponent<Ice>().owner = gameObject;
                    }
                    AudioController.instance.IceFire();
                }
                else if (_playerType == PlayerType.Player || _playerType == PlayerType.Bot)
                {

                    GameObject ice = Instantiate(currentPowerUp.PowerUpObject, pos, Quaternion.identity);
                    ice.GetComponent<Ice>().owner = gameObject;

                    if (_playerType == PlayerType.Player)
                    {
                        AudioController.instance.IceFire();
                    }
                }

                currentPowerUp.PowerUpType = PowerUps.None;
                currentPowerUp.PowerUpObject = null;

                break;

        }
    }

    /// <summary>
    /// Consumes the held power-up. Humans are blocked while NMA2GameState.playerControlsEnabled is
    /// false; bots never are. Each case spawns or activates its effect, sets the held kind back to
    /// None and adds a PlayerData use count. With None held nothing is spawned, but the HUD sprite
    /// is still reset.
    /// </summary>
    public void UsePowerUp()
    {
        bool canUsePowerUp = false;
        if (_playerType == PlayerType.Bot || _playerType == PlayerType.NetworkBot)
        {
            canUsePowerUp = true;
        }
        else
        {
            canUsePowerUp = NMA2GameState.GetInstance().playerControlsEnabled;
        }

        if (!canUsePowerUp)
        {
            return;
        }

        Debug.Log("UsePowerUp()");

        // Resets the HUD icon before the switch, only on the client that shows this human's HUD.
        if (_playerType == PlayerType.Player)
        {
            powerUpImage.sprite = DefaultPowerUpSprite;
        }

        if (_playerType == PlayerType.NetworkPlayer && m_PhotonView.isMine)
        {
            powerUpImage.sprite = DefaultPowerUpSprite;
        }


        switch (currentPowerUp.PowerUpType)
        {
            case PowerUps.Booster:
                // Network types send ActivatePowerBoost to all clients, this one included, so one
                // call starts the boost everywhere. Local types call it directly.
                if (_playerType == PlayerType.NetworkPlayer || _playerType == PlayerType.NetworkBot)
                {
                    m_PhotonView.RPC("ActivatePowerBoost", PhotonTargets.All);
                }
                else if (_playerType == PlayerType.Player || _playerType == PlayerType.Bot)
                {
                    ActivatePowerBoost();
                }
                currentPowerUp.PowerUpType = PowerUps.None;
                currentPowerUp.PowerUpObject = null;
                PlayerData.SharedObject().SetBoostUseCount();
                break;
            case PowerUps.Bubble:

                // Same rear spawn offset as the tutorial path: 3.15 units behind and 0.14 above.
                pos = new Vector3(transform.position.x - 3.15f, transform.position.y + 0.14f, transform.position.z);

                if (_playerType == PlayerType.NetworkPlayer || _playerType == PlayerType.NetworkBot)
                {
                    if (NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
                    {
                        PhotonNetwork.Instantiate(currentPowerUp.PowerUpObject.name + "MultiPlayer", pos, Quaternion.identity, 0);
                    }
                }
                else if (_playerType == PlayerType.Player || _playerType == PlayerType.Bot)
                {
                    Instantiate(currentPowerUp.PowerUpObject, pos, Quaternion.identity);
                }

                currentPowerUp.PowerUpType = PowerUps.None;
                currentPowerUp.PowerUpObject = null;
                PlayerData.SharedObject().SetBubbleUseCount();
                break;
            case PowerUps.Rocket:

                // Rocket and ice spawn 1.5 units ahead and 0.65 above. owner is set to this
                // racer's GameObject only on the instance returned here.
                pos = new Vector3(transform.position.x + 1.5f, transform.position.y + 0.65f, transform.position.z);

                if (_playerType == PlayerType.NetworkPlayer || _playerType == PlayerType.NetworkBot)
                {
                    if (NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
                    {
                        GameObject rocket = PhotonNetwork.Instantiate(currentPowerUp.PowerUpObject.name + "MultiPlayer", pos, Quaternion.identity, 0);
                        rocket.GetComponent<Rocket>().owner = gameObject;
                    }
                    AudioController.instance.fireRocket();
                }
                else if (_playerType == PlayerType.Player || _playerType == PlayerType.Bot)
                {
                    GameObject rocket = Instantiate(currentPowerUp.PowerUpObject, pos, Quaternion.identity);
                    rocket.GetComponent<Rocket>().owner = gameObject;
                    if (_playerType == PlayerType.Player)
                    {
                        AudioController.instance.fireRocket();
                    }

                }
                currentPowerUp.PowerUpType = PowerUps.None;
                currentPowerUp.PowerUpObject = null;
                PlayerData.SharedObject().SetRocketUseCount();
                break;

            case PowerUps.Shield:
                // In multiplayer the shield turns on through an RPC to all clients, which reloads
                // shieldtimer on each one.
                if (_playerType == PlayerType.NetworkPlayer || _playerType == PlayerType.NetworkBot)
                {
                    if (NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
                        m_PhotonView.RPC("ActivateShield", PhotonTargets.All);

                    AudioController.instance.ShieldEquip();
                }
                else if (_playerType == PlayerType.Player || _playerType == PlayerType.Bot)
                {
                    ActivateShield();

                    if (_playerType == PlayerType.Player)
                    {
                        AudioController.instance.ShieldEquip();
                    }
                }
                currentPowerUp.PowerUpType = PowerUps.None;
                currentPowerUp.PowerUpObject = null;
                PlayerData.SharedObject().SetShieldUseCount();
                break;
            case PowerUps.Smoke:

                // Smoke drops 4 units behind and 0.47 up. When the spawned object has a Smoke
                // component, its pC field is given this controller.
                pos = new Vector3(transform.position.x - 4.0f, transform.position.y + 0.47F, transform.position.z);
                GameObject SmokeInstance = null;
                if (_playerType == PlayerType.NetworkPlayer || _playerType == PlayerType.NetworkBot)
                {
                    if (NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
                    {
                        SmokeInstance = PhotonNetwork.Instantiate(currentPowerUp.PowerUpObject.name + "MultiPlayer", pos, Quaternion.identity, 0);
                    }
                    AudioController.instance.SmokeDeploy();
                }
                else if (_playerType == PlayerType.Player || _playerType == PlayerType.Bot)
                {
                    SmokeInstance = Instantiate(currentPowerUp.PowerUpObject, pos, Quaternion.identity);
                    if (_playerType == PlayerType.Player)
                    {
                        AudioController.instance.SmokeDeploy();
                    }

                }
                if (SmokeInstance != null && SmokeInstance.GetComponent<Smoke>() != null)
                {
                    SmokeInstance.GetComponent<Smoke>().pC = this;
                }

                currentPowerUp.PowerUpType = PowerUps.None;
                currentPowerUp.PowerUpObject = null;
                PlayerData.SharedObject().SetSmokeUseCount();
                break;

            case PowerUps.Ice:

                pos = new Vector3(transform.position.x + 1.5f, transform.position.y + 0.65f, transform.position.z);

                if (_playerType == PlayerType.NetworkPlayer || _playerType == PlayerType.NetworkBot)
                {
                    if (NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
                    {
                        GameObject ice = PhotonNetwork.Instantiate(currentPowerUp.PowerUpObject.name + "MultiPlayer", pos, Quaternion.identity, 0);
                        ice.GetComponent<Ice>().owner = gameObject;
                    }
                    AudioController.instance.IceFire();
                }
                else if (_playerType == PlayerType.Player || _playerType == PlayerType.Bot)
                {

                    GameObject ice = Instantiate(currentPowerUp.PowerUpObject, pos, Quaternion.identity);
                    ice.GetComponent<Ice>().owner = gameObject;

                    if (_playerType == PlayerType.Player)
                    {
                        AudioController.instance.IceFire();
                    }
                }

                currentPowerUp.PowerUpType = PowerUps.None;
                currentPowerUp.PowerUpObject = null;
                PlayerData.SharedObject().SetIceCubeUseCount();
                break;

        }

        // Runs after every call that passes the control gate, even when nothing was held, and
        // writes None as the PlayerData power-up id.
        PlayerData.SharedObject().SetPowerUpId((int)PowerUps.None);
    }

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        
        if (stream.isWriting)
        {

        }
        else if (stream.isReading)
        {

        }
    }

    

    /// <summary>
    /// Stops the racer and reads its place from the child Position component. Places 1 to 3 go to
    /// positionStage, this component is disabled so Update and FixedUpdate stop driving the body,
    /// and the Animator takes root motion. Any other place plays Lose with Speed 0, which
    /// FixedUpdate keeps applying.
    /// </summary>
    public void EndRace()
    {
        Speed = 0;
        CanJump = false;
        int position = GetComponentInChildren<Position>().position;

        if (position >= 1 && position <= 3)
        {
            positionStage.AssignPositions(transform, position);
            GetComponent<PlayerControl>().enabled = false;
            m_Animator.applyRootMotion = true;
            // Runs after the component is disabled, so the DefaultSpeed it restores no longer
            // reaches the body.
            ResettoDefault();
        }
        else
        {
            m_Animator.SetBool("Lose", true);
        }
    }

    /// <summary>
    /// Switches the SpriteRenderer sorting order between 15 (in front) and 1 (behind). It does not
    /// change the sorting layer.
    /// </summary>
    void ChangeSortingLayer(bool isOnfront)
    {
        if (isOnfront)
        {
            GetComponent<SpriteRenderer>().sortingOrder = 15;
        }
        else
        {
            GetComponent<SpriteRenderer>().sortingOrder = 1;
        }
    }

    /// <summary>
    /// Ends the shield immediately and restores the white tint.
    /// </summary>
    void Complete()
    {
        shieldtimer = 0;
        DeactivateShield();
        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
    }
    /// <summary>
    /// Adds SprintingSpeed on top of the current Speed, for example 12 + 4 = 16 from default. It
    /// cancels pending Revoke, ResettoDefault and SprintOffTrigger calls so an earlier effect's
    /// restore cannot end this boost early, then schedules both restores again at TimetoRespawn /
    /// 4.
    /// </summary>
    [PunRPC]
    public void InitiateBoost()
    {
        m_Animator.ResetTrigger("SprintOff");
        m_Animator.SetTrigger("IsSprinting");
        Speed += SprintingSpeed;
        BoostEffect.GetComponent<PlayerboostEffet>().enabled = true;
        CancelInvoke("Revoke");
        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        CancelInvoke("ResettoDefault");
        CancelInvoke("SprintOffTrigger");
        Invoke("ResettoDefault", TimetoRespawn / 4);
        Invoke("SprintOffTrigger", TimetoRespawn / 4);
    }
    public void SprintOffTrigger()
    {
        m_Animator.SetTrigger("SprintOff");
    }

    /// <summary>
    /// A shield or power boost makes the player ignore the slowdown. Otherwise Speed drops by
    /// SlippingSpeed (12 - 6 = 6 from default) until ResettoDefault at TimetoRespawn / 2. Pending
    /// restores are not cancelled, so an earlier one can end the slowdown sooner.
    /// </summary>
    public void InitiateDecelerate()
    {
        if (IsShieldOn|| IsPowerBoostOn)
        {
            return;
        }
        m_Animator.SetTrigger("IsSlipping");
        Speed -= SlippingSpeed;
        Invoke("ResettoDefault", TimetoRespawn / 2);
    }

    /// <summary>
    /// Common restore target for most timed effects. It clears the ice, slip and smoke flags,
    /// returns animator speed, Speed and tint to normal, stops the boost trail and sets
    /// gravityScale to 3. It leaves isRocketHit, isBubbleHit, the shield and the power boost
    /// untouched.
    /// </summary>
    public void ResettoDefault()
    {
        isIceeHit = false;
        IceEffect.SetActive(false);
        m_Animator.speed = 1;
        isSlipHit = false;
        isSmokeHit = false;
        Speed = DefaultSpeed;
        BoostEffect.GetComponent<PlayerboostEffet>().enabled = false;
        m_Body.gravityScale = 3;
        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
    }

    /// <summary>
    /// Starts the knockout-and-respawn sequence. The player sinks behind other sprites with gravity
    /// off at Speed 0.5 while the soul searches for ground from pos. water moves the search start 2
    /// units ahead. Shield and boost are ended through their timers, so Update's normal
    /// deactivation runs, including RPCs.
    /// </summary>
    public void InitiateRespawn(bool water)
    {

        if (respawnScheduled) { return; } else { respawnScheduled = true; } // to prevent multiple calls to this function for the same respawn


        //Stop Ducking
        CanDuck = false;

        // Start sinking Animation
        m_Animator.ResetTrigger("IdleFromSink");
        m_Animator.SetTrigger("IsSinking");

        //Change Layer to stay behind the enteties.
        ChangeSortingLayer(false);

        //Turn Off Gravity
        m_Body.gravityScale = 0;

        // Reduce speed.
        Speed = 0.5f;
        CanJump = false;


        if (!water)
        {
            pos = transform.localPosition;
        }
        else
        {
            pos = new Vector2(transform.localPosition.x + 2, transform.localPosition.y);
        }


        // Only the first call in a sequence starts the search. found is reset so that
        // GetValidRespawnPosition tests for ground again.
        if (!findRespawnPoint)
        {
            findRespawnPoint = true;   
            soul.SetActive(true);  // Respawn Soul is activated it will now fall to find the ground        
                                   //Stop the soul from following the player and follow the soul instead
            if (_playerType == PlayerType.Player)
            {
                Camera.main.GetComponent<CustomeSmoothFollow>().SetSoulFollow(true);
            }
            else if (_playerType == PlayerType.NetworkPlayer && m_PhotonView.isMine)
            {
                Camera.main.GetComponent<CustomeSmoothFollow>().SetSoulFollow(true);
            }
            found = false;
        }


        DisableShieldAndBoost();
    }

    /// <summary>
    /// Knob variant of InitiateRespawn: Speed 0, with no sink animation, sorting change or water
    /// offset. The impulse and trigger collider set by SetTriggerPlayer move the body while the
    /// soul searches from the current position.
    /// </summary>
    public void InitiateRespawnKnob()
    {
        if (respawnScheduled) { return; } else { respawnScheduled = true; }  // to prevent multiple calls to this function for the same respawn

        CanDuck = false;

        //Turn Off Gravity
        m_Body.gravityScale = 0;
        // Reduce speed.

        Speed = 0;

        CanJump = false;

        pos =transform.localPosition;


        if (!findRespawnPoint)
        {
            findRespawnPoint = true;
            soul.SetActive(true);

            if (_playerType == PlayerType.Player)
            {
                Camera.main.GetComponent<CustomeSmoothFollow>().SetSoulFollow(true);
            }
            else if (_playerType == PlayerType.NetworkPlayer && m_PhotonView.isMine)
            {
                Camera.main.GetComponent<CustomeSmoothFollow>().SetSoulFollow(true);
            }
            found = false;
        }

        DisableShieldAndBoost();
    }

    /// <summary>
    /// Returns true once, at the first position with ground below. After that found stays true and
    /// every call returns false until InitiateRespawn or InitiateRespawnKnob clears it.
    /// </summary>
    bool GetValidRespawnPosition(Vector2 newPos)
    {
        if (!found)
        {
            print("Finding");
            found = CheckForGroundBelow(newPos);
            return found;
        }

        return false;
    }
    /// <summary>
    /// Delayed copy of Respawn's restore steps. Unlike Respawn, it leaves the velocity, isDead, the
    /// soul and the camera's soul-follow unchanged.
    /// </summary>
    IEnumerator RespawnCoroutine(float seconds)
    {

        yield return new WaitForSeconds(seconds);


        respawnScheduled = false;
        isKnobHit = false;
        gameObject.transform.position = new Vector3(respawnPos.x, respawnPos.y, transform.position.z);
        ChangeSortingLayer(true);
        m_Body.gravityScale = 2f;
        Speed = DefaultSpeed;
        GetComponent<CapsuleCollider2D>().isTrigger = false;
        CanJump = true;
        CanDuck = true;

        if((_playerType == PlayerType.NetworkPlayer && NMA2GameState.GetInstance().currentGameMode!= NMA2GameState.GameMode.k_SinglePlayer))
        {
            if(m_PhotonView.isMine)
            Camera.main.GetComponent<CustomeSmoothFollow>().stopFollow = false;      
        }
        else if(_playerType == PlayerType.Player)
        {
            Camera.main.GetComponent<CustomeSmoothFollow>().stopFollow = false;    
        }

        m_Animator.SetTrigger("IdleFromSink");

        flickering = true;
        StartCoroutine(RespawnFlicker(10));

    }

    /// <summary>
    /// Invoked from Update TimetoRespawn seconds after the search finds ground. It zeroes the
    /// velocity, hides the soul and puts the player at respawnPos with its z kept. It restores
    /// sorting, gravity 2, Speed, a solid collider and controls, lets the camera follow again and
    /// starts a 10-step flicker.
    /// </summary>
    public void Respawn()
    {
        m_Body.velocity = Vector2.zero;

        isDead = false;

        if (_playerType == PlayerType.Player)
        {
            Camera.main.GetComponent<CustomeSmoothFollow>().SetSoulFollow(false);
        }
        else if (_playerType == PlayerType.NetworkPlayer && m_PhotonView.isMine)
        {
            Camera.main.GetComponent<CustomeSmoothFollow>().SetSoulFollow(false);
        }

        soul.SetActive(false);

        print("Respawned");


        respawnScheduled = false;
        isKnobHit = false;
        gameObject.transform.position = new Vector3(respawnPos.x, respawnPos.y, transform.position.z);
        ChangeSortingLayer(true);
        m_Body.gravityScale = 2f;
        Speed = DefaultSpeed;
        GetComponent<CapsuleCollider2D>().isTrigger = false;
        CanJump = true;
        CanDuck = true;

        if ((_playerType == PlayerType.NetworkPlayer && NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer))
        {
            if (m_PhotonView.isMine)
                Camera.main.GetComponent<CustomeSmoothFollow>().stopFollow = false;
        }
        else if (_playerType == PlayerType.Player)
        {
            Camera.main.GetComponent<CustomeSmoothFollow>().stopFollow = false;
        }

        m_Animator.SetTrigger("IdleFromSink");

        flickering = true;
        StartCoroutine(RespawnFlicker(10));
    }

    /// <summary>
    /// Each step decrements times, waits 0.15 s and toggles the sprite while times is still above
    /// 0. Starting from 10 that gives 9 toggles over 1.5 s, and the final step clears flickering
    /// and shows the sprite whatever the toggle count left.
    /// </summary>
    IEnumerator RespawnFlicker(int times)
    {
        times--;
        yield return new WaitForSeconds(0.15f);

        if(times>0)
        {
            if(GetComponent<SpriteRenderer>().enabled)
            {
                GetComponent<SpriteRenderer>().enabled = false;
            }
            else
            {
                GetComponent<SpriteRenderer>().enabled = true;
            }

            StartCoroutine(RespawnFlicker(times));
        }
        else
        {
            flickering = false;
            GetComponent<SpriteRenderer>().enabled = true;
        }
        
    }

    /// <summary>
    /// Knocks the player out. A non-knob hit always applies, while a knob hit is ignored when
    /// flickering, bubbled or shielded. The collider becomes a trigger so the body falls through
    /// the course, and an impulse of twice the reversed force is applied: force (3, 1) gives (-6,
    /// -2).
    /// </summary>
    public void SetTriggerPlayer(bool isKnob,Vector2 pos, Quaternion rot, Vector2 force)
    {


        if (!isKnob)
        {
            Speed = 0;
        }
        else
        {
            //12 March,changed flickering to also habe a player jump over a knob while flickering.
            //IF player is knob hit while flickering it must jump over the knob instead
            if (flickering) { return; }
            if (isBubbleHit) { return; }
            if (IsShieldOn) { return; }
        }

        isDead = true;
        // isKnobHit is set for both kinds of hit, which stops UpdateMovement until respawn so
        // Speed cannot replace the impulse.
        isKnobHit = true;
        GetComponent<CapsuleCollider2D>().isTrigger = true;
        // Inside this overload pos names the parameter, so this assignment does not reach the
        // field. The respawn methods below set the field themselves.
        pos = transform.localPosition;
        GetComponent<Rigidbody2D>().AddForce(-force*2, ForceMode2D.Impulse);

        if (!isKnob)
        {
            InitiateRespawn(false);
        }
        else
        {
            InitiateRespawnKnob();
        }


        // Freezes the camera on the client that views this player until respawn clears stopFollow.
        if (_playerType == PlayerType.NetworkPlayer && NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
        {
            if (m_PhotonView.isMine)
                Camera.main.GetComponent<CustomeSmoothFollow>().stopFollow = true;
        }
        else if (_playerType == PlayerType.Player)
        {
            Camera.main.GetComponent<CustomeSmoothFollow>().stopFollow = true;
        }
    }

    /// <summary>
    /// Same knockout without an impulse. It also leaves isKnobHit unset, so UpdateMovement keeps
    /// applying Speed: 0.5 after InitiateRespawn, or 0 after InitiateRespawnKnob.
    /// </summary>
    public void SetTriggerPlayer(bool isKnob)
    {


        if (!isKnob)
        {
            Speed = 0;
        }
        else
        {
            //12 March,changed flickering to also habe a player jump over a knob while flickering.
            //IF player is knob hit while flickering it must jump over the knob instead
            if (flickering) { return; }
            if (isBubbleHit) { return; }
            if (IsShieldOn) { return; }
        }

        GetComponent<CapsuleCollider2D>().isTrigger = true;
        pos = transform.localPosition;

        isDead = true;

        if (!isKnob)
        {
            InitiateRespawn(false);
        }
        else
        {
            InitiateRespawnKnob();
        }


        if (_playerType == PlayerType.NetworkPlayer && NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
        {
            if (m_PhotonView.isMine)
                Camera.main.GetComponent<CustomeSmoothFollow>().stopFollow = true;
        }
        else if (_playerType == PlayerType.Player)
        {
            Camera.main.GetComponent<CustomeSmoothFollow>().stopFollow = true;
        }
    }
    /// <summary>
    /// Freezes the player: Speed becomes IcedSpeed (0) and the animation runs at a tenth of normal.
    /// After DefaultIcedTime, StartDefrost plays the thaw animation, and ResettoDefault follows 1.5
    /// s later, so a freeze lasts DefaultIcedTime + 1.5 s. Ignored while bubbled, shielded,
    /// flickering or finished.
    /// </summary>
    [PunRPC]
    public void IceHit()
    {
        if (isBubbleHit) { return; }
        if (IsShieldOn) {return;    }
        if (flickering) { return; }
        if (hasFinished) { return; }

        isIceeHit = true;
        IceEffect.SetActive(true);
        m_Animator.speed = 0.1f;
        Speed = IcedSpeed;
        Invoke("StartDefrost", DefaultIcedTime);

        // The trap sound plays only on the client that views this human.
        if (_playerType == PlayerType.NetworkPlayer && NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
        {
            if(m_PhotonView.isMine)
            AudioController.instance.IceTrap();
        }
        else if(_playerType == PlayerType.Player)
        {
            AudioController.instance.IceTrap();
        }
    }

    public void StartDefrost()
    {
        IceEffect.GetComponent<Animator>().SetTrigger("Defrost");
        Invoke("ResettoDefault", 1.5F);    
    }
    
    /// <summary>
    /// Blacks out the sprite and slows the player to RocketSpeed (1) for 2 s, until Revoke. Pending
    /// ResettoDefault and Revoke calls are cancelled first so an earlier restore cannot lift the
    /// slowdown early. isRocketHit also makes Decline and Inclide ignore slopes meanwhile.
    /// </summary>
    [PunRPC]
    public void RocketHit()
    {
        if (isBubbleHit) { return; }
        if (IsShieldOn) { return; }
        if (flickering) { return; }
        if (hasFinished) { return; }

        
        isSmokeHit = false;
        isRocketHit = true;
        CancelInvoke("ResettoDefault");
        CancelInvoke("Revoke");

        BlastFx.GetComponent<Animator>().ResetTrigger("Blast");
        BlastFx.GetComponent<Animator>().SetTrigger("Blast");
        GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 1);
        Speed = RocketSpeed;
        Invoke("Revoke", 2f);
    }

    /// <summary>
    /// Undoes RocketHit by restoring the tint, the flag and DefaultSpeed.
    /// </summary>
    public void Revoke()
    {
        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        isRocketHit = false;
        Speed = DefaultSpeed;
    }

    #region Powerups

    /// <summary>
    /// Entry point for a bubble hit, guarded by shield, flicker and finish. It locks jump and duck,
    /// cancels smoke and rocket restores, then triggers BaloonHit. In multiplayer only the owner of
    /// a NetworkPlayer sends the RPC, so each client applies it once; a NetworkBot sends it from
    /// whichever client calls this.
    /// </summary>
    [PunRPC]
    public void BubbleHit()
    {
        if (IsShieldOn) { return; }
        if (flickering) { return; }
        if (hasFinished) { return; }
        CanDuck = false;
        CanJump = false;
        isSmokeHit = false;
        isRocketHit = false;
        CancelInvoke("ResettoDefault");
        CancelInvoke("Revoke");
        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);

        if (NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
        {
            if (_playerType == PlayerType.NetworkPlayer)
            {

                if (m_PhotonView.isMine)
                {
                    m_PhotonView.RPC("BaloonHit", PhotonTargets.All);
                }
            }
            else if (_playerType == PlayerType.NetworkBot)
            {
                m_PhotonView.RPC("BaloonHit", PhotonTargets.All);
            }
        }
        else if (_playerType == PlayerType.Player || _playerType== PlayerType.Bot)
        {
            BaloonHit();
        }
    }

    /// <summary>
    /// Slows the player to SmokedSpeed (1) with the slip animation for TimetoRestoreFromSmoke (1
    /// s). The pending ResettoDefault is cancelled and rescheduled, so a repeated smoke hit
    /// restarts the second instead of stacking.
    /// </summary>
    public void SmoketHit()
    {
        if (isBubbleHit) { return; }
        if (IsShieldOn) { return; }
        if (flickering) { return; }
        if (hasFinished) { return; }
        isRocketHit = false;


        if (_playerType == PlayerType.NetworkPlayer && NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
        {
            if (m_PhotonView.isMine) {
                AudioController.instance.SmokeTrap();
            }
        }
        else if (_playerType == PlayerType.Player)
        {
            AudioController.instance.SmokeTrap();
        }
        isSmokeHit = true;
        m_Animator.SetTrigger("IsSlipping");
        Speed = SmokedSpeed;
        CancelInvoke("ResettoDefault");
        Invoke("ResettoDefault", TimetoRestoreFromSmoke);
    }

    /// <summary>
    /// Sets the timers to 0 instead of deactivating directly. On the next frame Update sees them
    /// drop below zero and runs the normal deactivation, including the RPC for network types.
    /// </summary>
    void DisableShieldAndBoost()
    {
        if (IsShieldOn)
        {
            shieldtimer = 0;
        }
        if (IsPowerBoostOn)
        {
            PowerboostTimer = 0;
        }
    }

    #endregion
    // Update is called once per frame
    void Update()
    {
        // On the controlling client, a missing TarainManager.Mine triggers the disconnect handling
        // once.
        if(NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
        {

            if(m_PhotonView.isMine)
            {
                if (TarainManager.instance.Mine == null && !disconnected)
                {
                    TarainManager.instance.DisconnectDueToNetwork();
                    disconnected = true;
                }
            }
        }

        // The soul mirrors pos whenever it is active, so it drifts along the respawn search.
        if (soul.activeSelf)
        {
            soul.transform.position = pos;
        }

        if (findRespawnPoint)
        {
           // To Find the next Valid Respawn point
            pos = Vector2.Lerp(pos, new Vector2(pos.x + 1, pos.y + 1), 10 * Time.deltaTime);

            // At the first valid spot the search stops and Respawn is scheduled. respawnPos keeps
            // only the x and y of the Vector3 built here.
            if(GetValidRespawnPosition(pos))
            {
                respawnPos = new Vector3(pos.x, pos.y, transform.position.z);
                findRespawnPoint = false;
                Invoke("Respawn", TimetoRespawn);
                print("Found");
            }
        }

        // Flickering and shielded players share the Flickering layer, and all others use the
        // players layer.
        if(flickering )
        {
            gameObject.layer = LayerMask.NameToLayer("Flickering");
        }
        else if(IsShieldOn)
        {
            gameObject.layer = LayerMask.NameToLayer("Flickering");
        }
        else
        {
            gameObject.layer = LayerMask.NameToLayer("players");
        }

        // Bot power-up aim. Rocket, Ice and Shield cast a 20-unit ray ahead, while Bubble, Smoke
        // and Shield cast one behind, both from the eye transforms. A Player or Bot tag on the
        // first hit fires UsePowerUp, and Booster is used at once.
        if (_playerType == PlayerType.Bot || _playerType == PlayerType.NetworkBot)
        {
            if (currentPowerUp.PowerUpType != PowerUps.None)
            {
                Debug.DrawRay(EyesFront.position, EyesFront.right * 20);
                
                //Only  these powerups are used in front and so raycast has to be falegged accrodingly
                Debug.DrawRay(EyesBack.position, -EyesBack.right * 20);

                if (currentPowerUp.PowerUpType == PowerUps.Rocket || currentPowerUp.PowerUpType == PowerUps.Shield || currentPowerUp.PowerUpType == PowerUps.Ice)
                {
                    hitFront = Physics2D.Raycast(EyesFront.position, EyesFront.right, 20);
                }
                if (currentPowerUp.PowerUpType == PowerUps.Bubble || currentPowerUp.PowerUpType == PowerUps.Smoke || currentPowerUp.PowerUpType == PowerUps.Shield)
                {
                    hitBack = Physics2D.Raycast(EyesBack.position, -EyesBack.right, 20);
                }

                if (hitFront)
                {
                    if (hitFront.collider.tag == "Player" || hitFront.collider.tag == "Bot")
                    {
                        enemyOnFront = true;
                    }
                    else
                    {
                        enemyOnFront = false;
                    }
                }

                if (hitBack)
                {
                    if (hitBack.collider.tag == "Player" || hitBack.collider.tag == "Bot")
                    {
                        enemyOnBack = true;
                    }
                    else
                    {
                        enemyOnBack = false;
                    }
                }

                if (enemyOnFront)
                {
                    if (currentPowerUp.PowerUpType == PowerUps.Rocket || currentPowerUp.PowerUpType == PowerUps.Shield || currentPowerUp.PowerUpType == PowerUps.Ice)
                    {
                        UsePowerUp();
                    }

                }

                if (enemyOnBack)
                {
                    if (currentPowerUp.PowerUpType == PowerUps.Bubble || currentPowerUp.PowerUpType == PowerUps.Smoke || currentPowerUp.PowerUpType == PowerUps.Shield)
                    {
                        UsePowerUp();
                    }
                }

                //Only  these powerups are used in front and so raycast has to be falegged accrodingly
                if (currentPowerUp.PowerUpType == PowerUps.Bubble || currentPowerUp.PowerUpType == PowerUps.Smoke || currentPowerUp.PowerUpType == PowerUps.Shield)
                {
                    // A second pass repeats the back ray and both checks. After a use in the first
                    // pass the held kind is None, so none of these conditions match.
                    hitBack = Physics2D.Raycast(EyesBack.position, -EyesBack.right, 20);
                }

                if (hitFront)
                {
                    if (hitFront.collider.tag == "Player" || hitFront.collider.tag == "Bot")
                    {
                        enemyOnFront = true;
                    }
                    else
                    {
                        enemyOnFront = false;
                    }
                }

                if (hitBack)
                {
                    if (hitBack.collider.tag == "Player" || hitBack.collider.tag == "Bot")
                    {
                        enemyOnBack = true;
                    }
                    else
                    {
                        enemyOnBack = false;
                    }
                }

                if (enemyOnFront)
                {
                    if (currentPowerUp.PowerUpType == PowerUps.Rocket || currentPowerUp.PowerUpType == PowerUps.Shield || currentPowerUp.PowerUpType == PowerUps.Ice)
                    {
                        UsePowerUp();
                    }

                }

                if (enemyOnBack)
                {
                    if (currentPowerUp.PowerUpType == PowerUps.Bubble || currentPowerUp.PowerUpType == PowerUps.Smoke || currentPowerUp.PowerUpType == PowerUps.Shield)
                    {
                        UsePowerUp();
                    }
                }

                if (currentPowerUp.PowerUpType == PowerUps.Booster)
                {
                    UsePowerUp();
                }

            }
            
            
        }
        else
        {
            // Keyboard controls: Q uses the held power-up, and Down Arrow ducks while held.
            if (currentPowerUp.PowerUpType != PowerUps.None)
            {
                if (Input.GetKeyDown(KeyCode.Q))
                {
                    UsePowerUp();
                }
            }

            if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                doDuck = true;
                duck(doDuck);
            }
            else if (Input.GetKeyUp(KeyCode.DownArrow))
            {
                doDuck = false;
                duck(doDuck);
            }
        }

        if(firsttimefall)
        {
            //Change camera to follow player
            if(_playerType == PlayerType.NetworkPlayer && NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
            {
                if (m_IsGrounded && m_PhotonView.isMine)
                {
                    GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CustomeSmoothFollow>().Target = gameObject.transform;
                    lastGroundedY = transform.position.y;
                    distanceFromGround = 0;
                }
            }
            else if(_playerType == PlayerType.Player &&NMA2GameState.GetInstance().currentGameMode == NMA2GameState.GameMode.k_SinglePlayer)
            {
                GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CustomeSmoothFollow>().Target = gameObject.transform;
                lastGroundedY = transform.position.y;
                distanceFromGround = 0;
            }
            
        }

        if (IsGameStart)
        {
            if (IsCountingDown)
            {
                // Single-player countdown on the Player racer. A TutorialManager, when present,
                // takes the signals instead of TarainManager. At zero every Player-tagged racer
                // gets DefaultSpeed, the beep plays and, outside the tutorial, the bots start.
                if (_playerType == PlayerType.Player && NMA2GameState.GetInstance().currentGameMode == NMA2GameState.GameMode.k_SinglePlayer)
                {
                    if (TimerToStartRace >= 0)
                    {
                        TimerToStartRace -= Time.deltaTime;
                        if(TutorialManager.instance)
                        {
                            print("Tutorial signals");
                            TutorialManager.instance.UpdateSignals((int)TimerToStartRace);
                        }
                        else
                        {
                            TarainManager.instance.UpdateSignals((int)TimerToStartRace);
                        }
                    }
                    else
                    {

                        GameObject[] Players = GameObject.FindGameObjectsWithTag("Player");
                                foreach (GameObject item in Players)
                                {
                                    item.GetComponent<PlayerControl>().Speed = DefaultSpeed;
                                }

                        AudioController.instance.PlayBeepSound(true);
                        IsCountingDown = false;
                        if(TutorialManager.instance)
                        {
                            TutorialManager.instance.HideSignal = true;
                        }
                        else
                        {
                            TarainManager.instance.HideSignal = true;
                            TarainManager.instance.AiBotStartRace(false);
                        }
                        

                        Debug.Log("k_SinglePlayer SetStartRaceParameters");
                        NMA2GameState.GetInstance().SetStartRaceParameters();
                    }

                }
                else //This is the Network player part
                {
                    // Each NetworkPlayer counts down on every client. When it expires the owner
                    // broadcasts its user name, the master client raises event code 1 reliably to
                    // all (once per NetworkPlayer object), and every client starts position
                    // tracking.
                    if (_playerType == PlayerType.NetworkPlayer)
                    {
                        if (TimerToStartRace >= 0)
                        {
                            TimerToStartRace -= Time.deltaTime;
                            TarainManager.instance.UpdateSignals((int)TimerToStartRace);
                        }
                        else
                        {
                            if (m_PhotonView.isMine)
                            {
                                m_PhotonView.RPC("SyncName", PhotonTargets.All, PlayerData.SharedObject().GetUserName());
                            }

                            if (PhotonNetwork.isMasterClient)
                            {
                                byte evCode = 1; // 'evCode' is an event code. 255 is used for My stuff, so you have to use something between 1 and 254

                                bool reliable = true; // If set to true, the other players will definitely receive the data

                                RaiseEventOptions options = new RaiseEventOptions();
                                options.Receivers = ReceiverGroup.All;

                                PhotonNetwork.RaiseEvent(evCode, null, reliable, options);

                            }


                            IsCountingDown = false;
                            TarainManager.instance.StartComputingPosition();
                        }

                    }

                    
                }
            }
        }



        // While shocked, Speed is forced to 0.5 every frame and ShockState blinks every 0.1 s.
        // When TimeToRevertShock runs out, Speed returns to DefaultSpeed. Because Speed is
        // rewritten every frame, other effects cannot change it during a shock.
        if (IsElectrecuted)
        {
            if (TimeToRevertShock > 0)
            {
                Speed = 0.5f;
                if (TimetochangeShockImage < 0)
                {
                    TimetochangeShockImage = 0.1f;
                    if (ShockState.enabled)
                    {
                        ShockState.enabled = false;
                    }
                    else
                    {
                        ShockState.enabled = true;
                    }
                }
                TimetochangeShockImage -= Time.deltaTime;
                TimeToRevertShock -= Time.deltaTime;
            }
            else
            {
                Speed = DefaultSpeed;
                IsElectrecuted = false;
                ShockState.enabled = false;
            }
        }

        // Spins the shield at 5 degrees per second and counts shieldtimer down. On expiry, local
        // types deactivate directly and network types through an RPC from the owner, or from any
        // client for a NetworkBot. IsShieldOn is cleared here as well, so the expiry is handled
        // once.
        if(IsShieldOn)
        {
            if(!Shield.activeSelf)
            {
                Shield.SetActive(true);
            }
            Shield.transform.localEulerAngles += new Vector3(0, 0, 5 * Time.deltaTime);
            shieldtimer -= Time.deltaTime;
            if(shieldtimer<0)
            {
                if(_playerType == PlayerType.Bot || _playerType == PlayerType.Player)
                {
                    DeactivateShield();
                }
                else if (NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
                {
                    if (_playerType == PlayerType.NetworkPlayer)
                    {

                        if (m_PhotonView.isMine)
                        {
                            m_PhotonView.RPC("DeactivateShield", PhotonTargets.All);
                        }
                    }
                    else if (_playerType == PlayerType.NetworkBot)
                    {
                        m_PhotonView.RPC("DeactivateShield", PhotonTargets.All);
                    }
                }
                IsShieldOn = false;
            }
        }

        // In multiplayer only the controlling client measures ground distance for a NetworkPlayer.
        if (_playerType == PlayerType.NetworkPlayer && NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
        {
            if (!m_IsGrounded && m_PhotonView.isMine)
            {
                UpdateGroundDistance();
            }
        }
            
        else if (!m_IsGrounded)
        {
            UpdateGroundDistance();
        }

        // Every fourth frame the boost effect alternates between 0.15 narrower with a -3 degree
        // tilt and its original width with +3. It starts narrower because Scaleup begins false.
        if (IsPowerBoostOn)
        {
            if (FrameCounter == 0)
            {
                FrameCounter = FramesToSkip;
                if (Scaleup)
                {
                    PowerBoost.transform.localScale += new Vector3(0.15f, 0, 0);
                    PowerBoost.transform.localEulerAngles = new Vector3(0, 0, 3);
                    Scaleup = false;
                }
                else
                {
                    PowerBoost.transform.localScale -= new Vector3(0.15f, 0, 0);
                    PowerBoost.transform.localEulerAngles = new Vector3(0, 0, -3);
                    Scaleup = true;
                }
            }
            else
            {
                FrameCounter--;
            }

            if (!PowerBoost.activeSelf)
            {
                PowerBoost.SetActive(true);
            }        

            PowerboostTimer -= Time.deltaTime;
            // On expiry a Bot, or any single-player racer, deactivates directly. In multiplayer
            // the owner, or any client for a NetworkBot, sends the RPC.
            if (PowerboostTimer < 0)
            {
                if (_playerType == PlayerType.Bot)
                {
                    DeactivatePowerBoost();
                }
                else if (NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
                {
                    if (_playerType == PlayerType.NetworkPlayer)
                    {

                        if (m_PhotonView.isMine)
                        {
                            m_PhotonView.RPC("DeactivatePowerBoost", PhotonTargets.All);
                        }
                    }
                    else if (_playerType == PlayerType.NetworkBot)
                    {
                        m_PhotonView.RPC("DeactivatePowerBoost", PhotonTargets.All);
                    }
                }
                else
                {
                    DeactivatePowerBoost();
                }
            }
        }



        // The running animation plays while the absolute horizontal velocity exceeds 0.1.
        UpdateIsRunning();
    }

    /// <summary>
    /// Starts one bot: sets its default speed, ends its countdown and sets the race-start
    /// parameters on the shared game state.
    /// </summary>
    public void BotRaceStart()
    {
        Debug.Log("BotRaceStart SetStartRaceParameters");
        Speed = DefaultSpeed;
        IsCountingDown = false;
        NMA2GameState.GetInstance().SetStartRaceParameters();
    }

    [PunRPC]
    void IsFalling()
    {
        m_Animator.SetTrigger("Isfalling");
    }

    /// <summary>
    /// Applies Speed to the body, then plays the fall animation while airborne and moving down. The
    /// controller of a networked racer sends it as an RPC to all clients on each physics step,
    /// while local types trigger it directly. Jumping is handled last.
    /// </summary>
    void FixedUpdate()
    {
        UpdateMovement();

        if (NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
        {

            if (_playerType == PlayerType.NetworkPlayer)
            {
                if (m_PhotonView.isMine && !m_IsGrounded)
                {
                    if (m_Body.velocity.y < 0)
                    {
                        m_PhotonView.RPC("IsFalling", PhotonTargets.All);
                    }
                }
            }
            else if (_playerType == PlayerType.NetworkBot)
            {
                if (!m_IsGrounded)
                {
                    if (m_Body.velocity.y < 0)
                    {
                        m_PhotonView.RPC("IsFalling", PhotonTargets.All);
                    }
                }
            }
        }
        else if (_playerType == PlayerType.Player || _playerType == PlayerType.Bot)
        {
            if (!m_IsGrounded)
            {
                if (m_Body.velocity.y < 0)
                {
                    IsFalling();
                }
            }
        }
        else 
        {
            if (!m_IsGrounded)
            {
                if (m_Body.velocity.y < 0)
                {
                    m_Animator.SetTrigger("Isfalling");
                }
            }
        }

        UpdateJumping();
    }

    /// <summary>
    /// Entry point for jump input from the UI button and keyboard. A Jumpcounter below 2 allows the
    /// ground jump and one air jump. The counter rises before the jump is sent (0 to 1, then 1 to
    /// 2), after which jumps are refused until landing resets it.
    /// </summary>
    public void Jump() //Public so that this method can be called from the mobile ui button.
    {
        Debug.Log("JUMP");
        bool canAct = false;
        if(_playerType==PlayerType.Bot || _playerType ==PlayerType.NetworkBot)
        {
            canAct = true;
        }
        else
        {
            canAct = NMA2GameState.GetInstance().playerControlsEnabled;
        }

        if(!canAct)
        {
            return;
        }


        if (Jumpcounter < 2 && CanJump)
        {
            Jumpcounter++;
            if (NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
            {

                if (_playerType == PlayerType.NetworkPlayer)
                {
                    if (m_PhotonView.isMine)
                    {
                        m_PhotonView.RPC("DoJump", PhotonTargets.All);
                        AudioController.instance.Jump();
                    }
                }
                else if (_playerType == PlayerType.NetworkBot)
                {
                    m_PhotonView.RPC("DoJump", PhotonTargets.All);
                }

            }
            else if (_playerType == PlayerType.Player || _playerType == PlayerType.Bot)
            {
                DoJump();

                if(_playerType == PlayerType.Player)
                {
                    AudioController.instance.Jump();
                }
            }
        }

    }

    /// <summary>
    /// Runs in FixedUpdate. The Player polls Up Arrow. Bots jump straight through DoJump while
    /// doJump is set, without raising Jumpcounter, so the JumpFalse window bounds repeat jumps; a
    /// NetworkBot jumps this way on each client, with no RPC.
    /// </summary>
    void UpdateJumping()
    {
        if (_playerType == PlayerType.Player)
        {
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                Jump();
            }
        }
        else if (_playerType == PlayerType.Bot || _playerType == PlayerType.NetworkBot)
        {
            if (m_IsGrounded || Jumpcounter < 2)
            {
                if (CanJump && doJump)
                {
                    JumpAI();
                }
            }
        }

    }

    void JumpAI()
    {
        DoJump();
    }

    /// <summary>
    /// Bots call this with a course action, and a roll from Random.Range(1, 10), which yields 1 to
    /// 9, decides whether the bot obeys. A jump opens the 0.1 s doJump window, and a duck calls
    /// DoDuck locally and stands up after 2 s. For example, Medium obeys rolls 1 to 6, two chances
    /// in three.
    /// </summary>
    public void PerformAction(TriggerAction.ActionToPerform _action)
    {
        int roll = UnityEngine.Random.Range(1, 10);

        switch (_difficulty)
        {
            case Difficulty.Easy:
                if (roll <= 4)
                {
                    if (_action == TriggerAction.ActionToPerform.Jump)
                    {
                        doJump = true;
                        Invoke("JumpFalse", 0.1f);
                    }
                    else if (_action == TriggerAction.ActionToPerform.Duck)
                    {
                        DoDuck();
                        Invoke("DontDuck", 2.0f);
                    }
                }
                break;

            case Difficulty.Medium:
                if (roll <= 6)
                {
                    if (_action == TriggerAction.ActionToPerform.Jump)
                    {
                        doJump = true;
                        Invoke("JumpFalse", 0.1f);
                    }
                    else if (_action == TriggerAction.ActionToPerform.Duck)
                    {
                        DoDuck();
                        Invoke("DontDuck", 2.0f);
                    }
                }
                break;
            case Difficulty.Hard:
                if (roll <= 8)
                {
                    if (_action == TriggerAction.ActionToPerform.Jump)
                    {
                        doJump = true;
                        Invoke("JumpFalse", 0.1f);
                    }
                    else if (_action == TriggerAction.ActionToPerform.Duck)
                    {
                        DoDuck();
                        Invoke("DontDuck", 2.0f);
                    }
                }
                break;

        }

    }

    void JumpFalse()
    {
        doJump = false;
    }

    /// <summary>
    /// Runs 0.1 s after BaloonHit. The trap shows, and gravityScale -0.2 makes the body float
    /// upward. The viewing human gets the burst button. The bubble bursts after 1.5 s, through
    /// BurstBubble directly for Player and Bot, or through an RPC from the controlling client for
    /// network types.
    /// </summary>
    public void Bubbled()
    {

        if (_playerType == PlayerType.NetworkPlayer)
        {
            if (m_PhotonView.isMine)
            {
                bubbleBurstBtn.SetActive(true);
                Invoke("NetworkBubbleBurst", 1.5f);
            }
        }
        else if (_playerType == PlayerType.NetworkBot)
        {
            Invoke("NetworkBubbleBurst", 1.5f);
        }
        else if (_playerType == PlayerType.Player)
        {
            bubbleBurstBtn.SetActive(true);
        }

        Bubbletrap.SetActive(true);
        m_Body.gravityScale = -0.2f;

        if (_playerType == PlayerType.Player || _playerType == PlayerType.Bot)
        {
            Invoke("BurstBubble", 1.5f);
        }
    }

    /// <summary>
    /// Invoke target that sends BurstBubble to all clients.
    /// </summary>
    void NetworkBubbleBurst()
    {
        m_PhotonView.RPC("BurstBubble", PhotonTargets.All);
    }

    /// <summary>
    /// Delegates to the trap's BubbleHeatlh component on every client.
    /// </summary>
    [PunRPC]
    public void BurstBubble()
    {
        Bubbletrap.GetComponent<BubbleHeatlh>().BurstBubble();
    }

    /// <summary>
    /// Cancels any pending Invoke of BubbleLess.
    /// </summary>
    public void CancelBubbleLess()
    {
        CancelInvoke("BubbleLess");
    }

    /// <summary>
    /// Ends the bubble. It hides the button and trap, and ResettoDefault restores gravity 3, Speed
    /// and tint. The bubble guard, jump and duck are then released.
    /// </summary>
    public void BubbleLess()
    {
        if (_playerType == PlayerType.NetworkPlayer)
        {
            if (m_PhotonView.isMine)
            {
                bubbleBurstBtn.SetActive(false);
            }
        }
        else if (_playerType == PlayerType.Player)
        {
            bubbleBurstBtn.SetActive(false);
        }

        Bubbletrap.SetActive(false);
        ResettoDefault();
        isBubbleHit = false;
        CanJump = true;
        CanDuck = true;
    }

    /// <summary>
    /// Duck input for humans. Bots are skipped here and duck through PerformAction instead. With
    /// CanDuck set, multiplayer sends DoDuck or DontDuck to all clients, and single-player calls
    /// them directly.
    /// </summary>
    public void duck(bool _doDuck)
    {
        bool canAct = false;
        if (_playerType == PlayerType.Bot || _playerType == PlayerType.NetworkBot)
        {
            canAct = true;
        }
        else
        {
            canAct = NMA2GameState.GetInstance().playerControlsEnabled;
        }

        if (!canAct)
        {
            return;
        }

        if (_playerType == PlayerType.Player || _playerType == PlayerType.NetworkPlayer)
        {
            if (CanDuck)
            {
                if (NMA2GameState.GetInstance().currentGameMode != NMA2GameState.GameMode.k_SinglePlayer)
                {
                    if (_doDuck)
                    {
                        m_PhotonView.RPC("DoDuck", PhotonTargets.All);
                    }
                    else
                    {
                        m_PhotonView.RPC("DontDuck", PhotonTargets.All);
                    }
                }
                else
                {
                    if (_doDuck)
                    {
                        DoDuck();
                    }
                    else
                    {
                        DontDuck();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Slows the player to BubbledSpeed (2) right away and traps it 0.1 s later through Bubbled.
    /// </summary>
    [PunRPC]
    void BaloonHit()
    {
        isBubbleHit = true;
        Speed = BubbledSpeed;
        Invoke("Bubbled", 0.1f);
    }

    /// <summary>
    /// Sets Speed to PowerBoostSpeed (16) and reloads PowerboostTimer. Update's wobble and expiry
    /// handling run while IsPowerBoostOn is set. The sound plays only for the viewing human.
    /// </summary>
    [PunRPC]
    void ActivatePowerBoost()
    {
        m_Animator.ResetTrigger("SprintOff");
        m_Animator.SetTrigger("IsSprinting");
        
        PowerboostTimer = DefaultPowerBoostTimer;
        Speed = PowerBoostSpeed;
        IsPowerBoostOn = true;
        PowerBoost.SetActive(true);

        if (_playerType == PlayerType.Player)
        {
            AudioController.instance.RocketSpeedUp();
        }
        else if (_playerType == PlayerType.NetworkPlayer && m_PhotonView.isMine)
        {
            AudioController.instance.RocketSpeedUp();
        }

    }

    /// <summary>
    /// Ends the boost on each client, restoring DefaultSpeed and the sprint-off animation.
    /// </summary>
    [PunRPC]
    void DeactivatePowerBoost()
    {
        IsPowerBoostOn = false;
        PowerBoost.SetActive(false);
        Speed = DefaultSpeed;
        SprintOffTrigger();
    }

    /// <summary>
    /// Reloading shieldtimer means a second shield restarts the full duration rather than adding to
    /// it.
    /// </summary>
    [PunRPC]
    void ActivateShield()
    {
        shieldtimer = DefaultShieldTimer;
        IsShieldOn = true;
        Shield.SetActive(true);
    }

    [PunRPC]
    void DeactivateShield()
    {
        IsShieldOn = false;
        Shield.SetActive(false);
    }

    [PunRPC]
    public void SetSpeed(float speed)
    {
        Speed = speed;
    }

    /// <summary>
    /// Runs on every client through the RPC. It sets the vertical velocity to 10 rather than adding
    /// to it, so an air jump gives the same lift whatever the fall speed. StartInJump stops the
    /// landing check from resetting Jumpcounter during takeoff. The check below 3 admits the value
    /// 2 that Jump leaves after an air jump.
    /// </summary>
    [PunRPC]
    void DoJump()
    {
        if (CanJump)
        {
            if (Jumpcounter < 3)
            {
                StartInJump();

                m_Animator.SetTrigger("IsJumping");

                float jumpForceFactor = 1f;
                m_Body.velocity = new Vector2(m_Body.velocity.x, 10f / jumpForceFactor);
            }
        }
    }

    /// <summary>
    /// Shrinks the capsule to height 1.41 centred at y -0.54. Its bottom moves from -1.195 to
    /// -1.245 and its top from 1.495 down to 0.165.
    /// </summary>
    [PunRPC]
    void DoDuck()
    {
        m_Animator.ResetTrigger("DontDuck");
        m_Animator.SetTrigger("Duck");
        capsuleCollider.offset = new Vector2(capsuleCollider.offset.x, -0.54f);
        capsuleCollider.size = new Vector2(capsuleCollider.size.x, 1.41f);
    }

    /// <summary>
    /// Restores the standing capsule: height 2.69 centred at y 0.15.
    /// </summary>
    [PunRPC]
    void DontDuck()
    {
        m_Animator.SetTrigger("DontDuck");
        capsuleCollider.offset = new Vector2(capsuleCollider.offset.x, 0.15f);
        capsuleCollider.size = new Vector2(capsuleCollider.size.x, 2.69f);
    }

    /// <summary>
    /// Speed -10 pushes the player back for 0.25 s. Reset then stops it, and ResettoDefault follows
    /// 0.1 s later.
    /// </summary>
    [PunRPC]
    public void PushBack()
    {
        Speed = -10F;
        Invoke("Reset", 0.25F);
        m_Animator.SetTrigger("Crash");
    }

    void Reset()
    {
        Speed = 0;
        Invoke("ResettoDefault", 0.1F);
    }

    /// <summary>
    /// Tilts the player -25 degrees and adds 4 to Speed, for example 12 to 16. Normal undoes both.
    /// Ignored during a rocket hit so that Revoke's restore is kept.
    /// </summary>
    [PunRPC]
    public void Decline()
    {
        if(isRocketHit)
        {
            return;
        }

        transform.localEulerAngles = new Vector3(0, 0, -25);
        Speed += 4;
    }

    /// <summary>
    /// Mirror of Decline: subtracts 4 (12 to 8) and tilts the player +25 degrees.
    /// </summary>
    [PunRPC]
    public void Inclide()
    {
        if (isRocketHit)
        {
            return;
        }
        Speed -= 4;
        transform.localEulerAngles = new Vector3(0, 0, 25);
    }

    /// <summary>
    /// Resets Speed to DefaultSpeed, which also ends any slowdown or boost still running.
    /// </summary>
    [PunRPC]
    public void Normal()
    {
        Speed = DefaultSpeed;
        transform.localEulerAngles = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// Blocked by shield or flicker, but not by bubble or finish. Reloading the timer restarts a
    /// shock that is already running.
    /// </summary>
    [PunRPC]
    public void Shock()
    {
        if(IsShieldOn) { return; }
        if(flickering) { return; }
        TimeToRevertShock = DefaultShocktimer;
        IsElectrecuted = true;
    }

    [PunRPC]
    public void MudHit()
    {
        isSlipHit = true;
        InitiateDecelerate();
    }

    /// <summary>
    /// Non-knob knockout, so the shield, bubble and flicker guards do not apply.
    /// </summary>
    [PunRPC]
    public void DropRPC()
    {
        isDead = true;
        SetTriggerPlayer(false);
    }

    [PunRPC]
    public void WreckingBallRPC(bool isKnob, Vector2 pos, Quaternion rot, Vector2 force)
    {
        SetTriggerPlayer(isKnob, pos, rot, force);
    }

    /// <summary>
    /// Skipped during a knockback so that the impulse is not replaced by Speed.
    /// </summary>
    void UpdateMovement()
    {
        if (!isKnobHit)
        {
            m_Body.velocity = new Vector2(Speed, m_Body.velocity.y);
        }
    }

    void UpdateIsRunning()
    {
        m_Animator.SetBool("IsRunning", Mathf.Abs(m_Body.velocity.x) > 0.1f);
    }

    /// <summary>
    /// The local pos shadows the field pos that the respawn search uses.
    /// </summary>
    void UpdateGroundDistance()
    {
        // Determine our position
        Vector2 pos = new Vector2(transform.position.x, transform.position.y);

        // Raycast down to see what we're distance from the ground
        RaycastHit2D hit = Physics2D.Raycast(pos, -Vector2.up, 175.0F, MyLayerMask);

        // Set distance
        distanceFromGround = Vector2.Distance(pos, hit.point);
    }

    /// <summary>
    /// A position is valid only if the first MyLayerMask hit within 100 units is tagged Ground and
    /// lies at least 3 units below. From y 5 over ground at y 1 (distance 4) it passes; from y 3
    /// (distance 2) the search continues. The 175-unit drawn ray appears only in the Scene view.
    /// </summary>
    bool CheckForGroundBelow(Vector2 position)
    {
        // Raycast down to see what we're distance from the ground
        RaycastHit2D hit = Physics2D.Raycast(position, -Vector2.up, 100.0F, MyLayerMask);
        Debug.DrawRay(position, -Vector2.up * 175.0F);

        if (hit&&hit.collider.tag== "Ground" && hit.distance>=3)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reports whether anything in MyLayerMask lies within 175 units to the right.
    /// </summary>
    bool CheckForGroundForward(Vector2 position)
    {
        RaycastHit2D hit = Physics2D.Raycast(position, Vector2.right, 175.0F, MyLayerMask);

        if (hit)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs every physics step while touching a layer 10 collider. It marks the player grounded and
    /// resets Jumpcounter unless a jump started in the last 0.1 s; jumpCountDebug only counts these
    /// calls.
    /// </summary>
    void OnCollisionStay2D(Collision2D col)
    {
        if (col.gameObject.layer == 10 )
        {
            m_IsGrounded = true;
            if (!inJump)
            {
                Jumpcounter = 0;
            }
            jumpCountDebug++;
            m_Animator.SetBool("IsGrounded", m_IsGrounded);
        }
    }

    /// <summary>
    /// Leaving a layer 10 collider clears the grounded state.
    /// </summary>
    void OnCollisionExit2D(Collision2D col)
    {
        if (col.gameObject.layer == 10 )
        {
            m_IsGrounded = false;
        }
    }

    int jumpCountDebug;

    bool inJump = false;
    /// <summary>
    /// Holds inJump for 0.1 s after a jump so that ground contact at takeoff does not reset
    /// Jumpcounter.
    /// </summary>
    void StartInJump()
    {
        inJump = true;
        StartCoroutine(EndInJump());
    }

    IEnumerator EndInJump()
    {
        yield return new WaitForSeconds(0.1f);
        inJump = false;
    }
}
