/*
 * Settings screen that flips the sound and music flags in playerData. It keeps two bar objects in
 * step, each bar shown while its setting is off.
 */
using UnityEngine;

public class SettingsMenu : MonoBehaviour {

    
    public GameObject soundButtonBar;
    public GameObject musicButtonBar;

    public void switchSound()
    {
        GameInstance gInstance = GameManager.GetGameInstance();
        bool tmpState = !gInstance.playerData.SoundEnabled;
        soundButtonBar.active = !tmpState;
        gInstance.playerData.SoundEnabled = tmpState;
    }

    public void switchMusic()
    {
        GameInstance gInstance = GameManager.GetGameInstance();
        bool tmpState = !gInstance.playerData.MusicEnabled;
        musicButtonBar.active = !tmpState;
        gInstance.playerData.MusicEnabled = tmpState;
        // Turning music on restarts it through SoundManager on the MenuManager's audio source.
        // Turning it off only pauses that source.
        if(tmpState)
        {
            SoundManager sManager = GameManager.GetSoundManager();
            sManager.playMusic(soundsType.music, GameObject.Find("MenuManager").audio);
        }
        else
        {
            GameObject.Find("MenuManager").audio.Pause();
        }
        
    }
    
    public void activateMenu(bool _activate)
    {
        GameInstance gInstance = GameManager.GetGameInstance();
        this.gameObject.SetActiveRecursively(_activate);
        // The bars are set after the recursive activation, which switches them both on.
        soundButtonBar.active = !gInstance.playerData.SoundEnabled;
        musicButtonBar.active = !gInstance.playerData.MusicEnabled;
    }

}
