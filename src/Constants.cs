/*
 * Holds game-wide settings as public static fields: the game name, the site link, ad placement
 * tags, interstitial frequency, reward counts, the no-ads product id, achievement ids and the app
 * id. They are not readonly, so any code can reassign them at runtime.
 */
using UnityEngine;

public class Constants
{
    
    public static string GAME_NAME = "Shn!p";
    public static string WEBSITE_URL = "http://weldenor.example";
    
    public static string AD_TAG_CROSS_PROMO = "app-launch";
    public static string AD_TAG_INTERSTITIAL = "interstitials";
    public static string AD_TAG_REWARDED_VIDEO = "rewarded-video";
    
    public static int INTERSTITIAL_FREQUENCY = 5;
    
    public static int EARNED_HINTS = 5; 
    public static int EARNED_KEYS = 5;

    public static float INTERSTITIAL_TIME_IN_MILLIS = 120;

    public static string NOADS_PRODUCT_ID = "com.calmerogames.shnip.noads2";

    /// <summary>
    /// The numbers in the field names do not match the suffixes in the string values, so look
    /// achievements up by the string.
    /// </summary>
    public static string ACHIEVEMENT_1 = "shnip_intro_complete";
    public static string ACHIEVEMENT_2 = "shnip_pack_complete";
    public static string ACHIEVEMENT_3 = "shnip_achievement_2";
    public static string ACHIEVEMENT_4 = "shnip_achievement_3";
    public static string ACHIEVEMENT_5 = "shnip_achievement_4";
    public static string ACHIEVEMENT_6 = "shnip_achievement_5";
    public static string ACHIEVEMENT_7 = "shnip_achievement_6";
    public static string ACHIEVEMENT_8 = "shnip_achievement_7";
    public static string ACHIEVEMENT_9 = "shnip_achievement_8";

    public static string APP_ID = "APP_ID_PLACEHOLDER";
}
