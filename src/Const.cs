/*
 * Groups shared settings: fixed integer codes, "1"/"0" flag strings, numeric IDs and a server
 * address as constants, plus static flags and rates that any code can change at run time.
 */
using UnityEngine;

public class Const : MonoBehaviour
{
    /// <summary>
    /// Codes run 1 to 11 with no gaps or repeats, so each value maps to exactly one command.
    /// </summary>
    public const int NATIVE_CMD_INIT = 1;
    public const int NATIVE_CMD_INIT_AD = 2;
    public const int NATIVE_CMD_HIDE_COVER = 3;
    public const int NATIVE_CMD_VIBRATE = 4;
    public const int NATIVE_CMD_SHOW_MORE = 5;
    public const int CMD_SHOW_VIEDO = 6;
    public const int CMD_SHOW_INTERSTITIAL = 7;
    public const int CMD_CLOSE_VIEDO = 8;
    public const int CMD_CLOSE_INTERSTITIAL = 9;
    public const int CMD_SHOW_BANNER = 10;
    public const int CMD_HIDE_BANNER = 11;
    public const string FLAG = "flag";
    public const string FLAG_TRUE = "1";
    public const string FLAG_FALSE = "0";
    public const int GAME_ID = 1024;
    public const int PLAT_ID = 1117;
    public const int VERSION_CODE = 1100;
    public const string SERVER_URL = "https://service.example/s/SwitchingState.aspx";
    /// <summary>
    /// These statics belong to the type, not to a component instance, so every reader shares one
    /// value; table_screen_rate starts at 50 and excludeForce at true.
    /// </summary>
    public static bool adShow = false;
    public static bool permanent_banner = false;
    public static bool inference_status = false;
    public static bool little_native_ad = false;
    public static bool box_status = false;
    public static bool table_screen = false;
    public static int interstitialRate = 0;
    public static int notchHeight = 0;
    public static int table_screen_rate = 50;
    public static bool forceToExit = false;
    public static bool excludeForce = true;
    public static bool autoVedio = false;
}
