// The store scene, browsing and buying.
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static World;

public class StoreTests
{
    /// <summary>
    /// List is the row container of the selected store tab. Row(i) returns its i-th row.
    /// </summary>
    const string List = "Canvas/store/scroll_view/content";

    static Transform Row(int i) => Find(List).transform.GetChild(i);

    /// <summary>
    /// Enters the store from the lobby. The short run lets the store build its rows before they are
    /// read.
    /// </summary>
    static void EnterStore()
    {
        Do("click Canvas/default_ui/rank_list_bg enter_store");
        Until(() => Engine.SceneName == "store");
        Run(0.3);
    }

    [Fact]
    public void Tabs_rows_owned_items_previews_and_back()
    {
        string nick = Nick("brw");
        Post("guest_overlap.php", ("nick", nick));
        Open(prefs: p =>
        {
            // The profile owns items 999 and 6 and wears 999 as hat and shoes and 6 as glasses.
            // Only the glasses preview is expected to show.
            foreach (var (k, v) in new[] { ("nick", nick), ("lv", "1"), ("exp", "0"), ("gold", "1234"), ("rating", "1000"), ("playtime", "0"), ("win", "0"), ("lose", "0"),
                         ("all_item", "999,6"), ("now_hat", "999"), ("now_glasses", "6"), ("now_shoes", "999") })
                p[k] = v;
        });
        Until(() => g_data.server_on_off == "on");
        Do("click Canvas guest_login");
        Until(() => Engine.SceneName == "lobby");
        Run(0.3);
        EnterStore();
        Assert.Equal("1234", Text("Main Camera/Canvas/top_bg/gold/Text"));
        // The hat tab opens first with four rows. Row 0's name, price and sprite must match
        // g_store.hat_1.
        Assert.Equal(4, Find(List).transform.childCount);
        Assert.Equal(("왠지 미국 중절모", "1000", g_store.hat_1), (Row(0).Find("item_name").GetComponent<Text>().text,
            Row(0).Find("item_price").GetComponent<Text>().text, Row(0).Find("item_img").GetComponent<Image>().sprite));
        Assert.True(Active("Canvas/store/preview/glasses_preview"));
        Assert.False(Active("Canvas/store/preview/hat_preview"));

        Do("click Canvas/store tab_glasses_click");
        Run(0.1);
        // On the glasses tab, row 1 shows the owned label while row 0 can still be bought. The
        // selected tab uses the active sprite.
        Assert.Equal(("10년 전 그 감성", "보유중"), (Row(0).Find("item_name").GetComponent<Text>().text, Row(1).Find("buy_btn/Text").GetComponent<Text>().text));
        Assert.Equal("구매", Row(0).Find("buy_btn/Text").GetComponent<Text>().text);
        Assert.Equal("art/tab_active", Find("Canvas/store/tab_glasses").GetComponent<Image>().sprite.name);

        Do("click Canvas/store tab_hat_click");
        Run(0.1);
        // Define_item_name previews a row: it sets both the preview image and the stickman's
        // sprite.
        Row(2).GetComponent<store_item>().Define_item_name();
        Run(0.3);
        Assert.Equal(g_store.hat_3, Find("Canvas/store/preview/hat_preview").GetComponent<Image>().sprite);
        Assert.Equal(g_store.hat_3, Find("store_stickman/hat").GetComponent<SpriteRenderer>().sprite);
        Do("click Canvas/store tab_shoes_click");
        Run(0.1);
        Row(3).GetComponent<store_item>().Define_item_name();
        Run(0.3);
        Assert.Equal("art/shoes_4_l", Find("store_stickman/shoes_l").GetComponent<SpriteRenderer>().sprite.name);
        // The three reset buttons hide every preview and clear the stickman's hat.
        Do("click Canvas/store/preview/hat_reset click");
        Do("click Canvas/store/preview/glasses_reset click");
        Do("click Canvas/store/preview/shoes_reset click");
        Run(0.3);
        Assert.False(Active("Canvas/store/preview/hat_preview") || Active("Canvas/store/preview/glasses_preview") || Active("Canvas/store/preview/shoes_preview"));
        Assert.Null(Find("store_stickman/hat").GetComponent<SpriteRenderer>().sprite);

        // Leaving the store destroys its own sound object, so the lobby ends up with exactly one
        // "sound" root.
        GameObject storeSound = Find("sound");
        Do("click Canvas/back_btn click");
        Until(() => Engine.SceneName == "lobby");
        Assert.True(storeSound == null);
        Assert.Equal(1, Engine.Roots.Count(r => r.name == "sound"));
    }

    [Fact]
    public void Buying_as_a_google_player_updates_gold_items_and_what_is_worn()
    {
        string nick = GoogleToLobby(gold: 3500);
        EnterStore();
        // Row 0 costs 1000, so a buy with 3500 gold leaves 2500. The item is added to all_item and
        // worn as now_hat, in g_data, in the server account and in prefs alike.
        Row(0).GetComponent<store_item>().item_buy();
        Until(() => Text("Canvas/buy_effect/main_text") == "구매 성공");
        Assert.Equal(Vector3.zero, Find("Canvas/buy_effect").transform.localPosition);
        Assert.Contains(Text("Canvas/buy_effect/cen_text"), g_store.cen_text_ok.Take(3));
        Assert.Equal(("2500", "999,1", "1"), (g_data.gold, g_data.all_item, g_data.now_hat));
        Assert.Equal(("2500", "999,1"), (Account(nick).gold.ToString(), Account(nick).all_item));
        Assert.Equal("2500", Text("Main Camera/Canvas/top_bg/gold/Text"));
        Assert.Equal(("보유중", "1"), (Row(0).Find("buy_btn/Text").GetComponent<Text>().text, PlayerPrefs.GetString("now_hat")));
        Do("click Canvas/buy_effect get_out");
        // get_out moves the result panel away to y 1000.
        Assert.Equal(1000, Find("Canvas/buy_effect").transform.position.y);

        Do("click Canvas/back_btn click");
        Until(() => Engine.SceneName == "lobby");
        Run(0.3);
        // Back in the lobby, the stickman wears the bought hat and the closet lists it.
        Assert.Equal(g_store.hat_1, Find("stickman/hat").GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(1, Find("Canvas/closet_ui/hat_listview/scroll_view/content").transform.childCount);
    }

    [Fact]
    public void Buying_outcomes_too_little_gold_server_failure_owned_and_guest()
    {
        string nick = GoogleToLobby(gold: 4500);
        EnterStore();
        // Row 3 costs more than 4500, so the buy is refused and the server gold is left unchanged.
        Row(3).GetComponent<store_item>().item_buy();
        Until(() => Text("Canvas/buy_effect/main_text") == "금액 부족");
        Assert.Contains(Text("Canvas/buy_effect/cen_text"), g_store.cen_text_false.Take(3));
        Assert.Equal(4500, Account(nick).gold);

        // After a direct store_buy_one.php call, buying row 1 ends with the failure title and a
        // message about the connection.
        Assert.StartsWith("ok/", Post("store_buy_one.php", ("nick", nick), ("item_name", "0")));
        Row(1).GetComponent<store_item>().item_buy();
        Until(() => Text("Canvas/buy_effect/main_text") == "구매 실패");
        Assert.StartsWith("통신 상태가", Text("Canvas/buy_effect/cen_text"));

        Row(0).GetComponent<store_item>().item_buy();
        Until(() => Text("Canvas/buy_effect/main_text") == "구매 성공");
        Do("click Canvas/buy_effect get_out");
        // A second buy of the row now owned does nothing: the result panel stays at y 1000.
        Row(0).GetComponent<store_item>().item_buy();
        Run(0.5);
        Assert.Equal(1000, Find("Canvas/buy_effect").transform.position.y);

        GuestToLobby();
        // The gold is raised so that only the guest status can block the buy. The refusal appears
        // at once, with no server round trip to wait for.
        g_data.gold = "99999";
        EnterStore();
        Row(0).GetComponent<store_item>().item_buy();
        Assert.Equal(("구매 실패", "게스트 계정은 아이템 구매를 진행 할 수 없습니다."), (Text("Canvas/buy_effect/main_text"), Text("Canvas/buy_effect/cen_text")));
    }
}
