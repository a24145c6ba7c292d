/*
 * Runs a UI button that sets its own highlight colors, sounds and toggled sprite instead of
 * Selectable's built-in transitions, acting as one of a radio-style group. Hovering or keyboard
 * selection first clears the highlight on every interactable ToolSelectionButton found at Awake,
 * then highlights this one. A pointer release or submit counts only while this button is
 * highlighted: it plays the click sound, untoggles all the others, flips this toggle and then
 * fires OnClickEvent. The sibling list is gathered once in Awake from the active buttons in the
 * scene at that moment.
 */
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine;

public class ToolSelectionButton : Selectable, ISubmitHandler {

    // ============================
    // ENUMS AND CUSTOM TYPES
    // ============================

    [System.Serializable]
    public class MyButtonClickEvent : UnityEvent { }

    // ============================
    // EDITOR SETTINGS
    // ============================

    [Header("Button colors")]
    [SerializeField] protected Color regularColor = Color.white;
    [SerializeField] protected Color highlightColor = Color.yellow;
    [SerializeField] protected Color disabledColor = Color.gray;

    [Header("Button Textures")]
    [SerializeField] Sprite regularImage;
    [SerializeField] Sprite toggledImage;
    /// <summary>
    /// Mirrors which sprite is showing; Toggle and the Force methods keep it and overrideSprite in
    /// step.
    /// </summary>
    bool toggled = false;

    [Header("Button sounds")]
    [SerializeField][Tooltip("If true, sounds will be played. If none are specified, default sounds will be used.")] protected bool playSounds = true;
    [SerializeField] protected AudioClip buttonSelect;
    [SerializeField] protected AudioClip buttonClick;

    /// <summary>
    /// One source plays both clips, so each new sound replaces whatever clip was playing.
    /// </summary>
    protected AudioSource myAudio;

    // ============================
    // PROTECTED/PRIVATE MEMBERS
    // ============================
    protected Image myImage;

    /// <summary>
    /// Gates clicks: executeClick does nothing unless this is true, so a press counts only after a
    /// hover or selection.
    /// </summary>
    protected bool highlighted;

    [SerializeField] protected MyButtonClickEvent OnClickEvent;

    /// <summary>
    /// Includes this button too, because the scene search finds it along with the others.
    /// </summary>
    protected ToolSelectionButton[] allSiblingButtons;

    // ============================
    // INHERITED METHODS
    // ============================

    protected override void Awake() {

        base.Awake();

        // Get my image component.
        myImage = gameObject.GetComponent<Image>();
        if (!myImage) { Debug.LogError("ToolSelectionButton:: Missing Image child component. Did you remove this from a button?"); }

        // And my audio source, which plays the select and click sounds.
        myAudio = GetComponent<AudioSource>();

        // Fetch references to all other buttons in scene (so I can reset them)
        allSiblingButtons = FindObjectsOfType<ToolSelectionButton>();

        // Disable the base transition; we replace these things directly in my methods here.
        transition = Transition.None;
    }

    public override void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData) {
        if (interactable) {
            executeSelect();
        }
    }

    /// <summary>
    /// Clearing highlighted here means a press released after leaving the button does not click.
    /// </summary>
    public override void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData) {
        if (interactable) {
            myImage.color = regularColor;
            highlighted = false;
        }
    }

    /// <summary>
    /// Fires on release; the highlighted check in executeClick decides whether it counts.
    /// </summary>
    public override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData) {

        executeClick();
    }

    public void OnSubmit(BaseEventData eventData) {
        executeClick();
    }

    /// <summary>
    /// Because the loop unhighlights this button as well, the select sound replays even when it was
    /// already highlighted.
    /// </summary>
    protected virtual void executeSelect() {

        for (int i = 0; i < allSiblingButtons.Length; i++) {
            allSiblingButtons[i].ForceUnhighlight();
        }

        highlight();

    }

    protected virtual void executeClick() {

        if (highlighted) {

            // Play default click sound, if flagged/enabled
            if (playSounds) {
                myAudio.clip = buttonClick;
                myAudio.Play();
            }

            // Toggle runs before OnClickEvent, so the sprite has already changed when listeners
            // run.
            Toggle();

            if (OnClickEvent != null) {
                OnClickEvent.Invoke();
            }
        }
    }

    public void ForceUnhighlight() {
        if (interactable) {
            unhighlight();
        }
    }

    public void ForceHighlight() {
        if (interactable) {
            highlight();
        }
    }

    public void ForceUnToggle() {
        if(interactable) {
            toggled = false;
            myImage.overrideSprite = regularImage;
        }
    }

    public void ForceToggle() {
        if (interactable) {
            toggled = true;
            myImage.overrideSprite = toggledImage;
        }
    }

    /// <summary>
    /// The base calls run only when interactable, so a non-interactable button neither selects nor
    /// plays sounds.
    /// </summary>
    public override void OnSelect(BaseEventData eventData) {
        if (interactable) {
            base.OnSelect(eventData);
            executeSelect();
        }
    }

    public override void OnDeselect(BaseEventData eventData) {
        if (interactable) {
            base.OnDeselect(eventData);
            unhighlight();
        }
    }

    /// <summary>
    /// Does not set highlighted, so after disableButton the next click still needs a fresh hover or
    /// selection.
    /// </summary>
    public virtual void enableButton() {

        myImage.color = regularColor;
        interactable = true;
    }

    public virtual void disableButton() {

        // Setting interactable false first means later Force calls leave the gray color and the
        // current toggle sprite alone.
        interactable = false;
        myImage.color = disabledColor;
        highlighted = false;
    }

    public void setButtonInteractionState(bool interactable) {

        if(interactable) { enableButton(); } else { disableButton(); }
        
    }

    protected virtual void highlight() {
        myImage.color = highlightColor;
        highlighted = true;

        // Play default select sound, if flagged/enabled
        if (playSounds) {
            myAudio.clip = buttonSelect;
            myAudio.Play();
        }
    }

    protected virtual void unhighlight() {
        myImage.color = regularColor;
        highlighted = false;
    }

    /// <summary>
    /// The sibling list includes this button, so for an interactable one the loop has already
    /// cleared toggled and the else branch runs: a click always leaves it toggled.
    /// </summary>
    protected void Toggle() {

        // Untoggle (to regular) for all others!!
        for (int i = 0; i < allSiblingButtons.Length; i++) {
            allSiblingButtons[i].ForceUnToggle();
        }

        if(toggled) {
            toggled = false;
            myImage.overrideSprite = regularImage;
        } else {
            toggled = true;
            myImage.overrideSprite = toggledImage;
        }

    }
}
