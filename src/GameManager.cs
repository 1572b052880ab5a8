/*
 * Runs one play session as a singleton. Awake takes the stage index from the saved "LevelToLoad"
 * preference unless openLevelOfMyChoice is set. In the "GamePlay" scene it instantiates that stage
 * prefab from Resources, collects its spawn points as ordered checkpoints and places the car; in
 * any other scene it starts the tutorial hand animation. Update feeds the touch handler its
 * turning mode, drives the progress bar from the distance to the stage's EndPoint, toggles a
 * wrong-direction warning and consumes the rewarded-ad flags. A lost run first offers a rewarded
 * video, and a finished run saves best turns, stars and the unlock index to PlayerPrefs before the
 * results show.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// The value start doubles as the running state: OnPause acts only from start, and OnResume and
    /// OnRewardedComplete return to it.
    /// </summary>
    public enum GameState
    {
        start,
        paused,
        rewarded,
        levelComplete,
        levelFail,


    }


    public GameState gameState;
    /// <summary>
    /// Assigned in Awake, so the most recently woken GameManager is the one other scripts reach
    /// through this field.
    /// </summary>
    public static GameManager instance;

    /// <summary>
    /// This is the input that OpenLevel and TurnCarEngineAndInputIntake_ON enable; inputHandler
    /// below is set disabled on every path in this class.
    /// </summary>
    public TouchInputHandler touchHandler;
    public InputHandler inputHandler;

    public GameObject car;
    public GameObject gameCamera;

    /// <summary>
    /// Zero-based stage index, 0 to 4. It picks the case in OpenLevel and suffixes the
    /// "TurnScoresLevel" and "LevelStars" preference keys.
    /// </summary>
    public int currentLevelIndex;
    /// <summary>
    /// Turns made in this session, raised only through IncreaseCarTurnCounter. Lower is better for
    /// both the best score and the stars.
    /// </summary>
    public int carTurnCounter;
    /// <summary>
    /// Per-stage turn budget for three stars, set by OpenLevel. CalculateStars derives the two-star
    /// limit from it.
    /// </summary>
    public int stageTurnCountToGet3Stars;

    /// <summary>
    /// When true, Awake keeps the Inspector value of currentLevelIndex instead of reading
    /// "LevelToLoad".
    /// </summary>
    public bool openLevelOfMyChoice;

    //Level 01 variables
    [Header("Stage 1 variables")]
    public GameObject level1TrackPosition;
    public GameObject level1CarPosition;

    //Level 02 variables
    [Header("Stage 2 variables")]
    public GameObject level2TrackPosition;
    public GameObject level2CarPosition;

    //Level 03 variables
    [Header("Stage 3 variables")]
    public GameObject level3TrackPosition;
    public GameObject level3CarPosition;

    //Level 04 variables
    [Header("Stage 4 variables")]
    public GameObject level4TrackPosition;
    public GameObject level4CarPosition;

    //Level 05 variables
    [Header("Stage 5 variables")]
    public GameObject level5TrackPosition;
    public GameObject level5CarPosition;


    /// <summary>
    /// Position and rotation the car is put back to when OnRewardedComplete continues the run.
    /// </summary>
    public GameObject lastSpwanPoint;

    /// <summary>
    /// Current target checkpoint, read by Update for the wrong-direction test and advanced by
    /// GetNextCheckPoint.
    /// </summary>
    public GameObject nextCheckPointToReach;

    /// <summary>
    /// Filled in hierarchy order from the stage's "SpwanPoints" child by OpenLevel; checkPointIndex
    /// walks it from 0.
    /// </summary>
    public List<GameObject> spwanPoints;


    /// <summary>
    /// Car-to-EndPoint distance taken once at level start; it is the denominator of the progress
    /// fraction in Update.
    /// </summary>
    float totalDistance;
    float currentDistance;
    GameObject endPoint;
    GameObject stage;

    string sceneName;

    /// <summary>
    /// Index of the next spawn point GetNextCheckPoint will hand out.
    /// </summary>
    int checkPointIndex;
    /// <summary>
    /// Set when the final spawn point becomes the target; Update then switches from the facing test
    /// to a z-position test.
    /// </summary>
    bool lastCheckPointReached;

    /// <summary>
    /// Raised from outside when a rewarded video finishes or closes. Update clears each flag before
    /// calling OnRewardedComplete or OnRewardedClose, so each raise is handled once.
    /// </summary>
    public bool rewardedCompleted;
    public bool rewardedClosed;



    private void Awake()
    {
        // Resets the time scale to normal whenever this manager wakes.
        Time.timeScale = 1;
        instance = this;

        if (!openLevelOfMyChoice)
        {
            // Falls back to stage 0 when no choice has been stored.
            currentLevelIndex = PlayerPrefs.GetInt("LevelToLoad", 0);
        }

        gameState = GameState.start;

       


        // Cached because Update skips all gameplay logic outside the "GamePlay" scene.
        sceneName = SceneManager.GetActiveScene().name;

        if (sceneName.Equals("GamePlay"))
        {
            OpenLevel(currentLevelIndex);
        }
        else
        {
            OpenTutorial();
        }

        // Runs in every scene, so the rewarded video is prepared before CheckIfRewardedAvailable
        // queries it.
        Ads.instance.Initialize_Rewarded();

    }

    public void OpenTutorial()
    {
        TutorialManager.instance.StartHandAnimation();
    }


    /// <summary>
    /// Hands out spawn points in list order: each call sets the next target and advances the index,
    /// flags the last entry, and does nothing once the list is used up. With three points,
    /// successive calls target indices 0, 1 and 2; the third call sets lastCheckPointReached; a
    /// fourth leaves the target on index 2.
    /// </summary>
    public void GetNextCheckPoint()
    {
        if (checkPointIndex < spwanPoints.Count)
        {
            if (checkPointIndex == spwanPoints.Count - 1)
            {
                lastCheckPointReached = true;
                Debug.Log("Last Check Point Reached");
            }
            nextCheckPointToReach = spwanPoints[checkPointIndex];
            checkPointIndex++;
        }
        else
            return;
    }

    /// <summary>
    /// Each case sets the three-star budget (15, 16, 22, 30, 35 for stages 0 to 4), shows
    /// "turns/budget", instantiates the matching "StageN" prefab at its track marker, loads
    /// checkpoints, places and activates the car, and stores the starting distance to EndPoint. An
    /// index outside 0 to 4 matches no case and builds nothing. The distance must be taken after
    /// the car is placed, because it is measured from the car's position.
    /// </summary>
    public void OpenLevel(int levelNo)
    {
        switch (levelNo)
        {
            case 0:
                {
                    stageTurnCountToGet3Stars = 15;
                    UIManager.instance.turnCount.text = string.Empty + carTurnCounter + "/" + stageTurnCountToGet3Stars;


                    stage = Instantiate(Resources.Load("Stage1", typeof(GameObject)), level1TrackPosition.transform.position, level1TrackPosition.transform.rotation) as GameObject;
                    // The prefab needs a child named "SpwanPoints" whose children are the
                    // checkpoints. Transform.Find returns null without it, and this line then
                    // throws.
                    foreach (Transform spwanPoint in stage.transform.Find("SpwanPoints").gameObject.transform)
                    {
                        Debug.Log(spwanPoint.gameObject.name);
                        spwanPoints.Add(spwanPoint.gameObject);
                    }
                    // Makes spawn point 0 the first target.
                    GetNextCheckPoint();
                    touchHandler.enabled = true;
                    inputHandler.enabled = false;

                    car.transform.SetPositionAndRotation(level1CarPosition.transform.position, level1CarPosition.transform.rotation);

                    car.SetActive(true);

                    endPoint = stage.transform.Find("EndPoint").gameObject;
                    // Measured after placing the car, so the progress bar starts at 0.
                    totalDistance = Vector3.Distance(car.transform.position, endPoint.transform.position);
                    break;
                }
            case 1:
                {
                    stageTurnCountToGet3Stars = 16;
                    UIManager.instance.turnCount.text = string.Empty + carTurnCounter + "/" + stageTurnCountToGet3Stars;

                    car.transform.SetPositionAndRotation(level2CarPosition.transform.position, level2CarPosition.transform.rotation);

                    car.SetActive(true);

                    stage = Instantiate(Resources.Load("Stage2", typeof(GameObject)), level2TrackPosition.transform.position, level2TrackPosition.transform.rotation) as GameObject;
                    foreach (Transform spwanPoint in stage.transform.Find("SpwanPoints").gameObject.transform)
                    {
                        Debug.Log(spwanPoint.gameObject.name);
                        spwanPoints.Add(spwanPoint.gameObject);
                    }
                    GetNextCheckPoint();

                    endPoint = stage.transform.Find("EndPoint").gameObject;
                    totalDistance = Vector3.Distance(car.transform.position, endPoint.transform.position);

                    touchHandler.enabled = true;
                    inputHandler.enabled = false;

                    break;
                }
            case 2:
                {
                    stageTurnCountToGet3Stars = 22;
                    UIManager.instance.turnCount.text = string.Empty + carTurnCounter + "/" + stageTurnCountToGet3Stars;

                    car.transform.SetPositionAndRotation(level3CarPosition.transform.position, level3CarPosition.transform.rotation);

                    car.SetActive(true);

                    stage = Instantiate(Resources.Load("Stage3", typeof(GameObject)), level3TrackPosition.transform.position, level3TrackPosition.transform.rotation) as GameObject;
                    foreach (Transform spwanPoint in stage.transform.Find("SpwanPoints").gameObject.transform)
                    {
                        Debug.Log(spwanPoint.gameObject.name);
                        spwanPoints.Add(spwanPoint.gameObject);
                    }
                    GetNextCheckPoint();

                    endPoint = stage.transform.Find("EndPoint").gameObject;
                    totalDistance = Vector3.Distance(car.transform.position, endPoint.transform.position);

                    touchHandler.enabled = true;
                    inputHandler.enabled = false;

                    break;
                }
            case 3:
                {

                    stageTurnCountToGet3Stars = 30;
                    UIManager.instance.turnCount.text = string.Empty + carTurnCounter + "/" + stageTurnCountToGet3Stars;

                    car.transform.SetPositionAndRotation(level4CarPosition.transform.position, level4CarPosition.transform.rotation);

                    car.SetActive(true);

                    stage = Instantiate(Resources.Load("Stage4", typeof(GameObject)), level4TrackPosition.transform.position, level4TrackPosition.transform.rotation) as GameObject;
                    foreach (Transform spwanPoint in stage.transform.Find("SpwanPoints").gameObject.transform)
                    {
                        Debug.Log(spwanPoint.gameObject.name);
                        spwanPoints.Add(spwanPoint.gameObject);
                    }
                    GetNextCheckPoint();

                    endPoint = stage.transform.Find("EndPoint").gameObject;
                    totalDistance = Vector3.Distance(car.transform.position, endPoint.transform.position);

                    touchHandler.enabled = true;
                    inputHandler.enabled = false;

                    break;
                }
            case 4:
                {
                    stageTurnCountToGet3Stars = 35;
                    UIManager.instance.turnCount.text = string.Empty + carTurnCounter + "/" + stageTurnCountToGet3Stars;

                    car.transform.SetPositionAndRotation(level5CarPosition.transform.position, level5CarPosition.transform.rotation);

                    car.SetActive(true);

                    stage = Instantiate(Resources.Load("Stage5", typeof(GameObject)), level5TrackPosition.transform.position, level5TrackPosition.transform.rotation) as GameObject;
                    foreach (Transform spwanPoint in stage.transform.Find("SpwanPoints").gameObject.transform)
                    {
                        Debug.Log(spwanPoint.gameObject.name);
                        spwanPoints.Add(spwanPoint.gameObject);
                    }
                    GetNextCheckPoint();

                    endPoint = stage.transform.Find("EndPoint").gameObject;
                    totalDistance = Vector3.Distance(car.transform.position, endPoint.transform.position);

                    touchHandler.enabled = true;
                    inputHandler.enabled = false;

                    break;
                }

        }
    }

    /// <summary>
    /// Refreshes the label after each turn; for example, the 16th turn on stage 0 reads "16/15".
    /// </summary>
    public void IncreaseCarTurnCounter()
    {
        carTurnCounter++;
        UIManager.instance.turnCount.text = string.Empty + carTurnCounter + "/" + stageTurnCountToGet3Stars;
    }

    /// <summary>
    /// Acts only from the running state, so pause requests during a rewarded offer, after a fail or
    /// after completion are ignored.
    /// </summary>
    public void OnPause()
    {
        if (gameState == GameState.start)
        {
            gameState = GameState.paused;
            car.GetComponent<PlayCarSound>().MuteAllCarSounds();
            SoundManager.instance.StopSound();
            UIManager.instance.OnPause();
        }
    }

    /// <summary>
    /// Sets start without checking the previous state.
    /// </summary>
    public void OnResume()
    {
        gameState = GameState.start;
        SoundManager.instance.ResumeSound();
        car.GetComponent<PlayCarSound>().UnMuteAllCarSounds();
        UIManager.instance.OnResume();
    }

    /// <summary>
    /// The home, restart, next and watch-video buttons are forwarded to UIManager unchanged.
    /// </summary>
    public void OnHome()
    {
        UIManager.instance.OnHome();
    }

    public void OnRestart()
    {
        UIManager.instance.ReStart();
    }

    public void OnNext()
    {
        UIManager.instance.OnNext();
    }
    public void OnRewarded_WatchVideo()
    {
        UIManager.instance.OnRewarded_WatchVideo();
    }


    private void Update()
    {
        if (!sceneName.Equals("GamePlay"))
            return;
        // A nearly stopped car (speed under 0.1) gives the touch handler turning mode 1, and a
        // moving car gives mode 2.
        if (car.GetComponent<Rigidbody>().velocity.magnitude < .1f)
        {
            touchHandler.rotationHandler = 1;
        }
        else
        {
            touchHandler.rotationHandler = 2;

        }
        // Progress = (total - current) / total; a total of 200 with 50 left gives 0.75. The value
        // drops below 0 if the car ends up farther from EndPoint than where it started.
        currentDistance = Vector3.Distance(car.transform.position, endPoint.transform.position);
        UIManager.instance.SetProgressTrack(((totalDistance - currentDistance) / totalDistance));

        if (nextCheckPointToReach != null)
        {
            // After the last checkpoint, being past its z coordinate counts as the wrong way.
            // Before that, facing against the checkpoint's forward counts: a dot product below
            // -0.8 means more than about 143 degrees apart.
            if (lastCheckPointReached && car.transform.position.z > nextCheckPointToReach.transform.position.z)
            {
                UIManager.instance.ShowWrongDirectionIndicator();
            }
            else
            {
                var dot = Vector3.Dot(car.transform.forward, nextCheckPointToReach.transform.forward);
                if (dot < -.8f)
                {
                    UIManager.instance.ShowWrongDirectionIndicator();
                }
                else
                {
                    UIManager.instance.DisableWrongDirectionIndicator();
                }
            }

        }

        if (rewardedCompleted)
        {
            rewardedCompleted = false;
            OnRewardedComplete();
        }
        if (rewardedClosed)
        {
            rewardedClosed = false;
            OnRewardedClose();
        }

    }


    /// <summary>
    /// Declining shows the fail screen at once, without the one-second delay LevelFail uses, and
    /// leaves gameState unchanged.
    /// </summary>
    public void OnRewarded_NoThanks()
    {
        Debug.Log("OnRewarded_NoThanks");
        SoundManager.instance.StopSound();
        car.GetComponent<PlayCarSound>().MuteAllCarSounds();
        TurnCarEngineAndInputIntake_OFF();
        SoundManager.instance.PlayLevelFailedSound();
        UIManager.instance.Invoke("OnLevelFail", 0);
    }


    /// <summary>
    /// Stops the car by disabling both input handlers and sending SetInput(-1, -1, 0) to its
    /// controller.
    /// </summary>
    public void TurnCarEngineAndInputIntake_OFF()
    {
        touchHandler.enabled = false;
        inputHandler.enabled = false;
        car.GetComponent<GolfCarController.CarControllerDrived>().SetInput(-1, -1, 0);
    }

    /// <summary>
    /// Re-enables only touch input, the same handler OpenLevel turns on.
    /// </summary>
    public void TurnCarEngineAndInputIntake_ON()
    {
        touchHandler.enabled = true;
        inputHandler.enabled = false;
    }

    /// <summary>
    /// The guard allows at most one offer per run end, since calls made while a video is offered or
    /// after a fail are ignored. With a video ready, the car stops, the fail sound plays and the
    /// reward panel opens after half a second; without one, the level fails directly.
    /// </summary>
    public void CheckIfRewardedAvailable()
    {
        if (gameState != GameState.levelFail && gameState != GameState.rewarded)
        {

            if (Ads.instance.CheckRewardedVideoAvailability())
            {
                gameState = GameState.rewarded;
                TurnCarEngineAndInputIntake_OFF();
                SoundManager.instance.StopSound();
                car.GetComponent<PlayCarSound>().MuteAllCarSounds();
                SoundManager.instance.PlayLevelFailedSound();
                // Invoke looks the method up by name, so this string must match a UIManager
                // method.
                UIManager.instance.Invoke("ShowRewardePanel", .5f);
            }
            else
            {
                gameState = GameState.levelFail;
                LevelFail();
            }
        }
    }

    /// <summary>
    /// Continues the run from lastSpwanPoint. The rigidbody is kinematic from the teleport until
    /// the end of this method, and input, sound, the gameplay UI and the camera target are restored
    /// in between.
    /// </summary>
    public void OnRewardedComplete()
    {
        gameState = GameState.start;
        car.transform.SetPositionAndRotation(lastSpwanPoint.transform.position, lastSpwanPoint.transform.rotation);
        car.GetComponent<Rigidbody>().isKinematic = true;

        TurnCarEngineAndInputIntake_ON();

        SoundManager.instance.ResumeSound();
        car.GetComponent<PlayCarSound>().UnMuteAllCarSounds();

        UIManager.instance.ChangeUiState(UIManager.UI_State.gameplay);

        gameCamera.GetComponent<Camera_Script>().target = car.transform;
        car.GetComponent<Rigidbody>().isKinematic = false;

    }

    /// <summary>
    /// Ends the run like declining the offer does, but also records levelFail.
    /// </summary>
    public void OnRewardedClose()
    {
        gameState = GameState.levelFail;
        Debug.Log("OnRewarded_NoThanks");
        SoundManager.instance.StopSound();
        car.GetComponent<PlayCarSound>().MuteAllCarSounds();
        TurnCarEngineAndInputIntake_OFF();
        SoundManager.instance.PlayLevelFailedSound();
        UIManager.instance.Invoke("OnLevelFail", 0);
    }

    /// <summary>
    /// The fail screen appears one second later through Invoke by name; gameState is set first so
    /// CheckIfRewardedAvailable ignores any further calls.
    /// </summary>
    public void LevelFail()
    {
        gameState = GameState.levelFail;
        Debug.Log("Failed");

        TurnCarEngineAndInputIntake_OFF();
        SoundManager.instance.StopSound();
        car.GetComponent<PlayCarSound>().MuteAllCarSounds();

        TurnCarEngineAndInputIntake_OFF();
        SoundManager.instance.PlayLevelFailedSound();
        UIManager.instance.Invoke("OnLevelFail", 1f);

    }



    /// <summary>
    /// All results are saved and pushed to the UI before UIManager.OnLevelComplete shows the panel.
    /// </summary>
    public void LevelComplete()
    {
        gameState = GameState.levelComplete;
        TurnCarEngineAndInputIntake_OFF();

        Debug.Log("Complete");

        CaluculateBestTurnScores();

        CalculateStars();
        CheckAndUnlockNextLevel();

        SoundManager.instance.StopSound();
        car.GetComponent<PlayCarSound>().MuteAllCarSounds();
       
        UIManager.instance.OnLevelComplete();
        SoundManager.instance.PlayLevelCompleteSound();

    }

    /// <summary>
    /// Keeps the lowest turn count per stage under "TurnScoresLevel" plus the index, and the first
    /// completion always stores. With 18 stored, a run of 14 saves 14, while a run of 20 leaves 18.
    /// </summary>
    public void CaluculateBestTurnScores()
    {
        if (!PlayerPrefs.HasKey("TurnScoresLevel" + currentLevelIndex))
        {
            PlayerPrefs.SetInt("TurnScoresLevel" + currentLevelIndex, carTurnCounter);
        }
        else
        {
            if (carTurnCounter < PlayerPrefs.GetInt("TurnScoresLevel" + currentLevelIndex, 0))
                PlayerPrefs.SetInt("TurnScoresLevel" + currentLevelIndex, carTurnCounter);
        }

        PlayerPrefs.Save();

        UIManager.instance.currentTurnScore.text = string.Empty + carTurnCounter;
        UIManager.instance.allTimeBestTurnScore.text = string.Empty + PlayerPrefs.GetInt("TurnScoresLevel" + currentLevelIndex, 0);
    }

    /// <summary>
    /// Gives three stars within the budget, two within the budget plus 25% by integer division, and
    /// one otherwise. For stage 2 (budget 22), 25*22/100 = 5, so 23 to 27 turns earn two stars and
    /// 28 or more earn one. Saved stars never drop: two stars overwrite only values below 3, and
    /// one star only values below 2.
    /// </summary>
    public void CalculateStars()
    {
        if (carTurnCounter <= stageTurnCountToGet3Stars)
        {
            PlayerPrefs.SetInt("LevelStars" + currentLevelIndex, 3);
            UIManager.instance.ShowStars(3);
        }
        else if (carTurnCounter > stageTurnCountToGet3Stars && carTurnCounter <= (stageTurnCountToGet3Stars + ((25 * stageTurnCountToGet3Stars) / 100)))
        {
            if (PlayerPrefs.GetInt("LevelStars" + currentLevelIndex, 0) < 3)
                PlayerPrefs.SetInt("LevelStars" + currentLevelIndex, 2);
            UIManager.instance.ShowStars(2);
        }
        else
        {
            if (PlayerPrefs.GetInt("LevelStars" + currentLevelIndex, 0) < 2)
                PlayerPrefs.SetInt("LevelStars" + currentLevelIndex, 1);
            UIManager.instance.ShowStars(1);
        }

        PlayerPrefs.Save();
    }


    /// <summary>
    /// Finishing the highest unlocked stage before the last raises "UnlockNumber" to that stage plus
    /// one; replaying an earlier stage changes nothing.
    /// </summary>
    public void CheckAndUnlockNextLevel()
    {
        // Stage index 4 is the last, so it never raises the value; MainMenuManager.UnLockLevel
        // reads "UnlockNumber" on the menu.
        if (currentLevelIndex < 4)
            if (currentLevelIndex >= PlayerPrefs.GetInt("UnlockNumber", 0))
            {
                Debug.Log("in the unlocking");
                PlayerPrefs.SetInt("UnlockNumber", (currentLevelIndex + 1));
                Debug.Log(PlayerPrefs.GetInt("UnlockNumber", 0));
            }
        PlayerPrefs.Save();
    }
}
