/*
 * A scene-wide sound hub found through the static instance property. Awake reads the music and
 * sound switches from PlayerPrefs. Each effect method checks the sound switch, puts its clip on
 * the single Audioplayer source and plays it. Background music and the game-over track use the
 * separate BGAudioPlayer source.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {
	
    /// <summary>
    /// The clips are assigned in the inspector, and each effect method plays exactly one of them.
    /// </summary>
    public AudioClip BeepAudioclip1;
    public AudioClip BeepAudioClip2;
    public AudioClip boxCrash;

	public AudioClip Gameover;


	//Rocket
	public AudioClip RocketFire;
	public AudioClip rocketBlast;
	//Platform
	public AudioClip JumpSound;
	public AudioClip ButtonClick;
	public AudioClip WreckingBall;

	//Collectables
	public  AudioClip coinCollect;
	public  AudioClip diamondCollect;

	//traps
	public AudioClip fallDown;
	public AudioClip crashWall;
	public AudioClip fallWater;
	public AudioClip electricShock;
	public AudioClip speedBreaker;
	public AudioClip birdsFlap;
	public AudioClip mudSlip;
	public AudioClip bubbleBurst;
	public AudioClip bubbleTrap;
	public AudioClip smokeDeploy;
	public AudioClip smokeTrap;
	public AudioClip iceFire;
	public AudioClip iceTrap;
	public AudioClip shieldEquip;

	//PowerUps
	public AudioClip beltSpeedUp;
	public AudioClip rocketSpeedup;
	//Data Controllers	
	private static AudioController _instance;
	/// <summary>
	/// All effects share this one source, so starting a new effect cuts off whatever effect is
	/// playing.
	/// </summary>
	public AudioSource Audioplayer;
	public AudioSource BGAudioPlayer;

	/// <summary>
	/// PlayerPrefs.GetInt returns 0 for a missing key, and Convert.ToBoolean maps 0 to false and
	/// any other value to true. So on a first run both music and sound stay off until the keys are
	/// set.
	/// </summary>
	private bool Playmusic;
	private bool PlaySound = true;
 
    void Awake()
    {
		Playmusic = System.Convert.ToBoolean(PlayerPrefs.GetInt("music"));
		PlaySound = System.Convert.ToBoolean (PlayerPrefs.GetInt ("sound"));
		Audioplayer = GetComponent<AudioSource>();
		// Music is only ever switched on here, never off. BGAudioPlayer must be assigned in the
		// inspector, because Awake uses it without a null check.
		if(Playmusic)
			BGAudioPlayer.enabled = true;
		MuteSFX(false);
		MusicLoop(true);

    }

	public void  MuteSFX(bool mute){
		Audioplayer.mute = mute;
	}
	public void MusicLoop(bool loop){
		BGAudioPlayer.loop = loop;
	}
	public static  AudioController instance
	{//GET INSTANCE
		get {
			// The first access searches the scene and caches the result. If the scene has no
			// AudioController, this returns null. A destroyed cached object compares equal to
			// null, so the next access searches the scene again.
			if(_instance == null)
			{
				_instance = FindObjectOfType(typeof(AudioController)) as AudioController;

				return _instance;
			}
			else
			{
				return _instance;
			}
		}
	}


	public void PlayBeepSound()
	{
		if (!PlaySound)
			return;
		Audioplayer.clip = BeepAudioclip1;
		Audioplayer.Play();
	}

	/// <summary>
	/// The bool argument is never read; it only separates this overload from the first beep. Music
	/// is re-enabled only when sound is on, because the early return comes first.
	/// </summary>
	public void PlayBeepSound(bool temp)
	{
		if(!PlaySound)
			return;
		Audioplayer.clip = BeepAudioClip2;
		Audioplayer.Play();
		if (Playmusic)
			BGAudioPlayer.enabled = true;
	}

	public void PlaySoundCrash()
	{
		if (!PlaySound)
			return;
		Audioplayer.clip = boxCrash;
		Audioplayer.Play();
	}

	/// <summary>
	/// This replaces the background track with the looping Gameover clip. It is also skipped when
	/// sound is off, even though it plays on the music source.
	/// </summary>
	public void PlayGameOver()
	{
		if (!PlaySound)
			return;
		BGAudioPlayer.Stop();
		BGAudioPlayer.clip = Gameover;
		MusicLoop(true);
		BGAudioPlayer.Play();
	}


	public void fireRocket(){
		if (!PlaySound)
			return;
		Audioplayer.clip = RocketFire;
		Audioplayer.Play();
	}
	public void RocketBlast(){
		if (!PlaySound)
			return;
		Audioplayer.clip = rocketBlast;
		Audioplayer.Play();
	}
	public void MudSlip(){
		if (!PlaySound)
			return;
		Audioplayer.clip = mudSlip;
		Audioplayer.Play();

	}
	public void Click(){
		if (!PlaySound)
			return;
		Audioplayer.clip = ButtonClick;
		Audioplayer.Play();
	}
	public void Jump(){
		if (!PlaySound)
			return;
		Audioplayer.clip = JumpSound;
		Audioplayer.Play();
	}
	public void Wreckingball(){
		if (!PlaySound)
			return;
		Audioplayer.clip = WreckingBall;
		Audioplayer.Play();
	}

	public void CoinCollect(){
		if (!PlaySound)
			return;
		Audioplayer.clip = coinCollect;
		Audioplayer.Play();
	}
	public void DiamondCollect(){
		if (!PlaySound)
			return;
		Audioplayer.clip = diamondCollect;
		Audioplayer.Play();
	}
	public void FallDown(){
		if (!PlaySound)
			return;
		// The clip stays assigned after it finishes playing. So FallDown plays only once until
		// some other effect replaces the clip, even if the fall sound has already ended.
		if (Audioplayer.clip == fallDown)
			return;
		Audioplayer.clip = fallDown;
		Audioplayer.Play();
	}
	public void FallWater(){
		if (!PlaySound)
			return;
		Audioplayer.clip = fallWater;
		Audioplayer.Play();
	}
	public void CrashWall(){
		if (!PlaySound)
			return;
		Audioplayer.clip = crashWall;
		Audioplayer.Play();
	}

	public void ElectricShock(){
		if (!PlaySound)
			return;
		Audioplayer.clip = electricShock;
		Audioplayer.Play();
	}
	public void SpeedBreaker(){
		if (!PlaySound)
			return;
		Audioplayer.clip = speedBreaker;
		Audioplayer.Play();
	}
	public void BirdsFlap(){
		if (!PlaySound)
			return;
		Audioplayer.clip = birdsFlap;
		Audioplayer.Play();
	}
	public void BeltSpeedUp(){
		if (!PlaySound)
			return;
		Audioplayer.clip = beltSpeedUp;
		Audioplayer.Play();
	}
	public void RocketSpeedUp(){
		if (!PlaySound)
			return;
		Audioplayer.clip = rocketSpeedup;
		Audioplayer.Play();
	}

	public void BubbleTrap(){
		if (!PlaySound)
			return;
		Audioplayer.clip = bubbleTrap;
		Audioplayer.Play();
	}
	public void BubbleBurst(){
		if (!PlaySound)
			return;
		Audioplayer.clip = bubbleBurst;
		Audioplayer.Play();
	}
	public void IceFire(){
		if (!PlaySound)
			return;
		Audioplayer.clip = iceFire;
		Audioplayer.Play();
	}
	public void IceTrap(){
		if (!PlaySound)
			return;
		Audioplayer.clip = iceTrap;
		Audioplayer.Play();
	}
	public void SmokeDeploy(){
		if (!PlaySound)
			return;
		Audioplayer.clip = smokeDeploy;
		Audioplayer.Play();
	}
	public void SmokeTrap(){
		if (!PlaySound)
			return;
		Audioplayer.clip = smokeTrap;
		Audioplayer.Play();
	}
	public void ShieldEquip(){
		if (!PlaySound)
			return;
		Audioplayer.clip = shieldEquip;
		Audioplayer.Play();
	}
}
