using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// A scene loader with scene fading transitions
/// </summary>
public class Navigation : MonoBehaviour {
    //This script will be a singleton-ish as there is no way to transfer our fading behaviour and animations between scenes otherwise
    #region Enums
    //Add your levels here as required
    public enum LEVEL { GAMEPLAY, PURCHASE, STAT, LANGUAGE, MORE}
    #endregion

    #region Properties

    /// <summary>
    /// Not carried between scenes; each scene's copy sets Instance only if it is empty.
    /// </summary>
    public static Navigation Instance;

	public Image loadingPanel;
	private bool isPressed = false;
	public float fadeSpeed = 0.8f;
	private float alpha = 1;
	private int fadeDir = -1;

    #endregion

    #region Methods

    private void Awake(){
		if(Navigation.Instance == null){
			Init();
		}
	}
	
	private void Init(){
		Instance = this;
    }
    /// <summary>
    /// This method loads the level by its name
    /// </summary>
    /// <param name="levelName"></param>
    public void LoadLevel(string levelName)
    {
		// Counting stops even when a transition is already running, since this comes before the
		// isPressed check.
		if (levelName == "Menu" && Stat.Instance) {
			Stat.Instance.StopCountingSeconds ();
		}
        // Blocks repeated taps until the current load finishes and clears isPressed.
        if (isPressed)
            return;
        
        isPressed = true;
		GlobalData.isInGamePlay = false;
		StartCoroutine(Load(levelName));
    }

    /// <summary>
    /// This method will load the level by using the enum Level key
    /// </summary>
    /// <param name="levelNo"></param>
    public void LoadLevel(LEVEL levelNo)
    {
        // The enum order must match the scene indices in the build settings; this overload does
        // not set isPressed.
        StartCoroutine(Load((int)levelNo));
    }


    #region FadeIn/FadeOut/FadeInOut

    /// <summary>
    /// The fading animations are done in order to hide the unsynchronized loading/displaying of our sprites, it is not mandatory though
    /// </summary>
    void Update()
    {
		
		// Moves alpha at fadeSpeed*1.5 per second; with the default 0.8 a full fade takes about
		// 0.83 s.
		alpha += fadeDir * fadeSpeed * Time.deltaTime * 1.5f;

		alpha = Mathf.Clamp01 (alpha);

		loadingPanel.color = new Color (loadingPanel.color.r, loadingPanel.color.g, loadingPanel.color.b, alpha);
		
		// The timeScale check ignores Back while the game is paused or slowed.
		if(Input.GetKeyUp (KeyCode.Escape) && Time.timeScale == 1)
		{
			if(GlobalData.isInGamePlay){
				Manage.Instance.DoPause();
			}else Back();
		}
    }

	public void Back(){

		// Quits from the first scene or the menu; every other scene goes back to the menu.
		if(Application.loadedLevel == 0){
			Application.Quit();
		}
		else if(Application.loadedLevelName == GlobalData.LVL_MENU){
			Application.Quit();
		}else Instance.LoadLevel(GlobalData.LVL_MENU);

	}

	void OnApplicationPause(){
		if(GlobalData.isInGamePlay){
			Manage.Instance.DoPause();
		}
	}

	public IEnumerator FadeIn(){
		// Waits fadeSpeed*0.07 s, which is 0.056 s with the default, well before the fade ends.
		yield return new WaitForSeconds(BeginFade(1) * 0.07f);
		
	}
	public IEnumerator FadeOut(){
		
		yield return new WaitForSeconds(BeginFade(-1) * 0.07f);
	}
    public IEnumerator FadeInOut(float delay = 0.8f)
    {

		// The delay parameter is not used; each phase always lasts 0.6 s.
		var temp = fadeSpeed;
		fadeDir = 1;
		yield return new WaitForSeconds (0.6f);
		fadeDir = -1;
		yield return new WaitForSeconds (0.6f);
		fadeSpeed = temp;
    }

    public void FadeIO(float delay)
    {
        StartCoroutine(FadeInOut(delay));
    }


    #endregion





    /// <summary>
    /// This is the coroutine method used by both Load methods
    /// Flow: First it starts the fade and waits for it, then it loads the level
    /// </summary>
    /// <param name="levelName"></param>
    /// <returns></returns>
    private IEnumerator Load(string levelName)
    {
        // The scene loads after only part of the fade, so the panel may still be partly clear.
        yield return new WaitForSeconds(BeginFade(1) * 0.07f);
		Application.LoadLevel (levelName);
		//be ready to load another scene
		isPressed = false;
    }


    private IEnumerator Load(int levelNo)
    {
        yield return new WaitForSeconds(BeginFade(1) * 0.07f);
        Application.LoadLevel(levelNo);
    }
		

	public float BeginFade(int direction)
	{
		fadeDir = direction;
		// Returns fadeSpeed so callers can base their wait on it.
		return (fadeSpeed);
	}
		
    /// <summary>
    /// Fades the loading panel out once the new level has loaded
    /// </summary>
	void OnLevelWasLoaded(){
		// Every new scene starts by fading the panel out.
		BeginFade (-1);
	}

    #endregion


}
