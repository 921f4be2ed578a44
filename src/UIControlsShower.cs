/*
 * Reveals a list of controls one by one, each after its own Delay. _time is the state: -2 is idle,
 * -1 means start on the next frame, and 0 or more is time elapsed. _disable is the largest Delay,
 * and reaching it ends the run.
 */
using UnityEngine;

public class UIControlsShower : MonoBehaviour
{
    public UIControlSettings[] Settings;
    public bool NativeControl;
    private float _time;
    private int _max;
    private float _disable;
    public void OnEnable()
    {
        // With no settings the component disables itself, so Update never runs.
        enabled = Settings.Length != 0;
        _max = int.MaxValue;
        // With NativeControl the run waits for OnShow. Otherwise it starts by itself on the next
        // frame.
        _time = NativeControl ? -2 : -1;
        _disable = 0;
        for (int i = 0; i < Settings.Length; i++)
        {
            Settings[i].Control.SetActive(false);
            _disable = Mathf.Max(Settings[i].Delay, _disable);
        }
    }

    public void OnShow(int max)
    {
        _time = -1;
        _max = max;
    }

    public void Update()
    {
        if (_time >= 0 && enabled)
        {
            _time += Time.deltaTime;
            for (int i = 0; i < Settings.Length; i++)
                if (i < _max && Settings[i].Delay <= _time && !Settings[i].Control.activeSelf)
                    Settings[i].Control.SetActive(true);
            if (_disable <= _time)
                _time = -2;
        }
        // Moving from -1 to 0 here delays the start by one frame, after this frame's check has
        // already been skipped.
        if (_time == -1)
            _time = 0;
    }


    public void OnDisable()
    {
        for (int i = 0; i < Settings.Length; i++)
        {
            Settings[i].Control.SetActive(false);
        }
    }
}
[System.Serializable]
public class UIControlSettings
{
    public GameObject Control;
    public float Delay;
}
