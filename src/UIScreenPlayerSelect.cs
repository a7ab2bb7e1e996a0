/*
 * Makes the default selection the button whose 1-based list position equals PlayerManager's
 * PlayerCount, so two players picks the second; null if none matches.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIScreenPlayerSelect : UIScreen
{
	[Header("Player Count Buttons")]
	[SerializeField]
	List<Button> Buttons_PlayerCount;

	public override void OnTransitionStart()
	{
		DefaultSelectedButton = Buttons_PlayerCount.Where(p => Buttons_PlayerCount.IndexOf(p) + 1 == FindObjectOfType<PlayerManager>().PlayerCount).FirstOrDefault();
		base.OnTransitionStart();
	}
}
