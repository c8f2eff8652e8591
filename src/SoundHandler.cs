using System.Collections.Generic;
using UnityEngine;

// Plays the music and the sound effects as the player's settings allow (PlayerDesc.enableMusic and
// enableSoundEffects, switched by the menu buttons). The music keeps playing muted while it is off, so it
// comes back when the player switches it on again.
public class SoundHandler : Singleton<SoundHandler> {
	public AudioSource musicSource;
	public AudioSource soundSource;
	public AudioClip defaultLevelMusic;
	public List<AudioClip> levelMusics = new List<AudioClip>();	// a level's music is the clip named as its "music" tag

	protected SoundHandler() { }

	void Awake() {
		if (musicSource == null) {
			musicSource = gameObject.AddComponent<AudioSource>();
		}
		if (soundSource == null) {
			soundSource = gameObject.AddComponent<AudioSource>();
		}
		musicSource.loop = true;
	}

	void Update() {
		musicSource.mute = !MusicEnabled();
	}

	public void PlaySound(AudioClip clip) {
		if (clip == null || !SoundEnabled()) {
			return;
		}
		soundSource.clip = clip;
		soundSource.Play();
	}

	// Plays one of the description's clips, picked at random.
	public void PlaySound(SoundDescription desc) {
		if (desc == null || desc.clips == null || desc.clips.Count == 0) {
			return;
		}
		PlaySound(desc.clips[Random.Range(0, desc.clips.Count)].clip);
	}

	public void PlayMusicClip(AudioClip clip) {
		musicSource.mute = !MusicEnabled();
		if (musicSource.clip == clip && musicSource.isPlaying) {
			return;
		}
		musicSource.clip = clip;
		musicSource.Play();
	}

	// The level's music by its tag; the default level music for null or an unknown tag.
	public void PlayLevelMusic(string name) {
		AudioClip clip = null;
		if (name != null) {
			clip = levelMusics.Find(c => c != null && c.name == name);
		}
		PlayMusicClip(clip != null ? clip : defaultLevelMusic);
	}

	// Before the profile is loaded, music and sounds are on as in a new profile.
	private bool MusicEnabled() {
		PlayerDesc player = Singleton<PlayerDataController>.Instance.Player;
		return player == null || player.enableMusic;
	}

	private bool SoundEnabled() {
		PlayerDesc player = Singleton<PlayerDataController>.Instance.Player;
		return player == null || player.enableSoundEffects;
	}
}
