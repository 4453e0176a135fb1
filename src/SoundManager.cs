/*
 * Holds the game's audio clips, keeps one instance alive across scene loads, and plays clips on
 * AudioSources supplied by callers. Awake destroys duplicates, and Start builds the GameSounds
 * lookup from the inspector clips. The play methods look clips up by soundsType, check the
 * SoundEnabled or MusicEnabled flag, and log an error when a clip is unassigned. Three variants
 * are coroutines that callers must start with StartCoroutine: one waits before playing, and two
 * fade the volume in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
	
	//*************Sounds Clips***************/
	
	//*************Tombs
	public AudioClip skullSelect;
	public AudioClip spineSelect;
	public AudioClip eyeSelect;
	public AudioClip scarecrowSelect;
	public AudioClip stomachSelect;
	public AudioClip thoraxSelect;

	//*************Feedback
	public AudioClip explosion;
	public AudioClip stretchLauncher;
	public AudioClip launchProjectile;
	public AudioClip positiveFBK1;
	public AudioClip positiveFBK2;
	public AudioClip eyeZone;
	public AudioClip eyeImpact;
	public AudioClip infectionZone;
	public AudioClip stomachImpact;
	public AudioClip deathDrowningPeon;
	public AudioClip deathDrowningZombie;
	public AudioClip deathFallZombie;
	public AudioClip deathFireZombie;
	public AudioClip fire;
	public AudioClip timer;
	public AudioClip zombieToHuman;
	public AudioClip zombieMoan1;
	public AudioClip zombieMoan2;
	public AudioClip zombieMoan3;
	public AudioClip hammerHit;
	public AudioClip sheriffGun;
	
	//*************Round Result
	public AudioClip victory;
	public AudioClip failure;
	
	//*************Menu
	public AudioClip click;
	public AudioClip clickConfirm;

	//*************Music
	public AudioClip music;
	
		
	/// <summary>
	/// Null until Start runs. Indexing with a soundsType that initSounds never added throws
	/// KeyNotFoundException.
	/// </summary>
	public IDictionary<soundsType, AudioClip> GameSounds{ get; set; }
    
    //to play or not sounds flag
    internal bool MusicEnabled;
    internal bool SoundEnabled;
	
	/// <summary>
	/// To include in all Levels, destroy gameObject if exists in another level (already instantiated)
	/// </summary>
	void Awake()
	{
		// An instance that finds any other SoundManager destroys its own object at once. When a
		// new scene brings its own copy, that copy goes and the persistent one stays. Because
		// DestroyImmediate runs in Awake, the removed copy never reaches Start.
		SoundManager[] soundsManagers = FindObjectsOfType(typeof(SoundManager)) as SoundManager[];
		
		foreach(SoundManager sm in soundsManagers)
		{
			if(sm != this)
			{
				DestroyImmediate(this.gameObject);
				break;	
			}
		}
	}
	
	void Start()
	{
		// Built in Start rather than Awake, so code that reads GameSounds during another object's
		// Awake finds it null.
		GameSounds = new Dictionary<soundsType, AudioClip>();
		
		//keep sound manager through all scenes in game
		DontDestroyOnLoad(this.gameObject);
		
		initSounds();
	}
	
	/// <summary>
	/// Add throws on a duplicate key, so this must run only once per instance. An unassigned
	/// inspector field is still added as a null entry, which the play methods then report as
	/// missing.
	/// </summary>
	void initSounds()
	{
		//***********Tombs
		GameSounds.Add(soundsType.skullSelect, skullSelect);
		GameSounds.Add(soundsType.spineSelect, spineSelect);
		GameSounds.Add(soundsType.eyeSelect, eyeSelect);
		GameSounds.Add(soundsType.scarecrowSelect, scarecrowSelect);
		GameSounds.Add(soundsType.stomachSelect, stomachSelect);
		GameSounds.Add(soundsType.thoraxSelect, thoraxSelect);
		
		//***********Feedback
		GameSounds.Add(soundsType.explosion, explosion);
		GameSounds.Add(soundsType.stretchLauncher, stretchLauncher);
		GameSounds.Add(soundsType.launchProjectile, launchProjectile);
		GameSounds.Add(soundsType.positiveFBK1, positiveFBK1);
		GameSounds.Add(soundsType.positiveFBK2, positiveFBK2);
		GameSounds.Add(soundsType.eyeZone, eyeZone);
		GameSounds.Add(soundsType.eyeImpact, eyeImpact);
		GameSounds.Add(soundsType.infectionZone, infectionZone);
		GameSounds.Add(soundsType.stomachImpact, stomachImpact);
		GameSounds.Add(soundsType.deathDrowningPeon, deathDrowningPeon);
		GameSounds.Add(soundsType.deathDrowningZombie, deathDrowningZombie);
		GameSounds.Add(soundsType.deathFallZombie, deathFallZombie);
		GameSounds.Add(soundsType.deathFireZombie, deathFireZombie);
		GameSounds.Add(soundsType.fire, fire);
		GameSounds.Add(soundsType.timer, timer);
		GameSounds.Add(soundsType.zombieToHuman, zombieToHuman);
		GameSounds.Add(soundsType.zombieMoan1, zombieMoan1);
		GameSounds.Add(soundsType.zombieMoan2, zombieMoan2);
		GameSounds.Add(soundsType.zombieMoan3, zombieMoan3);
		GameSounds.Add(soundsType.hammerHit, hammerHit);
		GameSounds.Add(soundsType.sheriffGun, sheriffGun);
		
		//***********Round Result
		GameSounds.Add(soundsType.victory, victory);
		GameSounds.Add(soundsType.failure, failure);
		
		//***********Menu
		GameSounds.Add(soundsType.click, click);
		GameSounds.Add(soundsType.clickConfirm, clickConfirm);

		//***********Music
		GameSounds.Add(soundsType.music, music);
		
	}
	
	/// <summary>
	/// Play specify AudioClip with AudioSource
	/// </summary>
	/// <param name="_clip">
	/// A <see cref="AudioClip"/>
	/// </param>
	/// <param name="_asSource">
	/// A <see cref="AudioSource"/>
	/// </param>
	public void playSound(AudioClip _clip, AudioSource _asSource)
	{
		// Returns silently when sounds are off. A missing clip only logs, and the source keeps
		// whatever clip it had.
		if(!SoundEnabled)
			return;
		
		if(_clip)
		{
			_asSource.clip= _clip;
			_asSource.Play();
		}
		else
		{
			Debug.LogError("WARNING : [AudioManager.playSound] SOUND "+_clip+" DOESN'T EXISTS !");
		}
	}
	
	/// <summary>
	/// Play specify AudioClip with an AudioSource and a soundsType
	/// </summary>
	public void playSound(soundsType _eType, AudioSource _asSource)
	{
        if (!SoundEnabled)
            return;

	    // Indexing throws for a type never registered, unlike an unassigned clip, which only logs.
	    AudioClip clip = GameSounds[_eType];
	    if(clip)
		{
			_asSource.clip= clip;
			_asSource.Play();
		}
		else
		{
			Debug.LogError("WARNING : [AudioManager.playSound] SOUND FOR "+_eType+" DOESN'T EXISTS !");
		}
	}

    /// <summary>
    /// Play the sound with the delay
    /// </summary>
    public IEnumerator playSoundWithDelay(soundsType _eType, AudioSource _asSource, float _fDelay)
    {
        // SoundEnabled is checked before the wait, so turning sounds off during the delay does not
        // stop the clip. For example, the blacksmith's hammer hit starts 0.3 s after its attack
        // begins.
        if (SoundEnabled)
        {
            yield return new WaitForSeconds(_fDelay);

            AudioClip ac = GameSounds[_eType];
            if (ac)
            {
                _asSource.clip = ac;
                _asSource.Play();
            }
            else
            {
                Debug.LogError("WARNING : [AudioManager.playSound] SOUND FOR " + _eType + " DOESN'T EXISTS !");
            }
        }
    }

    /// <summary>
    /// Play specify AudioClip with an AudioSource and a soundsType with a fade-in
    /// </summary>
    public IEnumerator playSound(soundsType _eType, AudioSource _asSource, float _fFadeInTime)
    {
        if (SoundEnabled)
        {
            AudioClip ac = GameSounds[_eType];
            if (ac)
            {
                _asSource.clip = ac;
                _asSource.volume = 0f;
                _asSource.Play();

                float fTimeCounter = 0f;
                // Volume rises linearly from 0 to 1. Each step waits 0.02 s but advances the
                // counter by one Time.deltaTime; with a 2 s fade, a counter of 0.5 gives volume
                // 0.25. The Clamp lands the counter exactly on the fade time so Approximately ends
                // the loop. A fade time of 0 skips the loop and leaves the volume at 0.
                while (!Mathf.Approximately(fTimeCounter, _fFadeInTime))
                {
                    fTimeCounter = Mathf.Clamp(fTimeCounter + Time.deltaTime, 0f, _fFadeInTime);
                    _asSource.volume = fTimeCounter / _fFadeInTime;
                    yield return new WaitForSeconds(0.02f);
                }
            }
            else
            {
                Debug.LogError("WARNING : [AudioManager.playSound] SOUND FOR " + _eType + " DOESN'T EXISTS !");
            }
        }
    }

    /// <summary>
    /// Play specify AudioClip with an AudioSource and a soundsType with a fade-in
    /// </summary>
    public IEnumerator playSound(soundsType _eType, AudioSource _asSource, float _fFadeInTime, float _fThreshold)
    {
        if (SoundEnabled)
        {
            AudioClip ac = GameSounds[_eType];
            if (ac)
            {
                _asSource.clip = ac;
                _asSource.volume = 0f;
                _asSource.Play();

                float fTimeCounter = 0f;
                while (!Mathf.Approximately(fTimeCounter, _fFadeInTime))
                {
                    fTimeCounter = Mathf.Clamp(fTimeCounter + Time.deltaTime, 0f, _fFadeInTime);
                    // Same fade, but it ends at _fThreshold instead of 1: a threshold of 0.6 at
                    // the halfway point gives volume 0.3.
                    _asSource.volume = _fThreshold * (fTimeCounter / _fFadeInTime);
                    yield return new WaitForSeconds(0.02f);
                }
            }
            else
            {
                Debug.LogError("WARNING : [AudioManager.playSound] SOUND FOR " + _eType + " DOESN'T EXISTS !");
            }
        }
    }

    /// <summary>
    /// Play specify AudioClip with AudioSource and a soundsType
    /// </summary>
    public void playMusic(soundsType _eType, AudioSource _asSource)
    {
        // Checks MusicEnabled instead of SoundEnabled, so music and effects can be switched off
        // separately. The source's loop setting is left as it is.
        if (!MusicEnabled)
            return;

        AudioClip clip = GameSounds[_eType];
        if (clip)
        {
            _asSource.clip = clip;
            _asSource.Play();
        }
        else
        {
            Debug.LogError("WARNING : [AudioManager.playMusic] Music FOR " + _eType + " DOESN'T EXISTS !");
        }
    }
}
