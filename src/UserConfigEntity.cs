/// <summary>
/// Serializable set of per-user configuration values: several user_vip_ integers, reward-video and
/// auto flags, and string fields including an image URL.
/// </summary>
[System.Serializable]
public class UserConfigEntity{
    public UserConfigEntity()
    {

    }

    public int user_vip_change_name;
    public int user_vip_autojr;
    public int user_vip_giftcode;
    public bool is_has_rewardvideo;
    public int user_vip_rewardvideo;
    public string init_bommau;
    public string get_trans_id;
    public int table_show_red;
    public bool is_auto;
    public string km_img_url;
}
