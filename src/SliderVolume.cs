/*
 * Binds the UISlider on this object to the global volume: it starts at Global.volume, each change
 * writes Global.volume and raises PlayerData.volumeChange, and the value is saved to PlayerPrefs
 * on destroy.
 */
using UnityEngine;

public class SliderVolume : MonoBehaviour {
    private UISlider _slider;
    private UISlider slider
    {
        get
        {
            if (_slider==null)
            {
                _slider = GetComponent<UISlider>();
            }
            return _slider;
        }
    }

    private void  Start()
    {
        slider.value = Global.volume;
    }

    private void OnDestroy()
    {
        PlayerPrefs.SetFloat("volume", Global.volume);
    }

    public void OnValueChange()
    {
        Global.volume = slider.value;
        PlayerData.instance.OnVolumeChange();
    }
}
