/*
 * Plays looping music on one AudioSource and one-shot effects through a rotating pool of
 * AudioSources found on sfx2dObj. Awake collects the pool, and each effect uses the next source in
 * the pool, wrapping around. PlaySFX skips effects whose z is more than 5 units behind or 10 units
 * ahead of this manager.
 */
using UnityEngine;
using System.Collections;

public class SoundManager : MonoBehaviour {
	public AudioSource mainAudio;
	public AudioClip[] musics;
	public AudioClip[] sfx;

	public GameObject sfx2dObj;
	AudioSource[] sfx2d;
	/// <summary>
	/// Next pool slot to use; it wraps to 0 after the last source.
	/// </summary>
	int lastSfx2dIndex;
	int lastSfx3dIndex;
    public static SoundManager instance { get; private set; }
    void Awake () {
		instance = this;

		sfx2d = sfx2dObj.GetComponents<AudioSource> ();
	}

    /// <summary>
    /// The MUSIC and SFX enum values are used as indexes into the clip arrays.
    /// </summary>
    public void PlayMusic(MUSIC clip) {
        mainAudio.clip = musics[(int)clip];
        mainAudio.loop = true;
        mainAudio.volume = 1f;
        mainAudio.Play();
    }

    public void FadeOutMusic() {
        StartCoroutine(FadeOutMusicProcess());
    }

    IEnumerator FadeOutMusicProcess() {
        while (mainAudio.volume > 0f) {
            // Volume drops by 0.5 per second, so a full fade from 1 takes about 2 seconds.
            mainAudio.volume -= Time.deltaTime * 0.5f;
            yield return new WaitForEndOfFrame();
        }
        mainAudio.Stop();
        // Volume goes back to 1 after stopping, so the next track starts at full volume.
        mainAudio.volume = 1f;
    }

	public void PlaySFX(SFX clip, Vector3 position) {
        if (position.z - transform.position.z < -5f || position.z - transform.position.z > 10f)
            return;
		var sfx = this.sfx [(int)clip];
        sfx2d[lastSfx2dIndex++].PlayOneShot(sfx);
        lastSfx2dIndex %= sfx2d.Length;
	}

	public void PlaySFX2D(SFX clip) {
		var sfx = this.sfx [(int)clip];
		sfx2d[lastSfx2dIndex++].PlayOneShot(sfx);
		lastSfx2dIndex %= sfx2d.Length;
	}
}
