/*
 * Holds shared static strings: an app version and key, a production root and a test root, three
 * key names, and relative endpoint paths under "v1/".
 */
using UnityEngine;

using System.Security.Cryptography;

public class JalneTroInterface : MonoBehaviour {
    public static string APP_VESION = "1.0";
    public static string APP_KEY = "YOUR_APP_KEY";
    public static string ROOT_RUL="http://res.content.example/";

    public static string TEST_ROOTURL= "http://res-test.content.example/";

    /// <summary>
    /// BaseURL is set from the test root when the class loads, so anything built on it starts there
    /// unless the field is reassigned.
    /// </summary>
    public static string BaseURL = TEST_ROOTURL;

    public static string ISCHANGE = "is_change";
    public static  string REQUESTRS = "ReqestResult";
    public static string ERRORMESSAGE = "ErrorMessage";

    /// <summary>
    /// Each root ends with a slash and no endpoint path starts with one, so BaseURL +
    /// GET_VERSION_CHECK joins them with a single separator.
    /// </summary>
    public static string GET_VERSION_CHECK = "v1/get_version_check";
    public static string GET_BODY_TYPE_LIST_INFO = "v1/get_body_type_list_info";
    public static string GET_BODY_LIST_INFO = "v1/get_body_list_info";
    public static  string GET_GIF_ANIMATION_INFO = "v1/get_gif_animation_info";
    //下拉人物
    public static string GET_AR_ANIMATION_INFO = "v1/get_ar_animation_info";
    //服装
    public static string GET_SUIT_LIST_INFO = "v1/get_suit_list_info";
    public static string GET_STICKERS_INFO = "v1/get_stickers_info";

    //转换数据
    public static string GET_OLD2NEW_DATA = "v1/get_old2new_data";
    
}
