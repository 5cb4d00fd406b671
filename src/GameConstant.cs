/*
 * Table-scene command names and the table-bet rule.
 */
public class GameConstant
{
    public const string CMD_DECK_USER_SUGGEST = "getUserSuggest";

    /// <summary>
    /// The standard table bets, ascending (the keys CreateTableController and
    /// ItemQuickPlayController map).
    /// </summary>
    private static readonly long[] tableBets = { 100, 500, 1000, 5000, 10000, 50000, 100000, 500000, 1000000, 5000000 };

    /// <summary>
    /// The largest standard table bet not above money, else the smallest.
    /// </summary>
    public static long getMoneyTabelReq(long money)
    {
        long tableBet = tableBets[0];
        foreach (long bet in tableBets)
        {
            if (bet <= money)
            {
                tableBet = bet;
            }
        }
        return tableBet;
    }
}
