/*
 * Shows and stores one on/off setting: Start reads the chosen setting into IsOn, whose setter also
 * shows or hides the toggle image, and Interact flips it, saves it and plays a tap sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleButton : MonoBehaviour
{

    public Image toggleImage;

    bool _isOn;
    public bool IsOn
    {
        get
        {
            return _isOn;
        }
        set
        {
            _isOn = value;
            toggleImage.enabled = _isOn;
        }
    }

    public enum TYPE
    {
        SHARE_DATA, SFX, MUSIC
    };
    public TYPE type;

    // Use this for initialization
    void Start()
    {

        switch (type)
        {
            case TYPE.SHARE_DATA:
                IsOn = Settings.GetNPA() == 1;
                break;
            case TYPE.SFX:
                IsOn = Settings.GetSFXOn();
                break;
            case TYPE.MUSIC:
                IsOn = Settings.GetMusicOn();
                break;
        }
    }

    public void Interact()
    {

        IsOn = !IsOn;
        switch (type)
        {
            case TYPE.SHARE_DATA:
                // This setting is stored as 1 for on and 2 for off.
                int npaValue = (IsOn == true ? 1 : 2);
                Settings.SetNPA(npaValue);
                break;
            case TYPE.SFX:
                // SFX and music are toggled rather than set, so they stay in step only while IsOn
                // matches the value read in Start.
                Settings.ToggleSFXOn();
                break;
            case TYPE.MUSIC:
                Settings.ToggleMusicOn();
                break;
        }
        Sound.instance.Playtap();

    }
}
