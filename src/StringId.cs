/*
 * String keys for preloader status messages.
 */
using UnityEngine;

public static class StringId
{
    /// <summary>
    /// Unlike the other keys, its value is PRELOAD_STATUS_LOADING rather than the constant's own
    /// name.
    /// </summary>
    public const string PRELOAD_STATUS_LOADING_STARTED = "PRELOAD_STATUS_LOADING";
    public const string PRELOAD_STATUS_LOADING_CONFIG = "PRELOAD_STATUS_LOADING_CONFIG";
    public const string PRELOAD_STATUS_PERFORMING_FACEBOOK_LOGIN = "PRELOAD_STATUS_PERFORMING_FACEBOOK_LOGIN";
    public const string PRELOAD_STATUS_PERFORMING_DEVICE_ID_LOGIN = "PRELOAD_STATUS_PERFORMING_DEVICE_ID_LOGIN";
    public const string PRELOAD_STATUS_GETTING_PLAYER_DATA = "PRELOAD_STATUS_GETTING_PLAYER_DATA";
    public const string PRELOAD_STATUS_COMPLETE = "PRELOAD_STATUS_COMPLETE";
}
