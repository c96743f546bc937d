/*
 * Slides a reward banner between two local y positions. ShowReward fills the label, tweens the
 * object to shownPosition and schedules HideReward after the given time. HideReward clears the
 * text and tweens back to hiddenPosition. The static instance set in Awake is how other code
 * reaches it.
 */
using UnityEngine;

public class UIReward : MonoBehaviour
{
    public static UIReward instance;
    public UILabel rewardLabel;
    public float hiddenPosition = -500f;
    public float shownPosition;
    public string debugMessage = string.Empty;
    public float debugDuration = 3f;
    public bool showDebugMessage = false;

	void Awake ()
    {
        instance = this;

        // Hiding in Awake starts the banner off-screen with an empty label, and it plays the
        // OpenMenu sound if SoundManager is already up.
        HideReward();
	}

    public void ShowReward(string reward, int credits, float duration)
    {
        // The reward goes on the first line and the credits on a second, each wrapped in NGUI
        // colour tags that [-] closes.
        rewardLabel.text = string.Format("[ffea00]{0} \n[-]\n[41c61c]{1}[-]                    \n", reward, credits.ToString());
        iTween.MoveTo(this.gameObject, iTween.Hash("y", shownPosition, "time", 0.5f, "islocal", true));
        // A reward shown again restarts the wait instead of keeping the earlier one's.
        CancelInvoke("HideReward");
        Invoke("HideReward", duration);
        
        if (SoundManager.instance != null)
        {
            SoundManager.instance.Play(SoundManager.PoolType.UI, SoundType.reward);
        }
    }

	public void HideReward()
	{
        rewardLabel.text = string.Empty;
		iTween.MoveTo(this.gameObject, iTween.Hash("y", hiddenPosition, "time", 0.5f, "islocal", true));

		if (SoundManager.instance != null)
		{
			SoundManager.instance.Play(SoundManager.PoolType.UI, SoundType.OpenMenu);
		}
	}

    void Update()
    {
        // Inspector test toggle: it shows a sample reward once and then clears itself so it
        // doesn't repeat every frame.
        if(showDebugMessage == true)
        {
            instance.ShowReward("Congratulations! \n You completed \n Level 1", 500, 2.25f);
			showDebugMessage = false;
        }
    }
}
