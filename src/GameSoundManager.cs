using UnityEngine;

/// <summary>
/// Plays the game's sounds: the background music on one AudioSource and every other clip on a
/// second one, so a sound effect does not stop the music.
/// </summary>
public class GameSoundManager : MonoBehaviour {

	public static GameSoundManager instance = null;

	public AudioClip soundBMG;
	public AudioClip timerStart;
	public AudioClip timerOut;
	public AudioClip right;
	public AudioClip wrong;
	public AudioClip otherRight;
	public AudioClip otherWrong;
	public AudioClip startGameRoom;

	private AudioSource bgmSource;
	private AudioSource soundSource;

	void Awake(){
		if (instance == null) {
			instance = this;
			bgmSource = gameObject.AddComponent<AudioSource>();
			soundSource = gameObject.AddComponent<AudioSource>();
		}
		else if (instance != this)
			Destroy(gameObject);
		DontDestroyOnLoad(gameObject);
	}

	public void StartSoundBMG(){
		bgmSource.clip = soundBMG;
		if (!bgmSource.isPlaying)
			bgmSource.Play();
	}

	public void StopSoundBMG(){
		bgmSource.Stop();
	}

	public void TimerStart(){
		PlaySound(timerStart);
	}

	public void TimerOut(){
		PlaySound(timerOut);
	}

	public void Right(){
		PlaySound(right);
	}

	public void Wrong(){
		PlaySound(wrong);
	}

	public void OtherRight(){
		PlaySound(otherRight);
	}

	public void OtherWrong(){
		PlaySound(otherWrong);
	}

	public void StartGameRoom(){
		PlaySound(startGameRoom);
	}

	void PlaySound(AudioClip _clip){
		soundSource.clip = _clip;
		soundSource.Play();
	}
}
