using UnityEngine;

/// <summary>
/// Plays the game's sounds. Expects an AudioSource (source) and one AudioClip a sound; a clip or
/// source left unassigned plays nothing.
/// </summary>
public class SoundManager : MonoSingleton<SoundManager>
{
    public AudioSource source;
    public AudioClip badSound;
    public AudioClip createSound;
    public AudioClip destroySound;
    public AudioClip explosionSound;
    public AudioClip goodSound;
    public AudioClip menuSound;
    public AudioClip music;
    public AudioClip neutralSound;
    public AudioClip rumbleSound;

    public void PlayBadSound()
    {
        this.Play(this.badSound);
    }

    public void PlayCreateSound()
    {
        this.Play(this.createSound);
    }

    public void PlayDestroySound()
    {
        this.Play(this.destroySound);
    }

    public void PlayExplosionSound()
    {
        this.Play(this.explosionSound);
    }

    public void PlayGoodSound()
    {
        this.Play(this.goodSound);
    }

    public void PlayMenuSound()
    {
        this.Play(this.menuSound);
    }

    /// <summary>
    /// Loops the music on the source; a call while it already plays changes nothing.
    /// </summary>
    public void PlayMusic()
    {
        if (this.source == null || this.music == null || (this.source.isPlaying && this.source.clip == this.music))
        {
            return;
        }
        this.source.clip = this.music;
        this.source.loop = true;
        this.source.Play();
    }

    public void PlayNeutralSound()
    {
        this.Play(this.neutralSound);
    }

    public void PlayRumbleSound()
    {
        this.Play(this.rumbleSound);
    }

    private void Play(AudioClip clip)
    {
        if (this.source != null && clip != null)
        {
            this.source.PlayOneShot(clip);
        }
    }
}
