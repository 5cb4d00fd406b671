/*
 * Builds a shop item record from an SFSObject sent by the server: store product ids per platform,
 * a title, price fields and chip amounts.
 */
using Sfs2X.Entities.Data;

public class BomMauItemEntity{
    public BomMauItemEntity()
    {

    }

    public static BomMauItemEntity Create(ISFSObject obj){
        BomMauItemEntity entity = new BomMauItemEntity();
        entity.itemidAndroid = obj.GetUtfString("itemidAndroid");
        entity.itemidIos = obj.GetUtfString("itemidIos");
        entity.title = obj.GetUtfString("title");
        entity.amount = obj.GetDouble("amount");
        // chip and oldchip arrive as longs and are widened into double fields.
        entity.chip = obj.GetLong("chip");
        entity.oldChip = obj.GetLong("oldchip");
        entity.plus = obj.GetLong("plus");
        entity.usd = obj.GetDouble("usd");
        // Currency is optional and stays null when absent; every other key is read
        // unconditionally.
        if (obj.ContainsKey("currency")){
            entity.currency = obj.GetUtfString("currency");
        }
        return entity;
    }

    public string itemidAndroid;
    public string itemidIos;
    public string title;
    public double amount;
    public double chip;
    public double oldChip;
    public long plus;
    public double usd;
    public string currency;
}
