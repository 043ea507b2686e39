// The lobby scene: profile, settings, notices, service center, closet, ranking and rank detail, chat, friends,
// friend rooms, the ranked queue and the quit message.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    static void Lobby()
    {
        Obj("Main Camera");
        GameObject soundObj = Obj("sound");
        var snd = Add<sound>(soundObj);
        snd.lobby_bg = Audio(soundObj, "lobby_bg").gameObject;
        snd.click = Audio(soundObj, "click").gameObject;

        GameObject stick = Sprite(null, "stickman");
        var ls = Add<lobby_stickman>(stick);
        Add<TextMesh>(Obj("name", stick));
        ls.hat_position = Sprite(stick, "hat");
        ls.glasses_position = Sprite(stick, "glasses");
        ls.shoes_l_position = Sprite(stick, "shoes_l");
        ls.shoes_r_position = Sprite(stick, "shoes_r");
        (ls.shoes_1_l, ls.shoes_1_r, ls.shoes_2_l, ls.shoes_2_r, ls.shoes_3_l, ls.shoes_3_r, ls.shoes_4_l, ls.shoes_4_r) = ShoeArt();

        GameObject canvas = Obj("Canvas");
        GameObject ui = Obj("default_ui", canvas);
        Add<lobby_main>(ui);
        Txt(ui, "lv_text");
        Txt(ui, "exp_text");
        Txt(ui, "rating_text");
        Txt(ui, "gold_text");

        // settings, notices and the service center
        GameObject settingBg = Obj("setting_bg", canvas, true, -2000, 0);
        var set = Add<setting_btn>(settingBg);
        set.sound = snd;
        set.google_log_out_btn = Img(settingBg, "google_log_out_btn");
        set.guest_log_out_btn = Img(settingBg, "guest_log_out_btn");
        set.guest_log_out_btn_text = Txt(set.guest_log_out_btn, "Text", "게스트 삭제");
        set.guest_warning_obh = Img(settingBg, "guest_warning");
        set.guset_delete_warning_text = Txt(set.guest_warning_obh, "Text", "계정을 삭제하면 복구할 수 없습니다. 삭제하시겠습니까?");
        set.guest_delete_ok_btn = Img(set.guest_warning_obh, "ok_btn");
        set.guest_delete_no_btn = Img(set.guest_warning_obh, "no_btn");
        foreach (string part in new[] { "bgm", "effect", "screen" })
        {
            GameObject button = Img(settingBg, part + "_on_off_btn");
            GameObject icon = Img(button, "icon");
            Text label = Txt(button, "Text", "ON");
            typeof(setting_btn).GetField(part + "_on_off_btn").SetValue(set, button);
            typeof(setting_btn).GetField(part + "_on_off_btn_icon").SetValue(set, icon);
            typeof(setting_btn).GetField(part + "_on_off_text").SetValue(set, label);
        }
        set.btn_on_bg_img = Art("btn_on_bg");
        set.btn_off_bg_img = Art("btn_off_bg");
        set.btn_on_icon_img = Art("btn_on_icon");
        set.btn_off_icon_img = Art("btn_off_icon");
        set.version = Txt(settingBg, "version");
        set.maker = Img(settingBg, "maker", false);
        Txt(set.maker, "Text", "made by the stickman team");

        GameObject noticeObj = Obj("notice", settingBg);
        var nb = Add<notice_btn>(noticeObj);
        nb.sound = snd;
        nb.notice_obg = Img(noticeObj, "notice_bg", false);
        nb.notice_scroll = Scroll(nb.notice_obg, "scroll", out nb.notice_content).gameObject;
        nb.notice_item = Prefab(NoticeRow());
        nb.notice_detail_obj = Img(nb.notice_obg, "detail", false);
        nb.notice_detail_title = Txt(nb.notice_detail_obj, "title").gameObject;
        nb.notice_detail_content = Txt(nb.notice_detail_obj, "content_text").gameObject;

        GameObject scObj = Obj("service_center", settingBg, true, -2000, 0);
        var sc = Add<service_center>(scObj);
        set.service_center = scObj;
        sc.now_btn = Img(scObj, "now_btn");
        sc.ex_btn = Img(scObj, "ex_btn");
        sc.on_sprite = Art("tab_on");
        sc.off_sprite = Art("tab_off");
        sc.one_or_one_content = Obj("one_or_one", scObj);
        sc.normal_btn = Img(sc.one_or_one_content, "normal_btn");
        sc.bug_btn = Img(sc.one_or_one_content, "bug_btn");
        sc.suggestions_btn = Img(sc.one_or_one_content, "suggestions_btn");
        sc.ect_btn = Img(sc.one_or_one_content, "ect_btn");
        sc.ask_us_input_filed = Field(sc.one_or_one_content, "InputField");
        sc.result_ok = Img(scObj, "result_ok", false);
        sc.result_no = Img(scObj, "result_no", false);
        sc.result_no_type = Img(scObj, "result_no_type", false);
        sc.ex_one_or_one_content = Obj("ex_one_or_one", scObj, false);
        sc.ex_scroll = Scroll(sc.ex_one_or_one_content, "scroll", out sc.ex_content).gameObject;
        GameObject exRow = Img(null, "ex_item");
        Add<ex_service_item>(exRow);
        Txt(exRow, "number"); Txt(exRow, "title"); Txt(exRow, "result");
        sc.ex_item = Prefab(exRow);
        sc.ex_detail_obj = Img(scObj, "ex_detail", false);
        sc.ex_answer = Txt(sc.ex_detail_obj, "question").gameObject;
        sc.ex_result_content = Txt(sc.ex_detail_obj, "answer").gameObject;

        // the closet
        GameObject closetUi = Obj("closet_ui", canvas, true, 1000, 0);
        var cl = Add<closet>(closetUi);
        cl.closet_ui = closetUi;
        cl.hat_position = Img(closetUi, "hat");
        cl.glasses_position = Img(closetUi, "glasses");
        cl.shoes_position = Img(closetUi, "shoes");
        foreach (string kind in new[] { "hat", "glasses", "shoes" })
        {
            GameObject view = Obj(kind + "_listview", closetUi);
            Scroll(view, "scroll_view", out GameObject content);
            typeof(closet).GetField(kind + "_listview").SetValue(cl, view);
            typeof(closet).GetField(kind + "_content").SetValue(cl, content);
        }
        GameObject closetRow = Img(null, "closet_item");
        Add<closet_item>(closetRow);
        Img(closetRow, "img");
        cl.item_pref = Prefab(closetRow);
        (cl.shoes_1_left, cl.shoes_1_right, cl.shoes_2_left, cl.shoes_2_right, cl.shoes_3_left, cl.shoes_3_right, cl.shoes_4_left, cl.shoes_4_right) = ShoeArt();

        // ranking and friends
        GameObject rankBg = Obj("rank_list_bg", ui);
        var lb = Add<lobby_btn>(rankBg);
        lb.setting_ui = settingBg;
        lb.stickman = stick;
        lb.btn_on = Art("btn_on");
        lb.btn_off = Art("btn_off");
        lb.rank_btn = Img(rankBg, "rank_btn");
        lb.freind_btn = Img(rankBg, "friend_btn");
        lb.rank_list = Obj("rank_list", rankBg);
        var rankScroll = Scroll(lb.rank_list, "rank_list_scroll", out GameObject rankContent);
        var lc = Add<list_content>(rankContent);
        lc.sc_rect = rankScroll;
        lc.loading_anim = Img(lb.rank_list, "loading_anim");
        lc.item_rank_1 = Prefab(RankRow<rank_1>("item_rank_1", "1"));
        lc.item_rank_2 = Prefab(RankRow<rank_2>("item_rank_2", "2"));
        lc.item_rank_3 = Prefab(RankRow<rank_3>("item_rank_3", "3"));
        lc.item_rank_normal = Prefab(RankRow<rank_normal>("item_rank_normal", null));

        lb.friend_list = Obj("friend_list", rankBg);
        lb.friend_list_btn = Img(lb.friend_list, "friend_list_btn");
        lb.friend_request_btn = Img(lb.friend_list, "friend_request_btn");
        lb.friend_be_request_btn = Img(lb.friend_list, "friend_be_request_btn");
        lb.friend_list_content = Obj("list", lb.friend_list);
        GameObject friendContent = Obj("friend_content", lb.friend_list_content);
        var fc = Add<friend_content>(friendContent);
        fc.friend_content_obj = friendContent;
        fc.friend_list = lb.friend_list;
        fc.parent_sc = Add<ScrollRect>(lb.friend_list_content);
        fc.loading_anim = Img(lb.friend_list, "loading_anim", false);
        fc.friend_item = Prefab(FriendRow());

        lb.friend_request = Obj("request", lb.friend_list, false);
        var fr = Add<friend_request>(lb.friend_request);
        fr.parent_sc = Add<ScrollRect>(lb.friend_request);
        fr.loading_anim = fc.loading_anim;
        fr.item_pref = Prefab(RequestRow<friend_request_item>("friend_request_item", "cancel_btn"));
        lb.friend_be_request = Obj("be_request", lb.friend_list, false);
        var fbr = Add<friend_be_request>(lb.friend_be_request);
        fbr.parent_sc = Add<ScrollRect>(lb.friend_be_request);
        fbr.loading_anim = fc.loading_anim;
        fbr.item_pref = Prefab(RequestRow<friend_be_request_item>("friend_be_request_item", "ok_btn", "no_btn"));

        lb.friend_find_obj = Img(lb.friend_list, "friend_find", false);
        lb.friend_nick_input = Field(lb.friend_find_obj, "InputField").gameObject;
        lb.friend_find_obj_text = Txt(lb.friend_find_obj, "Text").gameObject;
        lb.friend_find_btn = Img(lb.friend_find_obj, "find_btn");
        lb.friend_find_close_btn = Img(lb.friend_find_obj, "close_btn");
        lb.friend_find_end = Img(lb.friend_find_obj, "end_btn", false);

        // the rank detail panel (Start hides it)
        GameObject detail = Obj("rank_detail", canvas);
        var rd = Add<rank_detail>(detail);
        GameObject tabs = Obj("tabs", detail);
        rd.detail_btn = Add<Button>(rd.detail_btn_gameobject = Img(tabs, "detail_btn"));
        rd.rank_btn = Add<Button>(rd.rank_btn_gameobject = Img(tabs, "rank_btn"));
        rd.playtime_btn = Add<Button>(rd.playtime_btn_gameobject = Img(tabs, "playtime_btn"));
        rd.map_btn = Add<Button>(rd.map_gameobject = Img(tabs, "map_btn"));
        rd.click_img = Art("tab_click");
        rd.non_click_img = Art("tab_non_click");
        rd.friend_add_icon = Img(detail, "friend_add_icon");
        lb.rank_friend_add_icon = rd.friend_add_icon;
        lb.rank_friend_result = Img(detail, "friend_add_result", false);
        lb.rank_friend_result_text = Txt(lb.rank_friend_result, "Text").gameObject;
        GameObject cons = Obj("content", detail);
        rd.detail_con = Obj("con_detail", cons);
        rd.nickname = Txt(rd.detail_con, "nickname");
        rd.lv = Txt(rd.detail_con, "lv");
        rd.rank = Txt(rd.detail_con, "rank");
        rd.rating = Txt(rd.detail_con, "rating");
        rd.playtime = Txt(rd.detail_con, "playtime");
        rd.score = Txt(rd.detail_con, "score");
        rd.rate = Txt(rd.detail_con, "rate");
        rd.rank_con = Obj("con_rank", cons);
        Scroll(Obj("chart", rd.rank_con), "chart_detail_rank", out rd.rank_content_list);
        rd.rank_con_pref = Prefab(ChartRow());
        GameObject today = Obj("today", rd.rank_con);
        rd.today_date = Txt(today, "date");
        rd.today_rating = Txt(today, "rating");
        rd.today_stick = Img(today, "stick");
        rd.playtime_con = Obj("con_playtime", cons);
        Scroll(Obj("chart", rd.playtime_con), "chart_detail_time", out rd.time_content_list);
        rd.time_con_pref = Prefab(ChartRow());
        rd.time_all_time = Txt(rd.playtime_con, "all_time");
        rd.time_stick = Img(rd.playtime_con, "all_stick");
        rd.map_con = Obj("con_map", cons);
        rd.pie_bg = Obj("pie_bg", rd.map_con);
        rd.pie_img = Prefab(Img(null, "pie")).GetComponent<Image>();
        rd.pie_color = new[] { Color.red, Color.green, Color.blue, Color.black, Color.white };
        rd.map_1_rate = Txt(rd.map_con, "map_1_rate");
        rd.map_2_rate = Txt(rd.map_con, "map_2_rate");
        rd.map_3_rate = Txt(rd.map_con, "map_3_rate");
        rd.map_4_rate = Txt(rd.map_con, "map_4_rate");
        rd.map_5_rate = Txt(rd.map_con, "map_5_rate");
        rd.guide_img = Img(rd.map_con, "guide_img", false);
        (rd.s_map_1, rd.s_map_2, rd.s_map_3, rd.s_map_4, rd.s_map_5) = (Art("map_1"), Art("map_2"), Art("map_3"), Art("map_4"), Art("map_5"));

        // the chat bar, the chat list and the invite popup
        GameObject chatBg = Img(ui, "server_chat_bg");
        var ch = Add<chat>(chatBg);
        lb.chat = fc.chat = ch;
        ch.lobby_btn = lb;
        ch.stickman = ch.l_stick = stick;
        ch.lobby_text_nick = Txt(chatBg, "nick");
        ch.lobby_text = Txt(chatBg, "Text");
        ch.input = Field(chatBg, "InputField");
        Add<chat_btn>(Img(ui, "chat_list_btn"));
        ch.chat_obj = Img(ui, "chat_list", false);
        ch.scroll_view = Obj("scroll_view", ch.chat_obj);
        var csv = Add<chat_scroolview>(ch.scroll_view);
        ch.chat_scroolview = csv;
        csv.chat = ch;
        csv.scroll = ch.scroll_view;
        Add<ScrollRect>(ch.scroll_view);
        csv.parent = Obj("content", ch.scroll_view);
        GameObject chatRow = Obj("item");
        var item = Add<item_script>(chatRow);
        item.nick = Txt(chatRow, "item_nick");
        item.text = Txt(chatRow, "item_text");
        csv.item_pref = ch.chat_item = Prefab(chatRow);
        ch.friend_invite_bg = lb.f_game_invite = Img(canvas, "friend_invite", false);
        ch.friend_invite_text = Txt(ch.friend_invite_bg, "Text").gameObject;
        Img(ch.friend_invite_bg, "ok_btn");
        Img(ch.friend_invite_bg, "no_btn");
        ch.server_connect_err_obj = Img(canvas, "server_connect_err", false);
        Txt(ch.server_connect_err_obj, "Text", "서버와 연결이 끊어졌습니다");

        // the friend room, the game type choice, the queue's wait panel and the quit message
        lb.f_game_obj = Img(canvas, "f_game", false);
        lb.f_game_in_list_scroll = Scroll(lb.f_game_obj, "in_list", out lb.f_game_in_list_content).gameObject;
        lb.f_game_f_list_scroll = Scroll(lb.f_game_obj, "f_list", out lb.f_game_f_list_content).gameObject;
        lb.f_game_chat_scroll = Scroll(lb.f_game_obj, "chat", out lb.f_game_chat_content).gameObject;
        lb.f_game_chat_input = Field(lb.f_game_obj, "chat_input").gameObject;
        lb.f_game_chat_send_btn = Img(lb.f_game_obj, "send_btn");
        lb.f_game_start_game = Img(lb.f_game_obj, "start_btn");
        lb.f_game_start_game_warning = Img(lb.f_game_obj, "start_warning", false);
        Txt(lb.f_game_start_game_warning, "Text", "3명 이상 모여야 시작할 수 있습니다");
        lb.load_anim = Img(lb.f_game_obj, "load_anim", false);
        GameObject inRow = Img(null, "f_game_in_list_item");
        Txt(inRow, "nick"); Img(inRow, "loading"); Img(inRow, "status");
        lb.f_game_in_list_item = Prefab(inRow);
        GameObject fRow = Img(null, "f_game_friend_list_item");
        Add<f_game_f_list_item>(fRow).friend_nick = Txt(fRow, "nick");
        Txt(fRow, "state"); Img(fRow, "invite", false);
        lb.f_game_friend_list_item = Prefab(fRow);
        GameObject roomChatRow = Obj("f_game_chat_item");
        Txt(roomChatRow, "nick"); Txt(roomChatRow, "Text");
        lb.f_game_chat_item = Prefab(roomChatRow);

        lb.game_type_bg = Img(canvas, "game_type_bg", false);
        lb.insert_wait_obj = Img(canvas, "insert_wait", false);
        lb.my_wait_number = Txt(lb.insert_wait_obj, "number");
        lb.my_wait_time = Txt(lb.insert_wait_obj, "time");
        lb.quit_msg = Img(canvas, "quit_msg", false);
        Txt(lb.quit_msg, "Text", "한번 더 누르면 종료됩니다");
    }

    static (Sprite, Sprite, Sprite, Sprite, Sprite, Sprite, Sprite, Sprite) ShoeArt() =>
        (Art("shoes_1_l"), Art("shoes_1_r"), Art("shoes_2_l"), Art("shoes_2_r"), Art("shoes_3_l"), Art("shoes_3_r"), Art("shoes_4_l"), Art("shoes_4_r"));

    static GameObject NoticeRow()
    {
        GameObject row = Img(null, "notice_item");
        Add<notice_item>(row);
        Txt(Obj("number", row), "Text");
        Txt(Obj("title", row), "Text");
        return row;
    }

    /// <summary>A ranking row; the place of the first three is fixed in their own rows.</summary>
    static GameObject RankRow<T>(string name, string place) where T : MonoBehaviour, new()
    {
        GameObject row = Img(null, name);
        T r = Add<T>(row);
        Text number = place == null ? Txt(row, "number") : Txt(row, "ranking", place);
        typeof(T).GetField("name").SetValue(r, Txt(row, "name"));
        typeof(T).GetField("rank").SetValue(r, Txt(row, "rank"));
        typeof(T).GetField("ranking").SetValue(r, number);
        if (place == null) typeof(T).GetField("number").SetValue(r, number);
        return row;
    }

    static GameObject FriendRow()
    {
        GameObject row = Img(null, "friend_item");
        var fi = Add<friend_item>(row);
        fi.parent = row;
        Txt(Obj("nick_name", row), "Text");
        Txt(Obj("score", row), "Text");
        Txt(Obj("connect", row), "Text", "로그아웃");
        fi.delete_btn = Img(row, "delete_btn", false);
        return row;
    }

    static GameObject RequestRow<T>(string name, params string[] buttons) where T : MonoBehaviour, new()
    {
        GameObject row = Img(null, name);
        T r = Add<T>(row);
        typeof(T).GetField("parent").SetValue(r, row);
        Txt(Obj("nick_name", row), "Text");
        foreach (string b in buttons) Img(row, b);
        return row;
    }

    static GameObject ChartRow()
    {
        GameObject row = Obj("chart_item");
        Txt(row, "date");
        Txt(Img(row, "stick"), "rank");
        return row;
    }
}
