using UnityEngine;

// Shows each earned achievement for a while, one after another, as a popup of DialogManager.
public class AchievementPopup : MonoBehaviour
{
	public float duration = 3f;

	void Awake()
	{
		SocialManager.popupUI = this;
	}

	public void ShowAchievement(AchievementProxy achievement)
	{
		DialogDesc desc = new DialogDesc();
		desc.title = achievement.title;
		desc.message = achievement.desc_PostEarned;
		desc.duration = duration;
		DialogManager.instance.ShowPopUpDialog(desc);
	}
}
