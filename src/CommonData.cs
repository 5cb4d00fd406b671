using System.Collections.Generic;
using UnityEngine;

public class CommonData : MonoBehaviour
{
    public static CommonData Instance;

    public List<Sprite> bmChipIconSprites;
    public List<Sprite> avatarSprites;

    // The values of the Animator "State" parameter that PopopAnimController sets.
    public enum PopupState
    {
        OnShow = 1,
        OnHide = 2
    }

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        Instance = this;
    }
}
