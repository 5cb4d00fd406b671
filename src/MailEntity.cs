/*
 * One inbox mail read by key from a server object: its safe id, sender, money, note and time text.
 */
using Sfs2X.Entities.Data;

public class MailEntity
{
    public int safeId;
    public string fromUser;
    public long money;
    public string note;
    public string time;

    public static MailEntity Create(ISFSObject obj)
    {
        MailEntity item = new MailEntity();
        item.safeId = obj.GetInt("safeId");
        item.fromUser = obj.GetUtfString("fromUser");
        item.money = obj.GetLong("money");
        item.note = obj.GetUtfString("note");
        item.time = obj.GetUtfString("time");
        return item;
    }
}
