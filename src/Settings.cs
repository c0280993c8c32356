/*
 * Holds player preferences and progress as static ints, each mirrored to a PlayerPrefs key, with
 * flags stored as 0 or 1. Init fills the fields, either writing defaults on first run, marked by a
 * missing init key, or loading saved values. Most getters assume Init has already run, while
 * GetRemovedAds and GetNPA call it themselves. Setters update a field and persist it, usually
 * through WriteData, and a few raise OnUpdateSettings so listeners can re-read values. Reset wipes
 * stored data but keeps the ad-removal flag and the NPA choice.
 */
using UnityEngine;

public static class Settings
{
    /// <summary>
    /// Listeners take no arguments and read current values back through the getters.
    /// </summary>
    public delegate void UpdateSettings();

    static int dataSelectedDifficulty;
    static int dataMaxDifficulty;
    static int dataXP;
    static int dataColor;
    /// <summary>
    /// Field initializers give music, sound and the snapshot counter a value of 1 before Init runs.
    /// </summary>
    static int dataMusicOn = 1;
    static int dataRated;
    static int dataRemovedAds;
    static int dataTutorialStep;
    static int dataMoreGamesDialogShown;
    static int dataLastRateDifficulty;
    static int dataSFXOn = 1;
    static int dataCountSnapshots = 1;
    static int dataNPA;


    /// <summary>
    /// Key names under which each value is stored; renaming one makes existing saves load it as
    /// missing.
    /// </summary>
    const string DATA_TUTORIAL_STEP = "dataTutorialStep";
    const string DATA_MUSIC_ON = "dataMusicOn";
    const string DATA_SFX_ON = "dataSFXOn";
    const string DATA_INIT = "dataInit";
    const string DATA_RATED = "dataRated";
    const string DATA_REMOVED_ADS = "dataRemovedAds";
    const string DATA_COUNT_SNAPSHOTS = "dataCountSnapshots";
    const string DATA_XP = "dataXP";
    const string DATA_MAX_DIFFICULTY = "dataMaxDifficulty";
    const string DATA_SELECTED_DIFFICULTY = "dataSelectedDifficulty";
    const string DATA_LAST_RATE_DIFFICULTY = "dataLastRateDifficulty";
    const string DATA_MORE_GAMES_DIALOG_SHOWN = "dataMoreGamesDialogShown";
    const string DATA_COLOR = "dataColor";
    const string DATA_NPA = "dataNPA";

    public static event UpdateSettings OnUpdateSettings;

    /// <summary>
    /// Set by Init through either branch; Reset clears it so Init runs again.
    /// </summary>
    static bool initialized;

    public static void Init()
    {
        if (initialized)
            return;

        

        // If data doesn't exist, write defaults
        if (!PlayerPrefs.HasKey(DATA_INIT))
        {
            // On first run, defaults are set in memory and WriteData stores them along with the
            // init key, so later launches take the LoadData branch. dataRemovedAds is not assigned
            // here and keeps whatever value it already holds.
            dataMusicOn = 1;
            dataSFXOn = 1;

            dataMaxDifficulty = 0;
            dataSelectedDifficulty = 0;
            dataMoreGamesDialogShown = 0;
            dataXP = 0;
            dataCountSnapshots = 1;
            dataTutorialStep = 0;
            dataNPA = 0;

            dataRated = 0;
            dataLastRateDifficulty = 0;
            // The hex literal is a uint above int.MaxValue, so unchecked is needed to reinterpret
            // its bits as a negative int.
            dataColor = unchecked((int)0xffff0000);
            Debug.Log("Initializing save game.");
            initialized = true;
            WriteData();

        } else {
            LoadData();

        }
    }


    public static void RateInStore()
    {
        dataRated = 1;
        PlayerPrefs.SetInt(DATA_RATED, dataRated);
    }

    public static bool UserHasRated()
    {
        return dataRated != 0;
    }

    /// <summary>
    /// PlayerPrefs.GetInt returns 0 for a missing key, so absent values load as 0. Color and
    /// tutorial step are instead checked and, when missing, given defaults that are written back.
    /// </summary>
    static void LoadData()
    {
        dataMusicOn = PlayerPrefs.GetInt(DATA_MUSIC_ON);
        dataSFXOn = PlayerPrefs.GetInt(DATA_SFX_ON);

        dataCountSnapshots = PlayerPrefs.GetInt(DATA_COUNT_SNAPSHOTS);
        dataRemovedAds = PlayerPrefs.GetInt(DATA_REMOVED_ADS);
        dataMaxDifficulty = PlayerPrefs.GetInt(DATA_MAX_DIFFICULTY);
        dataSelectedDifficulty = PlayerPrefs.GetInt(DATA_SELECTED_DIFFICULTY);
        dataLastRateDifficulty = PlayerPrefs.GetInt(DATA_LAST_RATE_DIFFICULTY);
        dataMoreGamesDialogShown = PlayerPrefs.GetInt(DATA_MORE_GAMES_DIALOG_SHOWN);
        dataXP = PlayerPrefs.GetInt(DATA_XP);
        dataNPA = PlayerPrefs.GetInt(DATA_NPA);

        if (PlayerPrefs.HasKey(DATA_COLOR)) {
            dataColor = PlayerPrefs.GetInt(DATA_COLOR);
        } else {
            dataColor = unchecked((int)0xffff0000);
            PlayerPrefs.SetInt(DATA_COLOR, dataColor);
        }

        if (PlayerPrefs.HasKey(DATA_TUTORIAL_STEP)) {
            dataTutorialStep = PlayerPrefs.GetInt(DATA_TUTORIAL_STEP);
        } else {
            dataTutorialStep = 0;
            PlayerPrefs.SetInt(DATA_TUTORIAL_STEP, dataTutorialStep);
        }

        initialized = true;
        Debug.Log("Extisting data loaded. XP " + dataXP + ". Current difficulty: " + dataSelectedDifficulty);
    }

    /// <summary>
    /// Also writes the init key. The tutorial step and snapshot counter are not written here; their
    /// own setters store them.
    /// </summary>
    static void WriteData()
    {
        PlayerPrefs.SetInt(DATA_INIT, 1);
        PlayerPrefs.SetInt(DATA_MUSIC_ON, dataMusicOn);
        PlayerPrefs.SetInt(DATA_SFX_ON, dataSFXOn);
        PlayerPrefs.SetInt(DATA_RATED, dataRated);
        PlayerPrefs.SetInt(DATA_COLOR, dataColor);
        PlayerPrefs.SetInt(DATA_LAST_RATE_DIFFICULTY, dataLastRateDifficulty);
        PlayerPrefs.SetInt(DATA_REMOVED_ADS, dataRemovedAds);
        PlayerPrefs.SetInt(DATA_NPA, dataNPA);

        PlayerPrefs.SetInt(DATA_MAX_DIFFICULTY, dataMaxDifficulty);
        PlayerPrefs.SetInt(DATA_MORE_GAMES_DIALOG_SHOWN, dataMoreGamesDialogShown);
        PlayerPrefs.SetInt(DATA_SELECTED_DIFFICULTY, dataSelectedDifficulty);
        PlayerPrefs.SetInt(DATA_XP, dataXP);
    }


   
    public static Color GetColor()
    {
        return new Color(1, 0.3137255f, 0.5254902f);
    }

    public static void SetColor(Color c)
    {
        // Packs the color as ARGB, with each channel scaled from 0–1 to 0–255 and truncated; r 1,
        // g 0.5, b 0, a 1 gives channels 255, 127, 0 and 255. An alpha of 255 sets the top bit, so
        // the int is negative.
        dataColor = (int)(c.a * 255) << 24 | (int)(c.r * 255) << 16 | (int)(c.g * 255) << 8 | (int)(c.b * 255);
        Debug.Log("New Color: " + dataColor);
        PlayerPrefs.SetInt(DATA_COLOR, dataColor);
    }

    public static void ReportPerfectGame()
    {
        Debug.Log("Perfect game");

    }

    public static int GetSnapshowCount()
    {
        // Returns the count before incrementing and saves the new one: a stored 3 returns 3 and
        // saves 4.
        dataCountSnapshots++;
        PlayerPrefs.SetInt(DATA_COUNT_SNAPSHOTS, dataCountSnapshots);
        return dataCountSnapshots - 1;
    }

    public static bool ToggleMusicOn()
    {
        dataMusicOn = (dataMusicOn == 0) ? 1 : 0;
        WriteData();

        OnUpdateSettings();

        return dataMusicOn != 0;
    }

    public static bool ToggleSFXOn()
    {
        dataSFXOn = (dataSFXOn == 0) ? 1 : 0;
        WriteData();

        OnUpdateSettings();

        return dataSFXOn != 0;
    }

    public static int GetMaxDifficulty()
    {
        return dataMaxDifficulty;
    }

    public static void NextMaxDifficulty()
    {
        Debug.Log("Next max difficulty: " + (dataMaxDifficulty + 1));
        // Unlocking past 9 stays at 9, and the selected difficulty jumps to the new maximum.
        dataMaxDifficulty = Mathf.Clamp(dataMaxDifficulty + 1, 0, 9);
        dataSelectedDifficulty = dataMaxDifficulty;
        WriteData();

    }

    public static void DebugSetMaxDifficulty(int d)
    {
        dataMaxDifficulty = Mathf.Clamp(d, 0, 9);
        dataSelectedDifficulty = dataMaxDifficulty;
        WriteData();
        OnUpdateSettings();
    }

    public static int GetXP()
    {
        return dataXP;
    }

    public static void SetXP(int x)
    {
        // Lower values are ignored, so XP never decreases; an equal value still rewrites the data.
        if (x < dataXP)
            return;

        dataXP = x;
        WriteData();
    }

    public static void Reset()
    {
        // The ad-removal flag and NPA choice are held across the wipe. DeleteAll removes the init
        // key, so Init takes its first-run branch and rewrites defaults before the two values are
        // restored and saved.
        int ra = dataRemovedAds;
        int dataN = dataNPA;
        PlayerPrefs.DeleteAll();
        initialized = false;
        Init();
        dataRemovedAds = ra;
        dataNPA = dataN;
        PlayerPrefs.SetInt(DATA_REMOVED_ADS, dataRemovedAds);
        PlayerPrefs.SetInt(DATA_NPA, dataN);
    }

    public static void SetSelectedDifficulty(int i)
    {
        // The allowed range is 0 to 10.
        dataSelectedDifficulty = Mathf.Clamp(i, 0, 10);
        WriteData();
    }
    public static int GetSelectedDifficulty()
    {
        return dataSelectedDifficulty;
    }

    public static int GetTutorial()
    {
        return dataTutorialStep;
    }

    public static void NextTutorialStep(int step)
    {
        // Stores the given step as is rather than advancing by one, and saves only this key.
        dataTutorialStep = step;
        PlayerPrefs.SetInt(DATA_TUTORIAL_STEP, dataTutorialStep);
    }


    public static bool GetMusicOn()
    {
        return dataMusicOn == 1;
    }

    public static void SetRemovedAds()
    {
        dataRemovedAds = 1;
        WriteData();

        if (OnUpdateSettings != null)
            OnUpdateSettings();
    }

    public static bool GetRemovedAds()
    {
        // These two getters initialize on demand, so they can be called before Init.
        if (!initialized)
            Init();

        return dataRemovedAds == 1;
    }

    public static int GetNPA()
    {
        if (!initialized)
            Init();

        return dataNPA;
    }

    public static void SetNPA(int i) {
        // Dialog passes 1 or 2 here; after saving, an interstitial is requested from Ads.
        dataNPA = i;
        WriteData();
        Ads.instance.RequestInterstitial();
    }

    public static int GetLastRateDifficulty()
    {
        return dataLastRateDifficulty;
    }

    public static void SetLastRateDifficulty()
    {
        // Records the current maximum difficulty, not the selected one.
        dataLastRateDifficulty = dataMaxDifficulty;
        WriteData();
    }

    public static void SetMoreGamesDialogShown()
    {
        dataMoreGamesDialogShown = 1;
        WriteData();
    }

    public static bool GetMoreGamesDialogShown()
    {
        return dataMoreGamesDialogShown == 1;
    }

    public static bool GetSFXOn()
    {
        return dataSFXOn == 1;
    }
}
