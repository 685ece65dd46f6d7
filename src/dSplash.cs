/*
 * Shows a sequence of splash images and then calls a completion action. Awake starts a coroutine
 * that loads splash_0.jpg, splash_1.jpg and so on from the Splash folder under
 * Application.dataPath until the first missing number. Nothing runs until Show has been called and
 * loading has finished; then Run starts the first image, or finishes at once when there are none.
 * Images are swapped through callbacks: OnSplashShow is passed to G.Fade.Hide, and OnSplashHide to
 * G.Fade.Show.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class dSplash: MonoBehaviour {
	public  MeshRenderer rendSplash;
    public List<Texture2D> textures;
	
	private const float splashShowTime = 3;
	private bool needToHideSplash;
	private bool splashShowed;
	private float splashTimer;
	private int iSplash;
    private bool started;
    private bool run;
    private bool complete;
    private bool loadTexturesComplete;
    private System.Action OnComplete;

    public void Show(System.Action OnSplashComplete)
    {
        started = true;
		this.OnComplete = OnSplashComplete;
    }

    private void Run() {

        run = true;
        complete = false;
		
		splashTimer = 0;
		splashShowed = false;
        needToHideSplash = false;

        iSplash = 0;
        if (textures.Count > 0) rendSplash.material.mainTexture = textures[iSplash];

        G.Fade.SetAlpha(1.0f);
        // With no splash image the start goes straight on.
        if (textures.Count > 0) G.Fade.Hide(OnSplashShow);
        else OnSplashHide();
    }

    void Update() {
       if (!started) return;

        if (run) {
            if (splashShowed) {
                splashTimer += dMain.dt;

                // A shown image stays for splashShowTime seconds, or until a click or a click
                // remembered from earlier.
                if (splashTimer >= splashShowTime || dMain.isMouseClickDown || needToHideSplash) {
                    HideSplash();
                }
            }
            else {
                // A click made while G.Fade.up is -1 is remembered and hides the image as soon as
                // it counts as shown.
                if (G.Fade.up == -1 && dMain.isMouseClickDown) {
                    needToHideSplash = true;
                }
            }
        }
        else {
            if (loadTexturesComplete) {
                Run();
            }
        }
    }

    void Awake() {  
        loadTexturesComplete = false;
        run = false;
        StartCoroutine("SetupTexture");
    }

    /// <summary>
    /// Moving past the last texture sets complete instead of changing the image.
    /// </summary>
    void ChangeSplash() {
        iSplash++;

        if (iSplash < textures.Count) {
            rendSplash.material.mainTexture = textures[iSplash];
        }
        else {
            complete = true;
        }
    }

    void OnSplashShow() {
        splashShowed = true;
    }
    
    /// <summary>
    /// After the last image this invokes OnComplete; otherwise the next image is started.
    /// </summary>
    void OnSplashHide() {
        ChangeSplash();

        if (complete) {
            if (OnComplete != null) OnComplete();
        }
        else {
            G.Fade.Hide(OnSplashShow);
        }
    }

    void HideSplash() {
        needToHideSplash = false;
        G.Fade.Show(OnSplashHide);
        splashShowed = false;
        splashTimer = 0;
    }

    IEnumerator SetupTexture() {
        this.textures = new List<Texture2D>();

        string dataPath = Application.dataPath + "/Splash/splash_";
		Debug.Log (dataPath);
        int i = 0;
        bool haveTex = true;

        // Numbering must be continuous, since loading stops at the first missing index; the yield
        // waits for each file to finish loading before its texture is added.
        while (haveTex) {
            string splashPath = dataPath + i.ToString() + ".jpg";
			Debug.Log(splashPath);

			if (File.Exists(splashPath)) {
				Debug.Log("file exist");

	            WWW www = new WWW("file://" + splashPath);

	            yield return www;
	            
	            this.textures.Add(www.texture);
			}else{ 
				haveTex = false;
			}

            i++;
        }

        loadTexturesComplete = true;
    }
}
