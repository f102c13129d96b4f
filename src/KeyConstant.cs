using UnityEngine;

/// <summary>
/// Shared string constants for the rest of the game: license and ad keys, PlayerPrefs key names,
/// and GameObject tag names. They are static, so they are used without any instance.
/// </summary>
public class KeyConstant : MonoBehaviour {

    public static string AdMobKey = "YOUR_ADMOB_AD_UNIT_ID";
    public static string InAppKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

    public static string KeyTutorial = "Tutorial";
    public static string KeyPlayerStyle = "PlayerStyle";
    public static string KeyTotalCoins = "TotalCoins";
    public static string KeyPower1 = "Power1";
    public static string TagPower = "Power";
    public static string TagCoin = "Coin";
    public static string TagPlatform = "Platform";
    public static string TagLevelCompleted = "LevelCompleted";
}
