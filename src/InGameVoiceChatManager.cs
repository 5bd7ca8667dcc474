/*
 * Keeps an on/off voice listening setting and applies it as volume 1 or 0 on a list of audio
 * sources, with a higher spatial blend when on. It also shows the state through the UIManager
 * button sprite. Toggling flips the setting and reapplies it through UpdateSpeakersList, which
 * rebuilds the source list before applying.
 */
using System.Collections.Generic;
using UnityEngine;

public class InGameVoiceChatManager : MonoBehaviour
{
    public UIManager uIManager;
     private List<AudioSource> audioSources;

    public VoiceListnerSettings voiceListnerSettings = VoiceListnerSettings.off;
    public enum VoiceListnerSettings
    {
        On, off
    }

    private void Start()
    {
        // Start overrides any inspector value, so every session begins with voice off.
        voiceListnerSettings = VoiceListnerSettings.off;
        UpdateSpeakersList();
    }

    public void UpdateSpeakersList()
    {
        // The list is replaced with a new one on every call, before the settings pass runs over
        // it.
        audioSources = new List<AudioSource>();
        ApplyVoiceChatSettings();
    }
    
    void ApplyVoiceChatSettings()
    {
        switch (voiceListnerSettings)
        {
            case VoiceListnerSettings.On:

                voiceChatEnabled(true);
                foreach (AudioSource a in audioSources)
                {
                    // A blend of 0.85 leans the voices mostly toward 3D positional sound while
                    // they are on.
                    a.spatialBlend = 0.85f;
                }

                break;
            case VoiceListnerSettings.off:

                voiceChatEnabled(false);
                break;
        }
        // The enum's integer value picks the sprite: On is 0 and off is 1, so the sprite array
        // needs at least two entries in that order.
        uIManager.SetVoiceChatButtonText((int)voiceListnerSettings);
    }

    void voiceChatEnabled(bool state)
    {
        foreach(AudioSource a in audioSources)
        {
            if (state)
            {
                a.volume = 1.0f;
            }
            else
            {
                a.volume = 0.0f;
            }
        }
    }

    /// <summary>
    /// Flips between the two states, then reapplies through UpdateSpeakersList, which also
    /// refreshes the button sprite.
    /// </summary>
    public void _ToggleVoiceSettings()
    {
        switch (voiceListnerSettings)
        {
            case VoiceListnerSettings.On:
                voiceListnerSettings = VoiceListnerSettings.off;
                break;
            case VoiceListnerSettings.off:
                voiceListnerSettings = VoiceListnerSettings.On;
                break;
           
        }
        UpdateSpeakersList();
    }
}
