// The store scene: the item list with its tabs, the previews, the preview stickman and the purchase popup.
// The lobby's "sound" object is kept into this scene (lobby_btn.enter_store).
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    static void Store()
    {
        GameObject camera = Obj("Main Camera");
        // The gold Text sits under top_bg, on a Canvas parented to the camera, and this one object
        // is handed both to store_list as view_gold and to the row template as gold_text.
        GameObject top = Obj("top_bg", Obj("Canvas", camera));
        Text gold = Txt(Obj("gold", top), "Text");

        GameObject canvas = Obj("Canvas");
        GameObject storeObj = Obj("store", canvas);
        var sl = Add<store_list>(storeObj);
        sl.view_gold = gold;
        sl.tab_hat = Img(storeObj, "tab_hat");
        sl.tab_glasses = Img(storeObj, "tab_glasses");
        sl.tab_shoes = Img(storeObj, "tab_shoes");
        sl.tab_active = Art("tab_active");
        sl.tab_inactive = Art("tab_inactive");
        // Scroll gives the content back through its out parameter straight into sl.Content, while
        // scroll_view keeps only the scroll view's GameObject.
        sl.scroll_view = Scroll(storeObj, "scroll_view", out sl.Content).gameObject;
        // The row is built with a null parent and filled in before it is passed to Prefab, so the
        // template stored as content_item_pref already carries its store_item fields.
        GameObject row = Img(null, "store_item");
        var si = Add<store_item>(row);
        si.item_name = Txt(row, "item_name");
        Txt(row, "item_price");
        Img(row, "item_img");
        si.buy_text = Txt(Img(row, "buy_btn"), "Text", "구매");
        si.gold_text = gold;
        sl.content_item_pref = Prefab(row);
        GameObject previews = Obj("preview", storeObj);
        sl.hat_preview = Img(previews, "hat_preview");
        sl.glasses_preview = Img(previews, "glasses_preview");
        sl.shoes_preview = Img(previews, "shoes_preview");
        Add<hat_preview_reset>(Img(previews, "hat_reset"));
        Add<glasses_preview_reset>(Img(previews, "glasses_reset"));
        Add<shoes_preview_reset>(Img(previews, "shoes_reset"));
        Add<store_back>(Img(canvas, "back_btn"));

        GameObject popup = Img(canvas, "buy_effect");
        popup.transform.position = new Vector3(0, 1000, 0);
        Add<buy_effect>(popup);
        Txt(popup, "main_text");
        Txt(popup, "cen_text");

        // The stickman is built with a null parent, so unlike the UI above it hangs under neither
        // Canvas. Its four children become the hat, glasses and foot positions, and the line after
        // them unpacks ShoeArt's eight values into the shoe fields in tuple order.
        GameObject stick = Sprite(null, "store_stickman");
        var ss = Add<store_stickman>(stick);
        ss.hat_position = Sprite(stick, "hat");
        ss.glasses_position = Sprite(stick, "glasses");
        ss.left_foot = Sprite(stick, "shoes_l");
        ss.right_foot = Sprite(stick, "shoes_r");
        (ss.shoes_1_left, ss.shoes_1_right, ss.shoes_2_left, ss.shoes_2_right, ss.shoes_3_left, ss.shoes_3_right, ss.shoes_4_left, ss.shoes_4_right) = ShoeArt();
    }
}
