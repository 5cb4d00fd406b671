/*
 * Game-state numbers of the table and the short money text.
 */
public class ShanUtils
{
    public const int STATE_MSG_DEALCARDS = 1;
    public const int STATE_MSG_SHOWDOWN = 2;

    public static string getStringViewMoneyShort(long money)
    {
        return TextUtils.AbbreviateNumber(money);
    }
}
