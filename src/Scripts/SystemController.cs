/*
 * Keeps one persistent object that plays background music per scene key and re-logs Unity log
 * messages. The first instance to run Start becomes Singleton, maps scene keys to clips, survives
 * scene loads, and starts the menu music; later instances skip all of this. ChangeAudio fades the
 * current clip out, waits briefly, then plays the new one, while StopAudio only fades out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SystemController : MonoBehaviour
{
    public static SystemController Singleton;

    public AudioClip MenuAudioClip;
    public AudioClip DescriptionAudioClip;
    public AudioClip MainAudioClip;
    public AudioClip MainLunaAudioClip;
    public AudioClip ShareAudioClip;
    public AudioClip TalkAudioClip;

    private Dictionary<string, AudioClip> audioClipDic;

    private static AudioClip currentAudioClip;

    private AudioSource audioSource;

    private void OnEnable()
    {
        // The subscription follows the enabled state, so the handler is removed when this
        // component is disabled.
        Application.logMessageReceivedThreaded += HandleLog;
    }

    private void OnDisable()
    {
        Application.logMessageReceivedThreaded -= HandleLog;
    }

    /// <summary>
    /// Debug.Log inside HandleLog raises the same event again. This per-thread flag makes those
    /// nested calls return at once instead of recursing.
    /// </summary>
    [System.ThreadStatic]
    private static bool handlingLog;

    private void HandleLog(string condition, string stackTrace, LogType type)
    {
        if (handlingLog) return;
        handlingLog = true;
        var text = string.Format("{0} : {1} : {2}", condition, stackTrace, type);
        Debug.Log(text);
        Debug.LogWarning(text);
        Debug.LogError(text);
        handlingLog = false;
    }

    private void Awake()
    {
        // Requests 5 frames per second. The coroutine waits below cannot resume faster than frames
        // arrive.
        Application.targetFrameRate = 5;
    }

    public void Start()
    {
        // Only the first instance initialises. A later copy leaves Singleton unchanged and never
        // gets an audioSource or clip map.
        if (Singleton == null)
        {
            Singleton = this;
            this.audioSource = this.gameObject.GetComponent<AudioSource>();
            // Unlock reuses the Share clip, so switching between those two keys counts as no
            // change.
            audioClipDic = new Dictionary<string, AudioClip>()
            {
                { "Menu", MenuAudioClip },
                { "Description", DescriptionAudioClip },
                { "Main", MainAudioClip },
                { "MainLuna", MainLunaAudioClip },
                { "Share", ShareAudioClip },
                { "Talk", TalkAudioClip },
                { "Unlock", ShareAudioClip },
            };
            DontDestroyOnLoad(this);
            ChangeAudio("Menu");
        }
    }

    public void StopAudio(string scene)
    {
        var clip = audioClipDic[scene];
        // Fades out only when this key's clip differs from the current one, and leaves
        // currentAudioClip unchanged.
        if (currentAudioClip != clip)
        {
            StartCoroutine(Fadeout());
        }
    }

    public void ChangeAudio(string scene)
    {
        var clip = audioClipDic[scene];
        if (currentAudioClip != clip)
        {
            // currentAudioClip is static and is updated before the fade finishes, so repeating the
            // call for the same clip during the transition does nothing.
            currentAudioClip = clip;
            StartCoroutine(ChangeAudio(clip));
        }
    }

    private IEnumerator ChangeAudio(AudioClip clip)
    {
        yield return Fadeout();
        // A half-second gap follows the fade-out, then the new clip plays at full volume. A null
        // clip leaves silence.
        yield return new WaitForSeconds(0.5f);
        audioSource.clip = clip;
        if (audioSource.clip != null)
        {
            audioSource.volume = 1;
            audioSource.Play();
        }
    }

    private IEnumerator Fadeout()
    {
        if (audioSource.clip != null)
        {
            int volume = 50;
            // Lowers the volume from 1.0 to 0.02 in 50 steps, each waiting at least 0.01 s, then
            // stops and clears the clip. With no clip loaded, it ends immediately.
            while (volume > 0)
            {
                audioSource.volume = volume / 50f;
                yield return new WaitForSeconds(0.01f);
                --volume;
            }
            audioSource.Stop();
            audioSource.clip = null;
        }
    }
}
