using UnityEngine;

/// <summary>
/// Sound effects and vibration, each switched on or off by the player and remembered.
/// </summary>
public class SoundManager : SingleBase<SoundManager>
{
    private AudioSource audioSource;

    public bool IsSound
    {
        get { return PlayerPrefsTools.GetData("IsSound", true); }
        set
        {
            PlayerPrefsTools.SetData("IsSound", value);
            if (!value && audioSource != null)
            {
                audioSource.Stop();
            }
        }
    }

    public bool IsVibrate
    {
        get { return PlayerPrefsTools.GetData("IsVibrate", true); }
        set { PlayerPrefsTools.SetData("IsVibrate", value); }
    }

    /// <summary>
    /// Plays Sound/name while sound is on. One-shots overlap; otherwise the clip replaces what the
    /// source is playing (button clicks, so quick taps do not pile up).
    /// </summary>
    public void PlaySound(SoundName soundName, bool isOneShot = true)
    {
        if (!IsSound)
        {
            return;
        }
        AudioClip clip = Resources.Load<AudioClip>("Sound/" + soundName);
        if (clip == null)
        {
            return;
        }
        if (audioSource == null)
        {
            GameObject obj = new GameObject("SoundManager");
            Object.DontDestroyOnLoad(obj);
            audioSource = obj.AddComponent<AudioSource>();
        }
        if (isOneShot)
        {
            audioSource.PlayOneShot(clip);
        }
        else
        {
            audioSource.clip = clip;
            audioSource.Play();
        }
    }

    public void Vibrate()
    {
        if (IsVibrate)
        {
            Handheld.Vibrate();
        }
    }
}
