/*
 * Holds a list of popup entries; each entry names text keys, a background image, a sheet and a
 * star count.
 */
using UnityEngine;

public class NewLoadingPopupData : ScriptableObject
{
    public System.Collections.Generic.List<PopupData> data;
}

[System.Serializable]
public class PopupData
  {
    public string nameKey;
    public string surnameKey;
    public string backgroundImageName;
    public string sheet;
    public int stars;
  }
