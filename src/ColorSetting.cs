/*
 * Groups hue, value and alpha into one record that Unity can serialize.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ColorSetting
{
    public float hue;
    public float value;
    public float alpha;
}
