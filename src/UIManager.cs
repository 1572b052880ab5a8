/*
 * Runs the gameplay scene's screens as a set of mutually exclusive panels chosen by UI_State.
 * Awake registers the singleton, tells SoundManager which scene is active and shows the gameplay
 * panel. The pause, resume, level complete, fail, rewarded and rate-us handlers each switch state.
 * Restart, home and next start an async scene load that fills loadingBar. Level results also call
 * the Ads singleton and send a GameAnalytics progression event built from GameManager's level
 * index and turn counter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{
    public enum UI_State
    {
        gameplay,
        pause,
        levelcomplete,
        levelfail,
        rewarded,
        loading,
        rateus
    }

    public string bundleID;
    


    /// <summary>
    /// Replaced by each Awake, so it points at the manager of the current scene.
    /// </summary>
    public static UIManager instance;
    public string _GamePlaySceneName;
    public string _MenuSceneName;
    public GameObject gameUIPanel;
    public GameObject levelCompletePanel;
    public GameObject star_1, star_2, star_3;
    public GameObject rewardedPanel;
    public GameObject levelFailPanel;
    public GameObject pausePanel;
    public GameObject loadingPanel;
    public GameObject RateUsPanel;
    public Image loadingBar;
    public GameObject pauseButton;
    // text fields 
    public Text allTimeBestTurnScore;
    public Text currentTurnScore;
    public Text turnCount; 
   

    public Image wrongIndicatorImage;

    //track progression details

    public Image trackProgressBar;
    public Image scalarObj;
    public Image refPointCar;
    public Image carImage;

    bool paused;

    void Awake()
    {
        instance = this;
        // Relies on SoundManager.instance already being set; a scene named GamePlay stops the
        // background music, and one named MainMenu starts the menu music.
        SoundManager.instance.changeSoundAccordingToScene(SceneManager.GetActiveScene().name);

        ChangeUiState(UI_State.gameplay);
    }

    /// <summary>
    /// Expects fillAmount between 0 and 1: the bar fills and scalarObj stretches vertically by the
    /// same factor, then carImage is placed at refPointCar's position.
    /// </summary>
    public void SetProgressTrack(float fillAmount)
    {
        trackProgressBar.fillAmount = fillAmount;
        scalarObj.transform.localScale = new Vector3(1f, fillAmount, 1f);
        carImage.transform.position = refPointCar.transform.position;
    }

    public void ChangeUiState(UI_State state)
    {
        // Every case sets all eight panel and button objects explicitly, so the result does not
        // depend on the previous state; only gameplay shows gameUIPanel and the pause button.
        switch (state)
        {
            case UI_State.gameplay:
                gameUIPanel.SetActive(true);
                levelCompletePanel.SetActive(false);
                levelFailPanel.SetActive(false);
                pausePanel.SetActive(false);
                loadingPanel.SetActive(false);
                pauseButton.SetActive(true);
                rewardedPanel.SetActive(false);
                RateUsPanel.SetActive(false);

                break;
            case UI_State.levelcomplete:
                gameUIPanel.SetActive(false);
                levelCompletePanel.SetActive(true);
                levelFailPanel.SetActive(false);
                pausePanel.SetActive(false);
                loadingPanel.SetActive(false);
                pauseButton.SetActive(false);
                rewardedPanel.SetActive(false);
                RateUsPanel.SetActive(false);
                break;
            case UI_State.levelfail:
                gameUIPanel.SetActive(false);
                levelCompletePanel.SetActive(false);
                levelFailPanel.SetActive(true);
                pausePanel.SetActive(false);
                loadingPanel.SetActive(false);
                pauseButton.SetActive(false);
                rewardedPanel.SetActive(false);
                RateUsPanel.SetActive(false);
                break;
            case UI_State.pause:
                gameUIPanel.SetActive(false);
                levelCompletePanel.SetActive(false);
                levelFailPanel.SetActive(false);
                pausePanel.SetActive(true);
                loadingPanel.SetActive(false);
                RateUsPanel.SetActive(false);
                pauseButton.SetActive(false);
                rewardedPanel.SetActive(false);
                break;
            case UI_State.rewarded:
                gameUIPanel.SetActive(false);
                levelCompletePanel.SetActive(false);
                rewardedPanel.SetActive(true);
                levelFailPanel.SetActive(false);
                pausePanel.SetActive(false);
                loadingPanel.SetActive(false);
                RateUsPanel.SetActive(false);
                pauseButton.SetActive(false);
                break;
            case UI_State.loading:
                gameUIPanel.SetActive(false);
                levelCompletePanel.SetActive(false);
                levelFailPanel.SetActive(false);
                pausePanel.SetActive(false);
                loadingPanel.SetActive(true);
                pauseButton.SetActive(false);
                RateUsPanel.SetActive(false);
                rewardedPanel.SetActive(false);
                break;
            case UI_State.rateus:
                gameUIPanel.SetActive(false);
                levelCompletePanel.SetActive(false);
                levelFailPanel.SetActive(false);
                pausePanel.SetActive(false);
                RateUsPanel.SetActive(true);
                loadingPanel.SetActive(false);
                pauseButton.SetActive(false);
                rewardedPanel.SetActive(false);
                break;
        }
    }

    public void OnPause()
    {
        paused = true;
        // With timeScale at 0, physics and scaled-time waits halt until OnResume sets it back to
        // 1.
        Time.timeScale = 0f;
        ChangeUiState(UI_State.pause);
    }

    public void OnResume()
    {
        paused = false;
        ChangeUiState(UI_State.gameplay);
        Time.timeScale = 1f;
    }

    public void ShowWrongDirectionIndicator()
    {
        // The active-state checks turn repeated calls into no-ops once the indicator is already in
        // the wanted state.
        if (!wrongIndicatorImage.gameObject.activeInHierarchy)
        {
            wrongIndicatorImage.gameObject.SetActive(true);
        }
    }
    public void DisableWrongDirectionIndicator()
    {
        if (wrongIndicatorImage.gameObject.activeInHierarchy)
        {
            wrongIndicatorImage.gameObject.SetActive(false);

        }
    }

    public void ReStart()
    {
        // An ad check runs only while paused is set, which OnPause sets and OnResume clears.
        if(paused)
        {
            Ads.instance.checkToShowAddOrNot();
        }
        
        ChangeUiState(UI_State.loading);
        // The scene name is passed as the coroutine's argument; _GamePlaySceneName reloads
        // gameplay.
        StartCoroutine("StartLoadingNextScene", _GamePlaySceneName);
    }


    public void OnHome()
    {
        ChangeUiState(UI_State.loading);
        StartCoroutine("StartLoadingNextScene", _MenuSceneName);
    }

    public void OnNext()
    {
        
            ChangeUiState(UI_State.loading);
       
        // Unlike OnHome, this stores MenuToOpen as 1 before loading the same menu scene.
        PlayerPrefs.SetInt("MenuToOpen", 1);
        StartCoroutine("StartLoadingNextScene", _MenuSceneName);
        
    }


    public void OnLevelComplete()
    {
        
        Ads.instance.ShowInterstitial_SE();
       
        // The level name comes from the stage being played, and the score is the number of
        // launches made.
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, "Level_" + GameManager.instance.currentLevelIndex, GameManager.instance.carTurnCounter);

        
        // Creates RateUs as 0 on the first completed level if the key is missing; this class does
        // not read the key afterwards.
        if(!PlayerPrefs.HasKey("RateUs"))
        {
            PlayerPrefs.SetInt("RateUs", 0);
            PlayerPrefs.Save();
        }

        // The rate-us prompt replaces the level complete panel until the player rates. Rating sets
        // RateUsShown and stops later prompts, while declining shows the panel but leaves the
        // prompt to appear again next time.
        if(PlayerPrefs.GetInt("RateUsShown",0) == 0)
        {
            ShowRateUs();
        }
        else
        ChangeUiState(UI_State.levelcomplete);
        
    }
    public void OnLevelFail()
    {
        // The fail path uses the same ad check as a restart from pause, not the interstitial used
        // on completion.
        Ads.instance.checkToShowAddOrNot();
        GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Fail, "Level_" + GameManager.instance.currentLevelIndex,GameManager.instance.carTurnCounter);

        ChangeUiState(UI_State.levelfail);
    }


    public void ShowRewardePanel()
    {
        ChangeUiState(UI_State.rewarded);
    }
    public void OnRewarded_WatchVideo()
    {
        Ads.instance.Show_Rewarded_Video();
    }

    public void OnRewarded_NoThanks()
    {
    }

    private void ShowRateUs()
    {
        ChangeUiState(UI_State.rateus);
    }

    public void OnRateUs()
    {
        PlayerPrefs.SetInt("RateUsShown",1);
        // Opens the store listing for bundleID, so bundleID must match the published package name,
        // then moves on to the level complete panel.
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + bundleID);
        ChangeUiState(UI_State.levelcomplete);
    }

    public void OnRateUsNoThanks()
    {
        ChangeUiState(UI_State.levelcomplete);
    }
    /// <summary>
    /// Each call turns on one star only: ShowStars(2) activates star_2 alone, so showing two stars
    /// takes calls with 1 and 2, and any other count changes nothing.
    /// </summary>
    public void ShowStars(int count)
    {
        switch(count)
        {
            case 1:
                star_1.SetActive(true);

                break;
            case 2:
                star_2.SetActive(true);
                break;
            case 3:
                star_3.SetActive(true);
                break;
        }
    }
    IEnumerator StartLoadingNextScene(string name)
    {
        AsyncOperation ao = SceneManager.LoadSceneAsync(name);
        ao.allowSceneActivation = false; //stops the next scene immediately but loads all the content

        while (true)
        {
            // As in the tutorial loader, a progress of 0.27 divided by 0.9 fills the bar to 0.3.
            float progress = Mathf.Clamp01(ao.progress / 0.9f); //gets the progress
            loadingBar.fillAmount = progress;  //sets the value for loding bar
            if (ao.progress == 0.9f)  //if progress is perfect then activate scene and stop further loading from here
            {


                // Allowing activation lets the loaded scene replace this one, which ends the loop
                // along with this object.
                ao.allowSceneActivation = true;
                StopCoroutine("StartLoadingNextScene");
               

            }
            yield return null;  //this is to waste a iteration so that it can run smoothly
        }
    }

}
