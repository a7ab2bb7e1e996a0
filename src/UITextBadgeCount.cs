/*
 * Shows a badge count as x and the number, so 3 reads x3, finding the Text on the first call.
 */
using UnityEngine.UI;
using UnityEngine;

public class UITextBadgeCount : MonoBehaviour
{
	Text badgeCountText;
	public void SetBadgeCount(int count)
	{
		if (badgeCountText == null)
		{
			badgeCountText = GetComponent<Text>();
		}
		badgeCountText.text = "x" + count;
	}
}
