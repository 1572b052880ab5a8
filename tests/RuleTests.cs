/*
 * Checks the game's scoring and progression rules: each test loads a scene with chosen PlayerPrefs
 * values, calls GameManager and MainMenuManager methods directly, and then reads the UI, the saved
 * prefs and the game state. Finish scores a given turn count the way a level end would.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the game rests on: stars and best turns, unlock gates, the rewarded video,
/// pause, checkpoints and the wrong-way test.
/// </summary>
public class RuleTests : PlayTest
{
    /// <summary>
    /// Marks the tutorial as played and is passed to Start in every test.
    /// </summary>
    static readonly (string, int) s_Played = ("TutorialPlayed", 1);

    static void Finish(int turns)
    {
        // All three stars are hidden first, so an earlier Finish leaves no star showing.
        UIManager.instance.star_1.SetActive(false);
        UIManager.instance.star_2.SetActive(false);
        UIManager.instance.star_3.SetActive(false);
        GameManager.instance.carTurnCounter = turns;
        GameManager.instance.CaluculateBestTurnScores();
        GameManager.instance.CalculateStars();
    }

    [Fact]
    public void StarBandsAtTheTargetAndAQuarterAboveWithSavedStarsAndBestTurnsNeverWorse()
    {
        Start("GamePlay", s_Played);
        // With a target of 15, a quarter above is 18.75: 18 turns gives two stars, 15 gives three
        // and 19 gives one.
        Finish(18);
        Assert.True(UIManager.instance.star_2.activeSelf);
        Assert.Equal(2, PlayerPrefs.GetInt("LevelStars0", 0));
        Finish(15);
        Assert.True(UIManager.instance.star_3.activeSelf);
        Assert.Equal(3, PlayerPrefs.GetInt("LevelStars0", 0));
        Finish(19);
        Assert.True(UIManager.instance.star_1.activeSelf && !UIManager.instance.star_3.activeSelf);
        // The worse run of 19 keeps the saved 3 stars and the best of 15, while the current score
        // still shows 19.
        Assert.Equal(3, PlayerPrefs.GetInt("LevelStars0", 0));
        Assert.Equal(15, PlayerPrefs.GetInt("TurnScoresLevel0", 0));
        Assert.Equal("15", UIManager.instance.allTimeBestTurnScore.text);
        Assert.Equal("19", UIManager.instance.currentTurnScore.text);
    }

    [Theory]
    [InlineData(6, 3, false, false)]
    [InlineData(7, 2, true, false)]
    [InlineData(7, 3, true, true)]
    public void StageFourNeedsSevenStarsAndStageFiveTen(int starsInFirstThree, int starsInFourth, bool fourOpen, bool fiveOpen)
    {
        // Level 1's stars are the total minus 5, for level 0's 3 and level 2's 2, so 6 gives 1.
        // Stage four opens at seven stars in the first three levels and stage five at ten in the
        // first four, so 7+3 opens it and 7+2 does not.
        Start("MainMenu", s_Played, ("UnlockNumber", 4), ("LevelStars0", 3), ("LevelStars1", starsInFirstThree - 5), ("LevelStars2", 2), ("LevelStars3", starsInFourth));
        MainMenuManager.StageSelection[] stages = Get<MainMenuManager>().stageSelection;
        Assert.False(stages[2].isLocked);
        Assert.Equal(fourOpen, !stages[3].isLocked);
        Assert.Equal(fiveOpen, !stages[4].isLocked);
    }

    [Fact]
    public void FinishingTheLastStageUnlocksNothingBeyondIt()
    {
        Start("GamePlay", s_Played, ("LevelToLoad", 4), ("UnlockNumber", 4), ("LevelStars0", 3), ("LevelStars1", 3), ("LevelStars2", 3), ("LevelStars3", 3));
        // With the last stage loaded and the unlock number already 4, the unlock number stays at
        // 4.
        GameManager.instance.CheckAndUnlockNextLevel();
        Assert.Equal(4, PlayerPrefs.GetInt("UnlockNumber", 0));
        Run("tap Pause", "tap Home", "wait 0.2");
        Assert.Equal("MainMenu", Scene);
        // Back in the menu, stage five (index 4) is open.
        Assert.False(Get<MainMenuManager>().stageSelection[4].isLocked);
    }

    [Fact]
    public void TheVideoIsOfferedOnceNoThanksFailsAndPauseWorksOnlyInPlay()
    {
        Start("GamePlay", s_Played);
        Launch(-60);
        Run("wait 1.5");
        GameManager.instance.CheckIfRewardedAvailable();
        Run("wait 1.5");
        // The rewarded offer is shown and switches the game state to rewarded.
        Assert.True(Shown("RewardedPanel"));
        Assert.Equal(GameManager.GameState.rewarded, GameManager.instance.gameState);
        Run("tap No Thanks");
        Assert.True(Shown("LevelFailPanel"));
        // After the fail panel, OnPause leaves the time scale at 1 and shows no pause panel.
        GameManager.instance.OnPause();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Shown("PausePanel"));
    }

    [Fact]
    public void CheckpointsCountInOrderAndPastTheLastOneTheCartIsGoingTheWrongWay()
    {
        Start("GamePlay", s_Played);
        GameManager game = GameManager.instance;
        Car.position = new Vector3(30f, 0f, 30f);
        Run("wait 0.1");
        // At (30, 0, 30) the next checkpoint becomes SpwanPoint2.
        Assert.Equal("SpwanPoint2", game.nextCheckPointToReach.name);
        Car.position = new Vector3(0f, 0f, 30f);
        Run("wait 0.1");
        // Reaching SpwanPoint2 makes it the last spawn point and moves the target on to
        // SpwanPoint3.
        Assert.Equal("SpwanPoint2", game.lastSpwanPoint.name);
        Assert.Equal("SpwanPoint3", game.nextCheckPointToReach.name);
        Car.position = new Vector3(30f, 0f, 64f);
        Run("wait 0.1");
        Assert.False(Shown("WrongWay"));
        // Moving the target past SpwanPoint3 to SpwanPoint4 makes the same position count as the
        // wrong way.
        game.GetNextCheckPoint();
        Run("wait 0.1");
        Assert.Equal("SpwanPoint4", game.nextCheckPointToReach.name);
        Assert.True(Shown("WrongWay"));
    }
}
