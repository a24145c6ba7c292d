using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class MainMenu : MonoBehaviour {

    [SerializeField] CreditsMonster myCreditsMonster;

    [SerializeField] private int challengeModeSceneIndex = 2;
    [SerializeField] private int sandboxModeSceneIndex = 3;

    private Image[] childImages;
    private Color[] imageColors;

    private TextMeshProUGUI[] childTexts;
    private Color[] textColors;

    float fadeInStartDelay = 5f;
    float fadeInDelay = 3f;
    float fadeInCounter;
    float percentFaded;

    bool doneFading = false;

    // Use this for initialization
    void Start() {

        // Set to 1 because the fade timers below use Time.deltaTime, which stops when timeScale is
        // 0.
        Time.timeScale = 1f;

        // Get references to what I need to do this menu fade in, and set as invisible
        childImages = this.gameObject.GetComponentsInChildren<Image>();
        // Collected once here, so inactive children and children added later are never faded.
        childTexts = this.gameObject.GetComponentsInChildren<TextMeshProUGUI>();

        // Make color references to text/images I want to fade in/out
        imageColors = new Color[childImages.Length];
        textColors = new Color[childTexts.Length];

        // Order matters: colours are copied first so each keeps its RGB, then only alpha is zeroed
        // and written back.
        fetchAllColorValues();
        setAllColorValues(0f);
        applyAllColorValues();

    }

    // Update is called once per frame
    void Update() {

        // If we have a fade-in start delay, keep waiting
        if(fadeInStartDelay > 0f) {
            // Waits 5 seconds, then the fade takes 3, so the menu is fully shown about 8 seconds
            // in.
            fadeInStartDelay -= Time.deltaTime;
        } else if(!doneFading) {

            // Do fade in animation, until we're done.
            fadeInCounter += Time.deltaTime;

            // Can pass 1 on the last frame; finishFadingIn then sets alpha to exactly 1.
            percentFaded = fadeInCounter / fadeInDelay;

            // Slowly increment alpha up to 1 (opaque)
            setAllColorValues(percentFaded);
            applyAllColorValues();

            if (fadeInCounter >= fadeInDelay) { finishFadingIn(); }
        }

        // Allow fade-bypass button option
        if(Input.GetKeyDown(KeyCode.Space) ||
            Input.GetKeyDown(KeyCode.Return) ||
            Input.GetMouseButtonDown(0)
        ) {
            // Fires on any of these inputs, even after fading; finishFadingIn just sets alpha to 1
            // again.
            finishFadingIn();
        }

    }

    void finishFadingIn() {
                
        fadeInStartDelay = 0f;
        doneFading = true;

        // Make sure our alphas are where I want them
        setAllColorValues(1f);
        applyAllColorValues();
    }

    /// <summary>
    /// Changes only the cached colours; nothing shows until applyAllColorValues runs.
    /// </summary>
    private void setAllColorValues(float alpha) {

        for (int i = 0; i < imageColors.Length; i++) { imageColors[i].a = alpha; }
        for (int i = 0; i < textColors.Length; i++) { textColors[i].a = alpha; }

    }

    private void fetchAllColorValues() {

        for(int i = 0; i < imageColors.Length; i++) { imageColors[i] = childImages[i].color; }
        for (int i = 0; i < textColors.Length; i++) { textColors[i] = childTexts[i].color; }
    }

    private void applyAllColorValues() {

        for (int i = 0; i < childImages.Length; i++) { childImages[i].color = imageColors[i]; }
        for (int i = 0; i < childTexts.Length; i++) { childTexts[i].color = textColors[i]; }

    }

    /// <summary>
    /// Called via Timeline
    /// </summary>
    private void enableTheMenu() {
    }

    public void StartChallengeMode() {

        Debug.Log("Starting Challenge Mode");
        SceneManager.LoadScene(challengeModeSceneIndex);

    }

    public void StartSandboxMode() {

        Debug.Log("Starting Sandbox Mode");
        SceneManager.LoadScene(sandboxModeSceneIndex);

    }

    public void RollCredits() {

        myCreditsMonster.RollCredits();

    }

    public void ExitToDesktop() {

        Application.Quit();
    }

}
