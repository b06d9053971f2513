using UnityEngine;

/// <summary>
/// On a scene light whose intensity the game may change; RestoreLight puts every one back to normal.
/// </summary>
public class LightModifier : MonoBehaviour
{
    public float normalIntensity = 1f;
    public float intensity = 1f;

    public static void RestoreLight()
    {
        foreach (LightModifier light in FindObjectsOfType<LightModifier>())
            light.intensity = light.normalIntensity;
    }
}
