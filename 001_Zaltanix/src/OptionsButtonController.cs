/*
 * Keeps a UI Toggle in step with an on/off flag saved in PlayerPrefs under a serialized key, on by
 * default when nothing is saved; Switch flips it, saves 1 or 0, and returns it.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsButtonController : MonoBehaviour
{
    [SerializeField]
    private string key;

    Toggle toggle;

    public bool isOn;

    void Awake()
    {
        toggle = GetComponent<Toggle>();
        if (!PlayerPrefs.HasKey(key))
        {
            isOn = true;
        }
        else
        {
            isOn = PlayerPrefs.GetInt(key) == 0 ? false : true;
        }
    }

    private void Start()
    {
        toggle.isOn = isOn;
    }

    public bool Switch()
    {
        AudioCollection._instance.Play("ui_click");
        isOn = !isOn;
        toggle.isOn = isOn;
        PlayerPrefs.SetInt(key, isOn ? 1 : 0);
        return isOn;
    }
}
