/*
 * Names each kind of log event as an enum nested in LogList, from INIT through login, play,
 * currency and item events to quit and resume.
 */
namespace GalleTec
{
    public class LogList
    {
        public enum LogMessage
        {
            INIT,
            GAME_LOGIN,
            GAME_LOGIN_SUCCESS,
            GAME_LOGIN_FAILD,
            GAME_START,
            ROLE_CREATE,
            MISSION,
            GET_LEVEL,
            STORE_COIN,
            GAME_COIN,
            PURCHASE_ITEM,
            USE_ITEM,
            GAME_QUIT,
            GAME_RESUME,
        }
    }
}
