/*
 * Shows one suggested player's name, balance and VIP level. It wires its invite button back to
 * InviteController and dims the button for twenty seconds after an invitation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemUserInvite : MonoBehaviour
{
    public Text txPlayer;
    public Text txMoney;
    public Text txVip;
    public Button btInvite;

    public void disableButton()
    {
        Image img = btInvite.GetComponent<Image>();
        // Only the image tint changes. Each call starts its own restore timer.
        img.color = new Color(0, 0, 0, 0.4f);
        StartCoroutine(countEnableButton());
    }
    IEnumerator countEnableButton()
    {
        yield return new WaitForSeconds(20);
        Image img = btInvite.GetComponent<Image>();
        img.color = new Color(1, 1, 1, 1);
    }

    // Start is called before the first frame update

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void onSetInfoUser(string accountName, string fullName, long money, int vip,InviteController inviteController)
    {
        txPlayer.text = fullName;
        // The n0 format adds group separators and drops decimals using the current culture. For
        // example, 1234567 shows as 1,234,567 under en-US.
        txMoney.text = string.Format("{0:n0}", money);
        txVip.text = vip+"";

        btInvite.onClick.AddListener(() => { inviteController.onClickInviteUser(accountName); });
    }
}
