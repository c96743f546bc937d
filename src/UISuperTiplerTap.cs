/*
 * Shows a blinking tap hint. Show activates the root and starts Animate by name. Animate fades the
 * background and hand alpha up and down through iTween value tweens and then starts itself again.
 * Hide stops it by the same name and deactivates the root.
 */
using UnityEngine;
using System.Collections;

public class UISuperTiplerTap : MonoBehaviour
{
    public static UISuperTiplerTap instance;
    public GameObject root;
    public UISprite background;
    public UISprite hand;

    void Awake()
    {
        instance = this;
    }

    public void Show()
    {
        root.SetActive(true);
        // The coroutine is started by string so that StopCoroutine("Animate") in Hide can find it.
        StartCoroutine("Animate");
    }

    public void Hide()
    {
        StopCoroutine("Animate");
        root.SetActive(false);
    }

    public IEnumerator Animate()
    {
        yield return new WaitForSeconds(0.2f);
        // onupdatetarget routes each tweened value, from 0.05 to 0.2 over 0.1 s, to
        // ChangeBackgroundAlpha on this object.
        iTween.ValueTo(background.gameObject, iTween.Hash("from", 0.05f, "to", 0.2f, "time", 0.1f, "onupdate", "ChangeBackgroundAlpha", "onupdatetarget", this.gameObject));
        iTween.ValueTo(hand.gameObject, iTween.Hash("from", 0.05f, "to", 0.2f, "time", 0.1f, "onupdate", "ChangeHandAlpha", "onupdatetarget", this.gameObject));
        yield return new WaitForSeconds(0.2f);
        iTween.ValueTo(background.gameObject, iTween.Hash("from", 0.2f, "to", 0.05f, "time", 0.1f, "onupdate", "ChangeBackgroundAlpha", "onupdatetarget", this.gameObject));
        iTween.ValueTo(hand.gameObject, iTween.Hash("from", 0.2f, "to", 0.05f, "time", 0.1f, "onupdate", "ChangeHandAlpha", "onupdatetarget", this.gameObject));
        // Each pass launches a fresh Animate, giving one blink about every 0.4 s: wait 0.2, fade
        // up, wait 0.2, fade down, repeat.
        StartCoroutine("Animate");
    }

    void ChangeBackgroundAlpha(float alpha)
    {
        background.alpha = alpha;
    }

    void ChangeHandAlpha(float alpha)
    {
        hand.alpha = alpha;
    }
}
