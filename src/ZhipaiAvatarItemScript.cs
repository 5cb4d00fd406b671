/*
 * One avatar choice in a list, which needs a Button on its object: a click highlights it and
 * reports its Index to onAvatarItemEvent when one is set. The static current is shared by all
 * items, so each new highlight puts out the one before.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ZhipaiAvatarItemScript : MonoBehaviour
{
    private static ZhipaiAvatarItemScript current;

    public Image pfAvtItemImg;
    public Image pfAvtItemHightLight;
    public int Index;
    public Action<int> onAvatarItemEvent;

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnItemClicked);
    }

    public void SetCurrentAvatar()
    {
        if (current != null)
        {
            current.pfAvtItemHightLight.gameObject.SetActive(false);
        }
        current = this;
        pfAvtItemHightLight.gameObject.SetActive(true);
    }

    private void OnItemClicked()
    {
        SetCurrentAvatar();
        if (onAvatarItemEvent != null)
        {
            onAvatarItemEvent(Index);
        }
    }
}
