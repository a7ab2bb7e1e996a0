/*
 * Game mode screen that, on transition start, shows single- or multiplayer buttons by
 * PlayerManager's player count. It picks the default button before the base selects it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScreenGamemode : UIScreen
{
    [Header("Game Mode: Singleplayer")]
    [SerializeField]
    GameObject Panel_SP_Buttons;
    [SerializeField]
    Button Button_SP_Campaign;

    [Header("Game Mode: Multiplayer")]
    [SerializeField]
    GameObject Panel_MP_Buttons;
    [SerializeField]
    Button Button_MP_CoopCampaign;
    [SerializeField]
    Button Button_MP_Deathmatch;

    public override void OnTransitionStart()
    {
        PlayerManager pm = FindObjectOfType<PlayerManager>();
        int playerCount = pm.PlayerCount;

        Panel_SP_Buttons.SetActive((playerCount == 1));
        Panel_MP_Buttons.SetActive((playerCount != 1));

        // Co-op appears only for exactly 2 players. Any count other than 1 or 2, including 0,
        // hides it and defaults to Deathmatch.
        Button_MP_CoopCampaign.gameObject.SetActive((playerCount == 2));

        if (playerCount == 1)
        {
            DefaultSelectedButton = Button_SP_Campaign;
        }
        else if (playerCount == 2)
        {
            DefaultSelectedButton = Button_MP_CoopCampaign;
        }
        else
        {

            DefaultSelectedButton = Button_MP_Deathmatch;
        }

        // This is called last so the base selects the button just chosen.
        base.OnTransitionStart();
    }
}
