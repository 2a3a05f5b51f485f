/*
 * Only stores itself in a static field on wake for global access.
 */
using UnityEngine;
using UnityEngine.Localization.Settings;

public class LocalizationManager : MonoBehaviour
{
    public static LocalizationManager localizationManager;

    void Awake()
    {
        localizationManager = this;
    }
}
