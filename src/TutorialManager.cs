/*
 * Drives the in-game tutorial as one coroutine that moves tutorialState through its three values.
 * StartTutorial types the first prompt, shows the hand hint, enables TutorialInputHandler and
 * waits for straightMoveComplete. It then disables input and waits for rotateNow, which
 * SetRotationPart sets, before typing the second prompt and enabling input for the rotation step.
 * TextWriter signals the end of each prompt through textGoAhead. TutorialComplete shows the finish
 * panel, and OnOkay or OnBack records that the tutorial was played and loads the main menu behind
 * a progress bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class TutorialManager : MonoBehaviour
{
    public enum TutorialState
    {
        StraightMove,
        StraighMoveCompleted,
        RotateMove
    }
    /// <summary>
    /// Overwritten by each Awake, so the input handler always talks to the most recently woken
    /// manager.
    /// </summary>
    public static TutorialManager instance;
    public GameObject hand;
    public TutorialState tutorialState;
    public string[] tutorialStrings;
    public GameObject textContainer;
    
    public GameObject tutorialCompletePanel;
    public GameObject LoadingPanel;
    public Image loadingBar;
    public Text textBlock;
    public GameObject backButtton;
    public GameObject blocker;
    public TutorialInputHandler tutorialInputHandler;
    public bool straightMoveComplete;
    public bool rotateNow;
    public float animationTextCompleteTime;

    string textToBeWritten;
    bool textGoAhead;

    private void Awake()
    {
        instance = this;
        tutorialState = TutorialState.StraightMove;
        // Input stays off until StartTutorial reaches the first step, so drags made before the
        // prompt finishes are ignored.
        tutorialInputHandler.enabled = false;
        Debug.Log(instance);

        // The back button appears only for players who have finished the tutorial before; OnOkay
        // sets this key.
        if(PlayerPrefs.GetInt("TutorialPlayed",0).Equals(1))
        {
            backButtton.SetActive(true);
        }
        
    }
   

    public void StartHandAnimation()
    {
        // Nothing in this class starts the tutorial by itself; this call begins the whole
        // sequence.
        StartCoroutine("StartTutorial");
    }

    IEnumerator StartTutorial()
    {
        textBlock.text = string.Empty;
        textContainer.SetActive(true);
        // tutorialStrings needs at least two entries: index 0 for the straight move and index 1
        // for the rotation.
        textToBeWritten = tutorialStrings[0];
        StartCoroutine("TextWriter");
        yield return new WaitUntil(() => textGoAhead) ;
        // TextWriter raises textGoAhead after the last character; clearing it right away lets the
        // same flag gate the second prompt.
        textGoAhead = false;

        EnableStraightMoveHandAnimationAgain();
        // Real-time waits keep counting even if Time.timeScale is 0.
        yield return new WaitForSecondsRealtime(1f);
        tutorialInputHandler.enabled = true;
        yield return new WaitUntil(() => straightMoveComplete);
        tutorialInputHandler.enabled = false;
        textContainer.gameObject.SetActive(false);
        // Input is off in this state and OnDrag returns early, so the player cannot move until
        // rotateNow is set.
        tutorialState = TutorialState.StraighMoveCompleted;
        yield return new WaitUntil(() => rotateNow);
        tutorialState = TutorialState.RotateMove;
        textBlock.text = string.Empty;

        textContainer.SetActive(true);
        textToBeWritten = tutorialStrings[1];
        // blocker is turned on only for the rotation step.
        blocker.SetActive(true);
        StartCoroutine("TextWriter");
        yield return new WaitUntil(() => textGoAhead);
        textGoAhead = false;
        EnableRotatetMoveHandAnimationAgain();
        yield return new WaitForSecondsRealtime(1f);
        tutorialInputHandler.enabled = true;
        // The coroutine ends with input enabled; from here the step finishes through the input
        // handler's OnEndDrag.
        yield return null;
    }

    public void TutorialComplete()
    {
        backButtton.SetActive(false);
        tutorialInputHandler.enabled = false;
        tutorialCompletePanel.SetActive(true);
        SoundManager.instance.PlayLevelCompleteSound();
    }


    public void OnOkay()
    {
        // The flag is saved before loading starts, so the back button shows on later visits.
        PlayerPrefs.SetInt("TutorialPlayed", 1);
        PlayerPrefs.Save();
        LoadingPanel.SetActive(true);
        StartCoroutine("StartLoadingNextScene");

    }

    public void OnBack()
    {
        backButtton.SetActive(false);
        OnOkay();
    }

    IEnumerator StartLoadingNextScene()
    {
        AsyncOperation ao = SceneManager.LoadSceneAsync("MainMenu");
        ao.allowSceneActivation = false; //stops the next scene immediately but loads all the content

        while (true)
        {
            // While activation is held back, progress stops at 0.9, so dividing by 0.9 maps
            // loading onto a 0 to 1 fill: a progress of 0.45 fills the bar to 0.5.
            float progress = Mathf.Clamp01(ao.progress / 0.9f); //gets the progress
            loadingBar.fillAmount = progress;  //sets the value for loding bar
            if (ao.progress == 0.9f)  //if progress is perfect then activate scene and stop further loading from here
            {


                ao.allowSceneActivation = true;
                StopCoroutine("StartLoadingNextScene");


            }
            yield return null;  //this is to waste a iteration so that it can run smoothly
        }
    }


    public void EnableStraightMoveHandAnimationAgain()
    {
        hand.SetActive(true);
        // The trigger name selects which hint animation the hand's Animator plays.
        hand.GetComponent<Animator>().SetTrigger("StraightMove");
    }
    public void DisableStraightMoveHandAnimation()
    {
        hand.SetActive(false);
    }

    public void EnableRotatetMoveHandAnimationAgain()
    {
        hand.SetActive(true);
        hand.GetComponent<Animator>().SetTrigger("RotateMove");
    }

    public void SetRotationPart()
    {
        rotateNow = true;
    }

    IEnumerator TextWriter()
    {
        // This wait lets the text box animation run for animationTextCompleteTime before any
        // characters appear.
        yield return new WaitForSecondsRealtime(animationTextCompleteTime);
        textBlock.text = string.Empty;
        while(true)
        {
            // Adds one character every 0.04 scaled seconds, so a 50-character prompt takes about 2
            // seconds and stops advancing while timeScale is 0.
            for(int i =0;i<textToBeWritten.Length;i++)
            {
                textBlock.text += textToBeWritten[i];
                yield return new WaitForSeconds(0.04f);
              
                // After the last character the flag is raised and the coroutine stops itself, so
                // the outer loop does not type the prompt again.
                if(i == textToBeWritten.Length-1)
                {
                    textGoAhead = true;
                    StopCoroutine("TextWriter");
                    
                }

               
            }
            yield return null;
        }
     
        
    }
}
