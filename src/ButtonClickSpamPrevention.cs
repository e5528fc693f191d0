/*
 * Blocks input on this object's CanvasGroup for clickIgnoreDuration seconds after each click on
 * the first Button found on this object or its children.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof (CanvasGroup))]
public class ButtonClickSpamPrevention : MonoBehaviour {

    CanvasGroup canvasGroup;
    public float clickIgnoreDuration = 0.3f;

	// Use this for initialization
	void Awake () {
        canvasGroup = GetComponent<CanvasGroup>();

        Button btn = GetComponentInChildren<Button>();
        if (btn != null)
            btn.onClick.AddListener(OnClick);
	}

    void OnEnable() {
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
    }

    /// <summary>
    /// Cancelling the pending restore keeps it from turning input back on while the object is
    /// inactive. OnEnable turns input on again.
    /// </summary>
    void OnDisable() {
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;

        CancelInvoke("SetInteractable");
    }

	public void OnClick () {
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
        // SetInteractable is called by name through Invoke, so renaming the method breaks the
        // restore.
        Invoke("SetInteractable", clickIgnoreDuration);
    }

    private void SetInteractable() {
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
    }
}
