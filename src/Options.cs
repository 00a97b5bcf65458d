//This class stores game and user preferences

using UnityEngine;

public static class Options
{
    /// <summary>
    /// Makes Init do its work only once unless it is forced.
    /// </summary>
    private static bool bInitialized = false;
    /// <summary>
    /// Initializes the <see cref="Options"/> class.
    /// </summary>
    static Options() {
        Init();
    }


    /// <summary>
    /// Pass force to reapply the stored settings after the first call.
    /// </summary>
    public static void Init(bool force = false) {
        if (bInitialized && !force)
            return;

        bInitialized = true;

        Debug.Log("Restore settings");

        // Assigning each property to itself reads the stored preference and runs its setter, so
        // the audio volume and quality level match what was saved.
        enableSound = enableSound;
        graphicsQualityLevel = graphicsQualityLevel;
    }

    public static bool enableSound {
        // Sound is off when no preference has been stored.
        get { return PlayerPrefs.GetInt("EnableSound", 0) != 0; }

        set {
            PlayerPrefs.SetInt("EnableSound", (value == true) ? 1 : 0);
            if (value == true) {
                AudioListener.volume = 1f;
            }
            else {
                AudioListener.volume = 0f;
            }
        }
    }

    public static int graphicsQualityLevel {
        // Defaults to quality level 1. The setter only switches Unity's quality when the value
        // differs from the current level.
        get { return PlayerPrefs.GetInt("Graphics_Quality_Level", 1); }

        set {
            PlayerPrefs.SetInt("Graphics_Quality_Level", value);
            if (QualitySettings.GetQualityLevel() != value) {
                Debug.Log("Set Quality: " + value);
                QualitySettings.SetQualityLevel(value, true);
            }


        }
    }
}
