/*
 * Holds static store data and lookups that tie item numbers, display names and sprites together.
 * Items are numbered "0", "1", "3", "4" for hats, "5" to "8" for glasses and "9" to "12" for
 * shoes, and the four lookup methods convert between number, category, sprite and name. Name,
 * price and image arrays run in parallel, so index i of hat_name, hat_price and hat_img_list
 * describe the same hat. Sprites load through Resources.Load when the class is first used, and the
 * enemy and now_ fields are shared state with no setter logic here.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using SimpleJSON;



public class g_store {
    /// <summary>
    /// 적군의 아이템 스프라이트
    /// </summary>
    public static string enemy_1_hat  = null;
    /// <summary>
    /// Three opponent slots, each with hat, glasses and shoes strings; all start null.
    /// </summary>
    public static string enemy_1_glasses  = null;
    public static string enemy_1_shoes  = null;

    public static string enemy_2_hat  = null;
    public static string enemy_2_glasses  = null;
    public static string enemy_2_shoes  = null;

    public static string enemy_3_hat  = null;
    public static string enemy_3_glasses  = null;
    public static string enemy_3_shoes  = null;

    /// <summary>
    /// hat_name[i] and hat_price[i] pair by index, and prices are text, so the fourth hat costs
    /// "10000".
    /// </summary>
    public static string[] hat_name = { "왠지 미국 중절모", "제작자의 애용품", "안전모 같은 거", "겨울용 털 비니" };
    public static string[] hat_price = { "1000", "3000", "5000", "10000" };

    public static string[] glasses_name = { "10년 전 그 감성", "동그란 안경", "3D MAX", "생일 축하해" };
    public static string[] glasses_price = { "1000", "3000", "5000", "10000" };

    public static string[] shoes_name = { "딱 그 가격", "빨간 장화", "아디X스 드래곤", "나이X 덩크" };
    /// <summary>
    /// Shoes follow the same pairing, but the fourth pair is priced "7000" rather than "10000".
    /// </summary>
    public static string[] shoes_price = { "1000", "3000", "5000", "7000" };

    /// <summary>
    /// These loads run as static field initializers the first time g_store is touched; a path not
    /// found under a Resources folder leaves its field null.
    /// </summary>
    public static Sprite hat_1 = Resources.Load<Sprite>("Image/store/hat/hat_1");
    public static Sprite hat_2 = Resources.Load<Sprite>("Image/store/hat/hat_2");
    public static Sprite hat_3 = Resources.Load<Sprite>("Image/store/hat/hat_3");
    public static Sprite hat_4 = Resources.Load<Sprite>("Image/store/hat/hat_4");

    public static Sprite glasses_1 = Resources.Load<Sprite>("Image/store/glasses/glasses_1");
    public static Sprite glasses_2 = Resources.Load<Sprite>("Image/store/glasses/glasses_2");
    public static Sprite glasses_3 = Resources.Load<Sprite>("Image/store/glasses/glasses_3");
    public static Sprite glasses_4 = Resources.Load<Sprite>("Image/store/glasses/glasses_4");

    public static Sprite shoes_1 = Resources.Load<Sprite>("Image/store/shoes/shoes_1");
    public static Sprite shoes_2 = Resources.Load<Sprite>("Image/store/shoes/shoes_2");
    public static Sprite shoes_3 = Resources.Load<Sprite>("Image/store/shoes/shoes_3");
    public static Sprite shoes_4 = Resources.Load<Sprite>("Image/store/shoes/shoes_4");


    /// <summary>
    /// Static initializers run in text order, so these arrays must stay below the sprite fields;
    /// moved above them they would capture four nulls.
    /// </summary>
    public static Sprite[] hat_img_list = { hat_1, hat_2, hat_3, hat_4 };


    public static Sprite[] glasses_img_list = { glasses_1, glasses_2, glasses_3, glasses_4 };


    public static Sprite[] shoes_img_list = { shoes_1, shoes_2, shoes_3, shoes_4 };


    /// <summary>
    /// Current store tab, "hat" by default, and the selected item per category, empty until set.
    /// </summary>
    public static string now_tab_name = "hat";
    public static string now_click_hat = string.Empty;
    public static string now_click_glasses = string.Empty;
    public static string now_click_shoes = string.Empty;


    /// <summary>
    /// cen_text_ok and cen_text_false each hold four message strings, indexed 0 to 3.
    /// </summary>
    public static string[] cen_text_ok = { "물건의 가치는 외견에서 나오는 것이 아니다.", "한 푼의 돈으로는 한 푼의 돈에 해당하는 물건밖에 살 수 없다.", "값이 싼 물건 중에 좋은 물건은 없다.","무리하지 맙시다" };



    public static string[] cen_text_false = { "가난한자 무엇을 하리", "세상은 돈이 최고다", "돈을 벌자", "금액이 부족 합니다." };

    /// <summary>
    /// Returns "hat", "glasses" or "shoes" by item number; any other value, including "2", an empty
    /// string or null, keeps "default". The three ifs test disjoint sets, so at most one assignment
    /// happens.
    /// </summary>
    public static string get_item_type(string item_number)
    {
        string result = "default";

        if(item_number == "0"|| item_number == "1" ||item_number == "3" ||item_number == "4")
        {
            result = "hat";
        }
        if (item_number == "5" || item_number == "6" || item_number == "7" || item_number == "8")
        {
            result = "glasses";
        }
        if (item_number == "9" || item_number == "10" ||item_number == "11" ||item_number == "12")
        {
            result = "shoes";
        }

        return result;
    }

    /// <summary>
    /// Returns null for an unlisted number. Hat numbers are not in sprite order: "1" gives hat_1
    /// and "0" gives hat_2, matching get_item_number, which gives "1" for hat_name[0] and "0" for
    /// hat_name[1]; glasses map "5" to glasses_1 through "8" to glasses_4, and shoes "9" to shoes_1
    /// through "12" to shoes_4.
    /// </summary>
    public static Sprite get_item_img(string item_number)
    {
        Sprite sprite = null;

        switch (item_number)
        {
            //hat
            case "0":
                sprite = hat_2;
                break;
            case "1":
                sprite = hat_1;
                break;
            case "3":
                sprite = hat_3;
                break;
            case "4":
                sprite = hat_4;
                break;

            //glasses
            case "5":
                sprite = glasses_1;
                break;
            case "6":
                sprite = glasses_2;
                break;
            case "7":
                sprite = glasses_3;
                break;
            case "8":
                sprite = glasses_4;
                break;

            //shoes
            case "9":
                sprite = shoes_1;
                break;

            case "10":
                sprite = shoes_2;
                break;

            case "11":
                sprite = shoes_3;
                break;

            case "12":
                sprite = shoes_4;
                break;

        }


        return sprite;
    }
    /// <summary>
    /// Converts a display name from the name arrays into its item number by exact string match;
    /// names not in the arrays give an empty string. Trace: shoes_name[1] yields "10", which
    /// get_item_type reports as "shoes" and get_item_img shows as shoes_2.
    /// </summary>
    public static string get_item_number( string item_name)
    {

        string result = string.Empty;


        switch (item_name)
        {
            //hat
            case "왠지 미국 중절모":
                result = "1";
                break;
            case "제작자의 애용품":
                result = "0";
                break;
            case "안전모 같은 거":
                result = "3";
                break;
            case "겨울용 털 비니":
                result = "4";
                break;


            //glasses
            case "10년 전 그 감성":
                result = "5";
                break;

            case "동그란 안경":
                result = "6";
                break;

            case "3D MAX":
                result = "7";
                break;

            case "생일 축하해":
                result = "8";
                break;


            //shoes
            case "딱 그 가격":
                result = "9";
                break;

            case "빨간 장화":
                result = "10";
                break;

            case "아디X스 드래곤":
                result = "11";
                break;

            case "나이X 덩크":
                result = "12";
                break;
        }


        return result;
    }

    /// <summary>
    /// Inverse of get_item_number: each number it knows returns the name that get_item_number maps
    /// back to that number, and unknown numbers return an empty string. Adding an item means
    /// extending this switch, get_item_number, get_item_img, get_item_type and the parallel arrays
    /// together.
    /// </summary>
    public static string set_item_name(string number) {
        string result = string.Empty;

        switch (number)
        {
            //hat
            case "1":
                result = "왠지 미국 중절모";
                break;
            case "0":
                result = "제작자의 애용품";
                break;
            case "3":
                result = "안전모 같은 거";
                break;
            case "4":
                result = "겨울용 털 비니";
                break;


            //glasses
            case "5":
                result = "10년 전 그 감성";
                break;

            case "6":
                result = "동그란 안경";
                break;

            case "7":
                result = "3D MAX";
                break;

            case "8":
                result = "생일 축하해";
                break;


            //shoes
            case "9":
                result = "딱 그 가격";
                break;

            case "10":
                result = "빨간 장화";
                break;

            case "11":
                result = "아디X스 드래곤";
                break;

            case "12":
                result = "나이X 덩크";
                break;
        }


        return result;
    }
}
