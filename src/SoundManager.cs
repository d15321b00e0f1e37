/*
 * Plays clips chosen by name on temporary GameObjects and fades a single ambient "moon" source in
 * and out. Start takes the first AudioSource on this GameObject as that ambient source; the
 * instance accessor adds one when it has to create the manager. Fades run through LeanTween.value,
 * which calls fadeMoon by name with each interpolated volume.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {
    
	private List<string> registeredSounds;
	private List<int> registeredSoundsState;
	private List<Transform> registeredSoundsPosition;
	
	public AudioClip testsound;
	public AudioClip deadMusic;
	public AudioClip buttonClick;
	public AudioClip radio1;
	public AudioClip radio2;
	public AudioClip radio3;
	public AudioClip radio4;
	public AudioClip radio5;
	
	private AudioSource soundMoon;
	public AudioSource[] soundSources;
	
	public float nearDistance = 50.0f;
	public float maxUnderwaterVolume = 0.03f;
	public float maxSurfaceVolume = 0.03f;

	public void Awake() {
	}

	public void Start() {		
		soundSources = GetComponents<AudioSource>();

		// playSoundEffects and stopSoundEffects depend on Start having run with at least one
		// AudioSource present.
		soundMoon = soundSources[0];
	}
	
	// Singleton
	private static SoundManager s_Instance = null;
    public static SoundManager instance {
        get {
            if (s_Instance == null) {
                s_Instance = FindObjectOfType (typeof(SoundManager)) as SoundManager;
            }
 
            if (s_Instance == null) {
                GameObject obj = new GameObject("SoundManager");
                // The AudioSource is added before SoundManager so that Start finds it as
                // soundSources[0].
                obj.AddComponent<AudioSource>();
                s_Instance = obj.AddComponent(typeof(SoundManager)) as SoundManager;
                Debug.Log ("Could not locate an SoundManaer object.  SoundManager was Generated Automaticly.");
            }
 
            return s_Instance;
        }
    }
		
	public void playSound(string soundname, Vector3 pos, float newpitch, float newvolume, bool loop, Transform theParent) {
		print("soundmanager.playsound="+soundname);
		
		GameObject go = null;
		if(theParent != null) {
			// With a parent, only one TempAudio child is allowed; if one is already attached, the
			// call returns without playing anything.
			if(theParent.transform.Find("TempAudio")) {
				//already a sound attached (car off sound)
				return;
			}
			go = new GameObject("TempAudio");
			go.transform.position = pos;
			go.transform.parent = theParent;
		}
		else {
			go = new GameObject("TempAudio");
			// Without a parent, Vector3.zero means the sound is placed at the manager's own
			// position, so a sound requested at the exact origin also lands there.
			if(pos == Vector3.zero) {
				go.transform.position = transform.position;
			}
			else {
				go.transform.position = pos;
			}
		}
		
		AudioSource asc = go.AddComponent<AudioSource>();
		asc.rolloffMode = AudioRolloffMode.Logarithmic;
		if(loop) {
			asc.loop = true;
		}
		
		switch(soundname) {
			case "buttonClick":
				asc.clip = buttonClick;
				break;
			case "radio1":
				asc.clip = radio1;
				break;
			case "radio2":
				asc.clip = radio2;
				break;
			case "radio3":
				asc.clip = radio3;
				break;
			case "radio4":
				asc.clip = radio4;
				break;
			case "radio5":
				asc.clip = radio5;
				break;
		}
		
		// start the sound
		asc.Stop();
		asc.pitch = newpitch;
		asc.volume = newvolume;
		asc.Play();
		if(loop == false) {
			// Only non-looping sounds have their temporary object scheduled for destruction after
			// the clip length.
			Destroy(go, asc.clip.length);//destroy object after sound duration
		}
	}
	
	
	
	public void playSoundEffects(string sound, float vol, float pitch) {
		switch(sound) {
			case "moon":
				// Repeated calls while the sound is playing do nothing, so there is no restart or
				// second fade. Playback starts silent and tweens up to vol over 1 second.
				if(!soundMoon.isPlaying) {
					soundMoon.volume = 0;
					soundMoon.Play();
					LeanTween.value(gameObject, "fadeMoon", 0, vol, 1);
				}
				break;
		}
	}
	
	/*
	 * fades an ambient sound out and then stops
	 */
	public void stopSoundEffects(string sound) {
		float vol = 0.0f;
		switch(sound) {
			case "moon":
				// Fades to 0 over 0.5 s; the actual Stop happens in fadeMoon when the tween
				// delivers 0.
				if(soundMoon.volume > 0) {
					vol = soundMoon.volume;
					LeanTween.value(gameObject, "fadeMoon", vol, 0, 0.5f);
				}
				else {
					soundMoon.Stop();
				}
				break;
		}
	}
	
	/*
	 * user function for lean tween to update the volume on ambient sound tweens
	 */
	void fadeMoon(float vol) {
		// Stops only when the tween delivers 0 while the volume is still positive, so the first
		// step of a fade-in from 0 does not stop the sound.
		if(vol == 0 && soundMoon.volume > 0) {
			soundMoon.Stop();
		}
		soundMoon.volume = vol;
	}
}
