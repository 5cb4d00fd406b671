/*
 * Builds one top-VIP ranking row from a server SFSObject: display name, money, and an avatar with
 * its type.
 */
using Sfs2X.Entities.Data;

[System.Serializable]
public class TopVipEntity{
    public TopVipEntity()
    {

    }

    public string playerName;
    public long money;
    public string avatar;
    public int avatarType;

    public static TopVipEntity Create(ISFSObject obj){
        TopVipEntity item = new TopVipEntity();
        item.avatarType = obj.GetInt("avatarType");
        item.avatar = obj.GetUtfString("avatar");
        // The display name is read from the fullName key.
        item.playerName = obj.GetUtfString("fullName");
        item.money = obj.GetLong("money");
        return item;
    }
}
