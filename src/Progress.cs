/*
 * Tracks experience and difficulty between matches and stores both through Settings. XP is
 * reloaded and the token bonus cleared on each OnStartMatch. AddXPToken adds to the bonus during a
 * match. FinishMatch turns the score into XP, saves it, and then either unlocks the next maximum
 * difficulty or, after a win, raises the selected difficulty. The three tables are indexed by
 * difficulty 0 to 9.
 */
using UnityEngine;

public class Progress : MonoBehaviour
{
    public delegate void SwitchLevelType();
    public static event SwitchLevelType OnSwitchLevelType;

    public static Progress instance;

    /// <summary>
    /// Entry i is the total XP needed to unlock the next difficulty when the current maximum is i.
    /// </summary>
    public static int[] NEXT_DIFFICULTY_XPS = { 10, 50, 100, 500, 1000, 5000, 10000, 50000, 100000, 100000};
    public static int[] XP_ADD = { 10, 15, 15, 150, 150, 1500, 1500, 15000, 15000, 15000 };
    public static int[] XP_TOKEN_ADD = { 1, 1, 1, 1, 1, 10, 10, 10, 10, 10 };
    public int XP { get; private set; }
    public int Difficulty;

    /// <summary>
    /// Token XP earned in the current match. It is cleared at match start and added once in
    /// FinishMatch.
    /// </summary>
    int tempXP;

    // Use this for initialization
    void Start()
    {
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            instance = this;
        }

        XP = Settings.GetXP();
        Difficulty = Settings.GetSelectedDifficulty();
        Game.OnStartMatch += OnStartMatch;
    }

    public int levelType { get; private set; }

    public int GetNewLevelType()
    {
        // The integer form excludes the upper bound, so the result runs from 0 to max+1. Example:
        // a max of 3 gives 0 to 4.
        levelType = Random.RandomRange(0, Settings.GetMaxDifficulty() + 2);
        return levelType;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void AddXPToken()
    {
        tempXP += XP_TOKEN_ADD[Difficulty];
    }

    public void Reset()
    {
        // Clears only the values in memory. Settings keeps the stored XP and difficulty.
        XP = 0;
        Difficulty = 0;
    }

    public bool SwitchDifficulty(bool up)
    {
        int newLVL = up ? Difficulty + 1 : Difficulty - 1;
        int max = Settings.GetMaxDifficulty();

        // A step outside 0 to the unlocked maximum returns false and changes nothing.
        if (newLVL < 0 || newLVL > max)
        {
            return false;
        }
        else
        {
            Settings.SetSelectedDifficulty(newLVL);
            Difficulty = newLVL;
        }

        return true;

    }

    void OnStartMatch()
    {
        tempXP = 0;
        XP = Settings.GetXP();
    }

    public int GetNextUnlockXP()
    {
        return NEXT_DIFFICULTY_XPS[Settings.GetMaxDifficulty()];
    }

    public bool FinishMatch(int playerScore, int opponentScore, out int xpAdd)
    {
        xpAdd = 0;

        // For a loss this leaves 0. Every other result is replaced by one of the cases below.
        xpAdd = Mathf.Max(playerScore - opponentScore, 0);

        // Example at difficulty 1: a 3-0 win gives 15*2 = 30 and a 2-1 win gives 15.
        if(playerScore > opponentScore && opponentScore == 0)
        {
            xpAdd = XP_ADD[Difficulty] * 2;
        }
        else if(playerScore > opponentScore)
        {
            xpAdd = XP_ADD[Difficulty];
        }
        else if (playerScore == opponentScore && playerScore != 0)
        {
            // A draw with goals gives a third: at difficulty 3, round(150 / 3) = 50.
            xpAdd = Mathf.RoundToInt(XP_ADD[Difficulty] * 0.3333333f);
        }
        else if (playerScore == 0 && opponentScore == 0)
        {
            // A 0-0 draw gives one fifteenth. At difficulty 0 that is round(10/15) = 1.
            xpAdd = Mathf.RoundToInt(XP_ADD[Difficulty] / 15.0f);
        }

        xpAdd = xpAdd + tempXP;

        XP += xpAdd;
        // XP is capped at 99,999,999 before saving.
        XP = Mathf.Min(XP, 99999999);
        Settings.SetXP(XP);

        int max = Settings.GetMaxDifficulty();

        // With the maximum at 9 no further unlock is possible and the selected difficulty is left
        // unchanged.
        if (max >= 9)
        {
            return false;
        }

        // Example: with max 2, reaching 100 XP unlocks difficulty 3, selects it and returns true.
        if (XP >= NEXT_DIFFICULTY_XPS[max])
        {
            Settings.NextMaxDifficulty();
            Difficulty = Settings.GetMaxDifficulty();
            return true;
        }
        else if (playerScore > opponentScore)
        {
            // A win without an unlock raises the selected difficulty by one, up to the unlocked
            // maximum, and saves it.
            Difficulty = Mathf.Min(Difficulty + 1, Settings.GetMaxDifficulty());
            Settings.SetSelectedDifficulty(Difficulty);
        }

        return false;
    }

    private void OnDisable()
    {
        Game.OnStartMatch -= OnStartMatch;
    }
}
