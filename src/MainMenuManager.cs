/*
 * Drives the main menu, stage selection and loading screens by switching panels through SetUI.
 * Awake sends first-time players to the tutorial scene, honours a one-shot request to open stage
 * selection, and unlocks stage buttons from the saved "UnlockNumber", gating the last two stages
 * on total stars. Picking an unlocked stage stores "LevelToLoad" for the gameplay scene, logs an
 * analytics event and loads that scene asynchronously behind a progress bar. A showcase car spins
 * every frame, and Escape or the exit button opens an exit dialog after an interstitial.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using GameAnalyticsSDK;

public class MainMenuManager : MonoBehaviour // Script to Handle Main Menu Functions onclick on different buttons
{
    public enum UI_State
    {
        MainMenu,
        StageSelection,
        loading
    }

    public UI_State ui_State;


    [Header("Main Menu Variables")]
    public string gamePlaySceneName;
    public string tutorialSceneName;
    public string moreAppsUrl;
    public GameObject mainMenuPanel;
    public GameObject exitPanel;
    public GameObject notificationPanel;
    public Text notificationText;
    public bool deletePlayerPrefs;
    public GameObject logo;
    public GameObject playButton;

    //stage selection variables
    [Header("Stage Selection Variables")]
    public GameObject stageSelectionPanel;
    public GameObject stageSelectionPlayButton;
    public GameObject stageSelectionBackButton;
    public StageSelection[] stageSelection;

    //Loading variables
    [Header("Loading Screen Variables")]
    public GameObject loadingPanel;
    public Image loadingBar;

    int unlockCounter;
    int stageCollectedStarsCount;

    public GameObject car;
    public float speed;

    /// <summary>
    /// One Inspector-filled row per stage. stageSelection is indexed by stage number, and isLocked
    /// decides whether a click loads the stage or explains how to unlock it.
    /// </summary>
    [System.Serializable]
    public class StageSelection
    {
        public int levelIndex;
        public Button levelButton;
        public GameObject lockedObj;
        public GameObject unlockedObj;
        public GameObject[] levelStars;
        public bool isLocked;
        public string howToUnlockStageText;

    }

    private void Awake()
    {
        // A first launch stores 0 and then loads the tutorial. LoadScene takes effect after the
        // current frame, so the rest of Awake still runs.
        if (!PlayerPrefs.HasKey("TutorialPlayed"))
        {
            PlayerPrefs.SetInt("TutorialPlayed", 0);
            PlayerPrefs.Save();
        }
        if (PlayerPrefs.GetInt("TutorialPlayed", 0) == 0)
        {
            SceneManager.LoadScene(tutorialSceneName);
        }


        if (!PlayerPrefs.HasKey("MenuToOpen"))
        {
            PlayerPrefs.SetInt("MenuToOpen", 0);
            PlayerPrefs.Save();
        }
        // A value of 1 is a one-shot request to open stage selection and is reset to 0. Any value
        // other than 0 or 1 leaves the panels as the scene has them.
        if (PlayerPrefs.GetInt("MenuToOpen", 0).Equals(0))
        {
            ui_State = UI_State.MainMenu;
            SetUI(ui_State);
        }

        else if (PlayerPrefs.GetInt("MenuToOpen", 0).Equals(1))
        {
            PlayerPrefs.SetInt("MenuToOpen", 0);
            ui_State = UI_State.StageSelection;
            SetUI(ui_State);
        }

        string sceneName = SceneManager.GetActiveScene().name;
        Debug.Log(sceneName);
        SoundManager.instance.changeSoundAccordingToScene(sceneName);

        UnLockLevel();

    }
    public void OnHelp()
    {
        SceneManager.LoadScene(tutorialSceneName);
    }
    /// <summary>
    /// Unlocks stages 0 through "UnlockNumber" in order. Stage index 3 needs at least 7 stars
    /// across stages 0 to 2, and index 4 needs at least 10 across 0 to 3. A failed gate returns, so
    /// no later stage unlocks either. Each unlocked stage also shows its saved stars.
    /// </summary>
    public void UnLockLevel()//function to unlock the unlocked levels when the game starts
    {
        if (!PlayerPrefs.HasKey("UnlockNumber"))
        {
            PlayerPrefs.SetInt("UnlockNumber", 0);
            PlayerPrefs.Save();
        }

        unlockCounter = PlayerPrefs.GetInt("UnlockNumber", 0);
        for (int i = 0; i <= unlockCounter; i++)
        {
            if (i == 4)
            {
                int levelsStarCount =GetTotalStarsCount(3);

                Debug.Log("Start To Unlock Level Five   :" + levelsStarCount);
                if (levelsStarCount >= 10)
                {

                }
                else
                    return;
            }
            if (i == 3)
            {
                int levelsStarCount = GetTotalStarsCount(2);
                Debug.Log("Start To Unlock Level Five   :" + levelsStarCount);
                if (levelsStarCount >=7)
                {

                }
                else
                    return;
            }
            stageSelection[i].levelButton.gameObject.GetComponent<Button>().interactable = true;
            stageSelection[i].lockedObj.SetActive(false);
            stageSelection[i].unlockedObj.SetActive(true);
            stageSelection[i].isLocked = false;

            SetStarsToCOmpletedStars(stageSelection[i].levelIndex);
        }
    }

    /// <summary>
    /// Sums saved stars for stages 0 through the given index inclusive; a stage never completed
    /// adds 0.
    /// </summary>
    public int GetTotalStarsCount(int previousLevelsCount)
    {
        int levelsStarCount = 0;
        for (int i = 0; i <= previousLevelsCount; i++)
        {
            levelsStarCount += PlayerPrefs.GetInt("LevelStars" + i, 0);

        }
        Debug.Log("Totat Stars Count is  :" + levelsStarCount);
        return levelsStarCount;
    }
    /// <summary>
    /// Activates one star object, the one at index count minus one; two saved stars activate
    /// levelStars[1]. A stage with no stars shows none.
    /// </summary>
    private void SetStarsToCOmpletedStars(int levelIndex)
    {
        stageCollectedStarsCount = PlayerPrefs.GetInt("LevelStars" + levelIndex, 0);

        if (stageCollectedStarsCount == 0)
            return;

        stageSelection[levelIndex].levelStars[stageCollectedStarsCount - 1].SetActive(true);

    }
    public void PlayPlayButtonAnimation()
    {
        playButton.GetComponent<Animation>().Play();
    }
    public void StopPlayButtonAnimation()
    {
        playButton.GetComponent<Animation>().Stop();
    }
    private void Start()
    {
        Application.targetFrameRate = 60;
        GameAnalytics.Initialize();

        Time.timeScale = 1;

        // Start runs after Awake has already read the preferences, so the cleared values are used
        // from the next menu load on.
        if (deletePlayerPrefs)
        {
            PlayerPrefs.DeleteAll();
        }
    }

    public void OpenHowToUnlockNotificationPanel(int index)
    {
        notificationPanel.SetActive(true);
        notificationText.text = string.Empty + stageSelection[index].howToUnlockStageText;
    }
    public void OnOkayNotification()
    {
        notificationPanel.SetActive(false);
    }

    /// <summary>
    /// A locked stage only shows its unlock hint. Otherwise "LevelToLoad" is stored for
    /// GameManager.Awake, the loading panel opens and the scene load starts.
    /// </summary>
    public void OnStageClick(int index)
    {
        if (stageSelection[index].isLocked)
        {
            OpenHowToUnlockNotificationPanel(index);
            return;
        }
        PlayerPrefs.SetInt("LevelToLoad", index);
        Debug.Log("loading the level :" + PlayerPrefs.GetInt("LevelToLoad", 0));

        ui_State = UI_State.loading;
        SetUI(ui_State);

        
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Level_"+index);
        StartCoroutine("StartLoadingNextScene");
    }

    /// <summary>
    /// Keeps the loading car spinning while loading. Unity's async load holds at 0.9 while
    /// allowSceneActivation is false, so dividing by 0.9 maps it onto a 0-to-1 bar: 0.45 becomes
    /// 0.5. Reaching 0.9 allows activation.
    /// </summary>
    IEnumerator StartLoadingNextScene()
    {
        AsyncOperation ao = SceneManager.LoadSceneAsync(gamePlaySceneName);
        ao.allowSceneActivation = false;
        while (true)
        {
            car.gameObject.transform.Rotate(new Vector3(0, speed, 0));
            float progress = Mathf.Clamp01(ao.progress / .9f);
            this.loadingBar.fillAmount = progress;
            if (ao.progress == 0.9f)
            {
                ao.allowSceneActivation = true;
                StopCoroutine("StartLoadingNextScene");
            }

            yield return null;
        }
    }


    private void InitializeAds()
    {
    }

    public void OnRateUsNoThanks()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Escape opens the exit dialog only from the main menu state; the other screens ignore it.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (ui_State == UI_State.MainMenu)
            {
                GameAnalytics.NewDesignEvent("On Main Menu Escape Button Pressed");
                Ads.instance.ShowInterstitial_SE();
                car.SetActive(false);
                exitPanel.SetActive(true);
            }
        }
        // Rotates speed degrees about y each frame, so the spin rate follows the frame rate set in
        // Start.
        car.gameObject.transform.Rotate(new Vector3(0, speed, 0));

    }

    /// <summary>
    /// Each state shows exactly one of the three main panels and hides the exit dialog. The car
    /// shows on the main menu and loading screens and is hidden on stage selection.
    /// </summary>
    public void SetUI(UI_State state)
    {
        switch (state)
        {
            case UI_State.MainMenu:
                {
                    mainMenuPanel.SetActive(true);
                    stageSelectionPanel.SetActive(false);
                    loadingPanel.SetActive(false);
                    exitPanel.SetActive(false);
                    car.SetActive(true);
                    break;
                }
            case UI_State.StageSelection:
                {
                    mainMenuPanel.SetActive(false);
                    stageSelectionPanel.SetActive(true);
                    loadingPanel.SetActive(false);
                    exitPanel.SetActive(false);
                    car.SetActive(false);
                    break;
                }
            case UI_State.loading:
                {
                    mainMenuPanel.SetActive(false);
                    stageSelectionPanel.SetActive(false);
                    loadingPanel.SetActive(true);
                    exitPanel.SetActive(false);
                    car.SetActive(true);

                    break;
                }
        }

    }

    public void OnPlay()//function to open the stage selection panel on clicking Play button
    {

        ui_State = UI_State.StageSelection;
        SetUI(ui_State);
    }

    public void OnStageSelectionBack()//function to go back to main Menu on clicking the stage selection panel's BACK button
    {
        ui_State = UI_State.MainMenu;
        SetUI(ui_State);
    }

    public void OnMoreApps()
    {
        Application.OpenURL(moreAppsUrl);
    }

    /// <summary>
    /// Does the same as Escape on the main menu: logs, shows an interstitial, hides the car and
    /// opens the exit dialog.
    /// </summary>
    public void OnExit()
    {
        GameAnalytics.NewDesignEvent("On Main Menu Exit Button Pressed");
        Ads.instance.ShowInterstitial_SE();
        car.SetActive(false);
        exitPanel.SetActive(true);
    }

    public void OnExitYes()
    {
        GameAnalytics.NewDesignEvent("Exit Pannel Yes Button Pressed");
        Application.Quit();
    }
    /// <summary>
    /// Closes the dialog by returning to the main menu state, which also shows the car again.
    /// </summary>
    public void OnExitNo()
    {
        GameAnalytics.NewDesignEvent("Exit Pannel No Button Pressed");
        ui_State = UI_State.MainMenu;
        SetUI(ui_State);
    }


    //for checking whether the Analytics is working properly
    public void AnalyticsCheck()
    {
        GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, "Working", "fine");

        GameAnalytics.NewDesignEvent("Working Fine");
    }
}
