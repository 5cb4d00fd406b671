/*
 * Holds the string keys under which translated UI and chat texts are looked up, plus two lookups
 * that return the translation for a key or for an error code. Callers pass one of these constants,
 * or a key they build, together with fallback text. The lookups read TextLanguageManager's map and
 * fall back whenever that manager is not yet initialized or lacks the key, so screens can show
 * text before translations load. The fields are static but not readonly, so any code can reassign
 * a key at run time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LanguageHelper{
    public static string NOTICE = "notice";
    public static string DAY = "day";
    public static string CHIPS = "chips";
    public static string YES = "yes";
    public static string NO = "no";
    public static string RECEIVE = "receive";
    public static string DAILY_GIFT = "daily_gift";

    public static string ROOM_NO = "room_no";
    public static string ROOM_BET = "room_bet";
    public static string LOBBY = "lobby";
    public static string UNDO_QUIT = "undo_quit";
    public static string RULE = "rule";
    public static string GET = "get";
    public static string SHOW = "show";
    public static string SUBMIT = "submit";
    public static string ENTER_CODE = "enter_code";

    /// <summary>
    /// These two keys are internal rather than public, so only code in the same assembly can read
    /// them.
    /// </summary>
    internal static string HOURLY_GIFT = "hourly_gift";
    internal static string GIFT_CODE = "gift_code";
    
    // menu lobby
    public static string BUY_CHIP = "buy_chip";
    public static string FREE_CHIP = "free_chip";
    

    //play moi
    public static string INVITATION = "invitation";
    public static string ACCEPT = "accept";
    public static string REFUSE = "refuse";
    
    public static string SEARCH_TABLE = "search_table";
    public static string ENTER_TABLE_ID = "enter_table_id";
    public static string CANCEL = "cancel";
    public static string FIND = "find";
    public static string CREATE_TABLE = "create_table";
    public static string FIVE_PLAYERS = "five_players";
    public static string SEVEN_PLAYERS = "seven_players";
    public static string NINE_PLAYERS = "nine_players";
    public static string SET= "set";

    // menu invate
    public static string SHARE_CODE_LINK = "share_code_link";
    public static string FANPAGE = "fanpage";
    public static string GROUP = "group";

    // daily login
    public static string DAILY_LOGIN_RECEIVE_SUCCESS = "daily_login_receive_success";
    public static string DAILY_LOGIN_TITLE = "login_daily_receive_gift";

    public static string DO_YOU_WANT_EXIT_ROOM = "do_you_want_exit_room";
    public static string COMING_SOON = "coming_soon";

    public static string YOU_HAVE_RESERVED_EXIT_ROOM = "you_have_reserved_exit_room";

    public static string YOU_HAVE_CANCELED_EXIT_ROOM = "you_have_canceled_exit_room";
    public static string MONEY_SENT_INBOX = "money_send_inbox";

    public static string IS_FAST_TABLE = "is_fast_table";
    public static string BUY_CHIP_TO_CONTINUE = "buy_chip_to_continue";

    public static string INVITATION_MSG = "invitation_msg";
    public static string TABLE_NOT_FOUND = "table_not_found";
    
    public static string MSG_RECIEVED_CHIPS_BONUS_NEW_ACC = "MSG_RECIEVED_CHIPS_BONUS_NEW_ACC";

    public static string PLEASE_ENTER_NEW_NAME = "please_enter_new_name";
    public static string CHANGE_NAME = "change_name";
    public static string ENTER_NAME = "enter_name"; 
    public static string ONE_FREE_TIME_EDIT_NAME = "one_free_time_edit_name"; 

    /// <summary>
    /// The value follows the "error_" plus code pattern that GetErrText builds, so GetText with
    /// this key and GetErrText(25, ...) reach the same map entry.
    /// </summary>
    public static string ROOM_IS_FULL = "error_25";
    
    /// <summary>
    /// Same pattern as above: this key matches what GetErrText(19, ...) looks up.
    /// </summary>
    public static string NOT_ENOUGH_MONEY_JOIN_ROOM = "error_19";


    //////// chat messages
    public static string CHAT_BEAUTIFUL_CARDS = "chat_beautiful_cards";
    public static string CHAT_BAD_CARDS = "chat_bad_cards";
    public static string CHAT_THANK_YOU = "chat_thank_you";
    public static string CHAT_WELL_PLAY = "chat_well_play";
    public static string CHAT_CONGRATULATION = "chat_congratulation";
    public static string CHAT_LOL = "chat_lol";
    public static string CHAT_SO_LUCK = "chat_so_luck";
    public static string CHAT_AWFUL = "chat_awful";
    public static string CHAT_SORRY = "chat_sorry";
    public static string CHAT_UNLUCKY = "chat_unlucky";
    public static string CHAT_IWIN = "chat_iwin";
    public static string CHAT_WISH_YOU_A_FUN_GAME = "chat_wish_you_a_fun_game";
    public static string CHAT_SO_COOL = "chat_so_cool";
    public static string CHAT_HAVE_FUN = "chat_have_fun";
    public static string CHAT_HI_EVERYONE = "chat_hi_everyone";
    public static string CHAT_HURRY_UP = "chat_hurry_up";
    public static string CHAT_UNLUCKY_DAY = "chat_unlucky_day";
    public static string CHAT_WAIT_FOR_THE_NEXT_GAME = "chat_wait_for_the_next_game";
    public static string CHAT_INCREDIBLE_SKILL = "chat_incredible_skill";
    public static string CHAT_CALM_DOWN = "chat_calm_down";
    public static string CHAT_PLEASE_CONTINUE_PLAYING = "chat_please_continue_playing";


    /// <summary>
    /// Returns the translation only when TextLanguageManager reports it is initialized and its map
    /// contains the key. In every other case, including a key missing from the loaded language,
    /// defaultText comes back unchanged. Example: GetText(LanguageHelper.YES, "Yes") gives the
    /// map's entry for "yes" once loaded, else "Yes".
    /// </summary>
    public static string GetText(string key, string defaultText){
        if (TextLanguageManager.IsInitialized && TextLanguageManager.MapText.ContainsKey(key)){
            return TextLanguageManager.MapText[key];
        }
        return defaultText;
    }

    /// <summary>
    /// Builds the key from the numeric server error code, so code 19 becomes "error_19". It then
    /// applies the same initialized-and-present check as GetText and returns defaultText otherwise.
    /// A negative code simply gives a key like "error_-1".
    /// </summary>
    public static string GetErrText(int errorCode, string defaultText){
        string key = "error_" + errorCode;
        if (TextLanguageManager.IsInitialized && TextLanguageManager.MapText.ContainsKey(key))
        {
            return TextLanguageManager.MapText[key];
        }
        return defaultText;
    }

    

}
