/*
 * Plays the game's scenes end to end as a player would. Each fact starts a scene with saved
 * PlayerPrefs key/value pairs, then drives it with input command strings such as tap, key, touch,
 * move, up and wait. It then asserts on what is shown, on texts, sounds, log lines, time scale and
 * saved values. Run applies its commands in order, so an assertion after a Run sees the state left
 * by all of them. Start can be called again inside one fact, and a later Start's pairs set up that
 * launch.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The game's scenes played from the start as a player would.
/// </summary>
public class GameTests : PlayTest
{
    /// <summary>
    /// Marks the tutorial as already played. Without it, starting MainMenu lands in Tutorial, as
    /// the first fact shows, so every menu or gameplay test passes it.
    /// </summary>
    static readonly (string, int) s_Played = ("TutorialPlayed", 1);

    [Fact]
    public void LaunchGoesToTheTutorialFirstThenShowsTheMenuWithSavedProgress()
    {
        // With no saved progress, launching the menu redirects to the tutorial.
        Start("MainMenu");
        Assert.Equal("Tutorial", Scene);

        // UnlockNumber 1 opens the second stage (index 1) and leaves index 2 locked. LevelStars0 2
        // saves two stars for the first stage, which shows star index 1 of stage 0.
        Start("MainMenu", s_Played, ("UnlockNumber", 1), ("LevelStars0", 2));
        Assert.Equal("MainMenu", Scene);
        AudioSource music = SoundManager.instance.backgroundSoundSource;
        Assert.True(music.isPlaying);
        Assert.Equal("MenuMusic", music.clip.name);
        // The menu cart turns by itself, so its heading read half a second later must differ.
        float heading = Find("MenuCart").transform.eulerAngles.y;
        Run("wait 0.5");
        Assert.NotEqual(heading, Find("MenuCart").transform.eulerAngles.y);
        MainMenuManager.StageSelection[] stages = Get<MainMenuManager>().stageSelection;
        Assert.True(stages[1].unlockedObj.activeSelf && !stages[1].lockedObj.activeSelf && !stages[1].isLocked);
        Assert.True(stages[2].isLocked && stages[2].lockedObj.activeSelf);
        Assert.True(stages[0].levelStars[1].activeSelf);
    }

    [Fact]
    public void StageSelectionShowsLockedNoticeAndOpensAnUnlockedStage()
    {
        Start("MainMenu", s_Played);
        Run("tap Play");
        Assert.True(Shown("StageSelectionPanel") && !Shown("MainMenuPanel"));
        Run("tap Back");
        Assert.True(Shown("MainMenuPanel") && !Shown("StageSelectionPanel"));
        // With only the tutorial marked as played, stage three is locked, so tapping it raises the
        // notice rather than loading.
        Run("tap Play", "tap Stage3");
        Assert.Equal("Finish stage 2 to unlock stage 3.", TextOf("NotificationText"));
        Run("tap OK");
        Assert.False(Shown("NotificationPanel"));
        // Stage1 saves index 0 as LevelToLoad, shows the loading bar and logs the analytics start
        // before the scene has changed. The scene only switches after the following wait.
        Run("tap Stage1");
        Assert.Equal(0, PlayerPrefs.GetInt("LevelToLoad", -1));
        Assert.True(Shown("LoadingBar"));
        Assert.True(Logged("GameAnalytics event: Start Level_0"));
        Run("wait 0.2");
        Assert.Equal("GamePlay", Scene);
        // The first stage allows 15 turns; the second stage reads 0/16 in a later fact.
        Assert.Equal("0/15", TextOf("TurnCount"));
    }

    [Fact]
    public void EscapeAndExitShowTheExitPanelMoreAppsOpensItsAddressHelpOpensTheTutorial()
    {
        Start("MainMenu", s_Played);
        Animation playAnimation = Find("Play").GetComponent<Animation>();
        Run("key Escape");
        Assert.True(Shown("ExitPanel") && !Shown("MenuCart"));
        Assert.True(Logged("Interstitial shown"));
        Run("tap No");
        Assert.True(Shown("MainMenuPanel") && !Shown("ExitPanel") && playAnimation.isPlaying);
        // Exit from the menu stops the Play button animation that tapping No had left running.
        Run("tap Exit");
        Assert.True(Shown("ExitPanel") && !playAnimation.isPlaying);
        // Yes only sets Application.quitting and the menu stays, so the taps that follow still act
        // on it.
        Run("tap Yes");
        Assert.True(Application.quitting);
        Run("tap No", "tap More Apps", "tap Logo");
        Assert.True(Logged("OpenURL https://example.com/more-apps"));
        Assert.True(Logged("GameAnalytics event: Start Working fine"));
        Run("tap Help", "wait 0.1");
        Assert.Equal("Tutorial", Scene);
    }

    [Fact]
    public void TutorialLaunchesThenSteersToTheFinishAndSavesThatItWasPlayed()
    {
        Start("Tutorial");
        Assert.False(Shown("Back"));
        Run("wait 1");
        // Assert.StartsWith takes the expected prefix first, so the shown text must be a prefix of
        // the full sentence: after one second the line is still being written out. The next check
        // rules out an empty prefix.
        Assert.StartsWith(TextOf("TutorialText"), "Pull back and let go to launch the cart.");
        Assert.NotEqual("", TextOf("TutorialText"));
        Run("wait 3");
        Assert.Equal("Pull back and let go to launch the cart.", TextOf("TutorialText"));
        Assert.True(Shown("Hand"));
        // Though launched at 15, the cart ends at x 0, so the first tutorial step does not let the
        // player steer.
        Launch(15);
        Run("wait 7");
        Assert.Equal(0f, Car.position.x, 3);
        Assert.True(Car.position.z > 25f);
        Assert.Equal("Pull back, drag sideways to steer, then let go.", TextOf("TutorialText"));
        Assert.True(Shown("Blocker") && Shown("Hand"));
        // In the steering step the same Launch(15) does turn the cart, to a heading of 75 within
        // one decimal.
        Launch(15);
        Assert.Equal(75f, Heading, 1);
        Run("wait 2");
        Assert.True(Shown("TutorialCompletePanel"));
        Assert.True(SoundManager.instance.GetComponent<AudioSource>().isPlaying);
        Run("tap OK", "wait 0.2");
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialPlayed", 0));
        Assert.Equal("MainMenu", Scene);

        // Once played, the tutorial shows Back, which returns to the menu.
        Start("Tutorial", s_Played);
        Run("tap Back", "wait 0.2");
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void StageIsBuiltFromTheSavedChoiceAndAFingerHoldsSteersAndLaunchesTheCart()
    {
        // LevelToLoad 1 builds the second stage, which appears as a clone named Stage2(Clone).
        Start("GamePlay", s_Played, ("LevelToLoad", 1));
        Assert.True(Shown("Stage2(Clone)"));
        Assert.Equal("0/16", TextOf("TurnCount"));
        Assert.Equal("SpwanPoint1", GameManager.instance.lastSpwanPoint.name);
        Assert.Equal("SpwanPoint2", GameManager.instance.nextCheckPointToReach.name);
        // Touching and pulling 200 pixels straight back (y 1200 to 1400) fills the launch gauge to
        // 1.
        Run("touch 540 1200", "move 540 1400 5");
        Assert.Equal(1f, Find("LaunchGauge").GetComponent<UnityEngine.UI.Image>().fillAmount, 3);
        // Keeping the pull and moving 70 pixels sideways before release gives a heading of 10
        // degrees. A second later that launch has used one turn and the car moves at speed 10.
        Run("move 470 1400 10", "up");
        Assert.Equal(10f, Heading, 1);
        Run("wait 1");
        Assert.Equal("1/16", TextOf("TurnCount"));
        Assert.Equal(10f, Car.GetComponent<Rigidbody>().velocity.magnitude, 1);
        float progress = Find("ProgressBar").GetComponent<UnityEngine.UI.Image>().fillAmount;
        Assert.InRange(progress, 0.05f, 0.5f);
        // The car icon's y follows progress linearly. For example, progress 0.2 must put it at 400
        // + 1000 * 0.2 = 600.
        Assert.Equal(400f + 1000f * progress, Find("CarIcon").transform.position.y, 1);
        Assert.False(Shown("WrongWay"));
        // A launch at -85 brings up the wrong-way sign within a tenth of a second.
        Launch(-85);
        Run("wait 0.1");
        Assert.True(Shown("WrongWay"));
    }

    [Fact]
    public void PauseStopsTimeAndSoundsUntilResume()
    {
        Start("GamePlay", s_Played);
        Launch();
        Run("wait 0.5", "tap Pause");
        // z is read after the pause. An equal z a second later shows the cart froze, and a larger
        // z after Resume shows it moves again.
        float z = Car.position.z;
        Run("wait 1");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Shown("PausePanel"));
        Assert.Equal(z, Car.position.z);
        Assert.True(SoundManager.instance.backgroundSoundSource.mute);
        Assert.False(Source("Acceleration Sound").isPlaying);
        Run("tap Resume", "wait 0.5");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Shown("GameUIPanel") && !Shown("PausePanel"));
        Assert.True(Car.position.z > z);
        Assert.False(SoundManager.instance.backgroundSoundSource.mute);
        Assert.True(Source("Acceleration Sound").isPlaying);
    }

    [Fact]
    public void LeavingTheTrackOffersTheVideoWhichRespawnsThenFailsWithoutOne()
    {
        Start("GamePlay", s_Played);
        // A launch at -60 leaves the track within 1.5 seconds, which stops the car and offers the
        // rewarded video.
        Launch(-60);
        Run("wait 1.5");
        Assert.True(Shown("RewardedPanel"));
        Assert.Equal(Vector3.zero, Car.GetComponent<Rigidbody>().velocity);
        Assert.True(SoundManager.instance.GetComponent<AudioSource>().isPlaying);
        // Watching respawns the car at the origin in the start state. The second off-track launch
        // shows no panel after 0.8 seconds and goes straight to the fail panel by 1.8, so the
        // video is offered only once. The failure is logged with score 2.
        Run("tap Watch", "wait 0.1");
        Assert.Equal(Vector3.zero, Car.position);
        Assert.True(Shown("GameUIPanel"));
        Assert.Equal(GameManager.GameState.start, GameManager.instance.gameState);
        Launch(-60);
        Run("wait 0.8");
        Assert.False(Shown("LevelFailPanel") || Shown("RewardedPanel"));
        Run("wait 1");
        Assert.True(Shown("LevelFailPanel"));
        Assert.True(Logged("Interstitial shown"));
        Assert.True(Logged("GameAnalytics event: Fail Level_0 score 2"));
    }

    [Fact]
    public void CompletingAStageSavesScoreStarsAndUnlockThenAsksToRate()
    {
        Start("GamePlay", s_Played);
        // The assertions expect this drive to finish the first stage in three turns: score 3,
        // three stars and UnlockNumber 1.
        DriveStageOne();
        Assert.True(Shown("RateUsPanel"));
        Assert.True(SoundManager.instance.GetComponent<AudioSource>().isPlaying);
        Assert.True(Logged("Interstitial shown"));
        Assert.True(Logged("GameAnalytics event: Complete Level_0 score 3"));
        Assert.Equal(3, PlayerPrefs.GetInt("TurnScoresLevel0", 0));
        Assert.Equal(3, PlayerPrefs.GetInt("LevelStars0", 0));
        Assert.Equal(1, PlayerPrefs.GetInt("UnlockNumber", 0));
        // Rate opens the store link, after which the level-complete panel with its third star is
        // shown.
        Run("tap Rate");
        Assert.True(Logged("OpenURL https://play.google.com/store/apps/details?id=com.example.cartgame"));
        Assert.True(Shown("LevelCompletePanel") && Shown("Star3"));
        Assert.Equal("3", TextOf("BestTurns"));
        Assert.Equal("3", TextOf("YourTurns"));
        // Next returns to the menu on the stage selection, where stage two is now open because
        // UnlockNumber was saved as 1.
        Run("tap Next", "wait 0.2");
        Assert.Equal("MainMenu", Scene);
        Assert.True(Shown("StageSelectionPanel"));
        Assert.False(Get<MainMenuManager>().stageSelection[1].isLocked);
    }

    [Fact]
    public void RestartAndHomeLoadTheirScenes()
    {
        Start("GamePlay", s_Played);
        Launch();
        // Restart from the pause panel shows an interstitial and reloads with time scale back at
        // 1, so the pause does not carry into the new scene.
        Run("tap Pause", "tap Restart");
        Assert.True(Shown("LoadingBar"));
        Assert.True(Logged("Interstitial shown"));
        Run("wait 0.2");
        Assert.Equal("GamePlay", Scene);
        Assert.Equal("0/15", TextOf("TurnCount"));
        Assert.Equal(1f, Time.timeScale);
        Launch(-60);
        // No Thanks declines the video, so the fail panel's Home button can load the menu.
        Run("wait 1.5", "tap No Thanks", "tap Home", "wait 0.2");
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void OneSoundManagerLivesAcrossScenesAndPlaysItsSounds()
    {
        Start("MainMenu", s_Played);
        SoundManager first = SoundManager.instance;
        Run("tap Play", "tap Stage1", "wait 0.2");
        Assert.Equal("GamePlay", Scene);
        // The manager from the menu is the same instance found after loading GamePlay, so it
        // survives the scene change; its background music is stopped there.
        Assert.Same(first, Get<SoundManager>());
        Assert.False(first.backgroundSoundSource.isPlaying);
        // FindAllSources is called first in the new scene, and StopSound then mutes the stage's
        // Acceleration Sound as well as the music. Both objects stay active: stopping mutes rather
        // than deactivates.
        first.FindAllSources();
        first.StopSound();
        Assert.True(first.backgroundSoundSource.mute && Source("Acceleration Sound").mute);
        Assert.True(first.gameObject.activeSelf && Find("Acceleration Sound").activeSelf);
        first.ResumeSound();
        Assert.False(first.backgroundSoundSource.mute);
        first.PlayObjectiveAchievedSound();
        first.PlayRefreeWhistleSound();
        Assert.True(first.GetComponent<AudioSource>().isPlaying && Source("Refree Audio").isPlaying);
    }

    [Fact]
    public void CartEngineFollowsPlayAndSpeedAndHitSoundsDoNotLayer()
    {
        Start("GamePlay", s_Played);
        AudioSource engine = Source("Acceleration Sound");
        Assert.True(engine.isPlaying);
        // The engine sound idles at pitch 1 and reaches 1.5 half a second after a launch.
        Assert.Equal(1f, engine.pitch);
        Launch();
        Run("wait 0.5");
        Assert.Equal(1.5f, engine.pitch, 3);
        PlayCarSound sounds = Car.GetComponent<PlayCarSound>();
        AudioSource hits = Source("Ground Hit Sound");
        // A ground hit plays at a pitch somewhere in 0.8..2.3.
        sounds.PlayGroundHitSound();
        Assert.InRange(hits.pitch, 0.8f, 2.3f);
        Run("wait 0.6");
        // Rock and Tree hits 0.3 seconds apart leave the hit source silent 0.3 seconds after the
        // last one, so hit sounds do not stack.
        sounds.PlayHitSound("Rock");
        Run("wait 0.3");
        sounds.PlayHitSound("Tree");
        Run("wait 0.3");
        Assert.False(hits.isPlaying);
        // Pausing both stops and mutes the engine sound.
        Run("tap Pause");
        Assert.False(engine.isPlaying);
        Assert.True(engine.mute);
    }

    [Fact]
    public void TappingAButtonPlaysItsClick()
    {
        Start("MainMenu", s_Played);
        // A button's click plays from a source named like the button.
        Run("tap More Apps");
        Assert.True(Source("More Apps").isPlaying);
    }
}
