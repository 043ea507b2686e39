// The match scene (startGame): the network scripts, the player's stickman, the camera and its UI, the joystick,
// the six maps with their hazards, the weapons and the sounds.
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    static void StartGame()
    {
        GameObject camera = Obj("Main Camera");
        var debug = Add<g_debug>(camera);
        GameObject canvas = Obj("Canvas", camera);
        Text title = Txt(canvas, "title");
        Txt(canvas, "winner_tag");
        Add<fps_ping>(Txt(canvas, "fps_ping").gameObject);
        Add<on_exit>(camera);

        GameObject soundObj = Obj("sound");
        var ss = Add<sound_stick>(soundObj);
        foreach (var f in typeof(sound_stick).GetFields())
            if (f.FieldType == typeof(AudioSource)) f.SetValue(ss, Audio(soundObj, f.Name));

        // the player's stickman; the enemies are copies of it
        GameObject stick = Sprite(null, "stickman");
        stick.tag = "Player";
        stick.transform.position = new Vector3(-18, 3, 1);
        stick.transform.localScale = new Vector3(0.6f, 0.6f, 1);
        Add<Rigidbody2D>(stick).mass = 0.5f;
        Add<BoxCollider2D>(stick).size = new Vector2(1, 3);
        Add<Animator>(stick);
        var sm = Add<stickman>(stick);
        sm.sound_stick = ss;
        sm.g_debug = debug;
        Add<TextMesh>(Obj("NAME", stick, true, 0, 2.5f));
        Obj("gun_point", stick, true, -1, 0.5f);
        Obj("weapon_point", stick, true, 0, 3.5f);
        var cs = Add<costume>(stick);
        cs.hat_position = Sprite(stick, "hat");
        cs.glasses_position = Sprite(stick, "glasses");
        cs.shoes_l_position = Sprite(stick, "shoes_l");
        cs.shoes_r_position = Sprite(stick, "shoes_r");
        sm.shoes_r = cs.shoes_r_position.GetComponent<SpriteRenderer>();
        (cs.shoes_1_l, cs.shoes_1_r, cs.shoes_2_l, cs.shoes_2_r, cs.shoes_3_l, cs.shoes_3_r, cs.shoes_4_l, cs.shoes_4_r) = ShoeArt();
        GameObject attack = Obj("att_point", stick, true, -1, 0);
        attack.tag = "enemy_att_box";
        var box = Add<BoxCollider2D>(attack);
        box.isTrigger = true;
        var apb = Add<att_point_box>(attack);
        apb.stickman = sm;
        apb.g_debug = debug;

        // the network scripts
        GameObject net = Obj("TCP_SEND");
        var tcp = Add<TCP_Client>(net);
        var map = Add<tcp_map>(net);
        Add<enemy_move>(net);
        apb.tcp_map = map;
        tcp.main_camera = camera.transform;
        tcp.map = map;
        tcp.ui_rtt_img = Img(canvas, "wifi").GetComponent<Image>();
        tcp.wifi_good = Art("wifi_good");
        tcp.wifi_normal = Art("wifi_normal");
        tcp.wifi_bad = Art("wifi_bad");
        tcp.receive_warning = Img(canvas, "receive_warning", false);
        tcp.receive_warning_text = Txt(tcp.receive_warning, "Text");
        tcp.receive_warning_img = Img(tcp.receive_warning, "img");
        map.g_debug = debug;
        map.main_camera = camera;
        map.my_charactor = stick;
        map.title = title;
        map.sound_stick = ss;

        GameObject joyParent = Obj("joystick_bg", canvas);
        GameObject joyObj = Img(joyParent, "joystick");
        ((RectTransform)joyObj.transform).sizeDelta = new Vector2(200, 200);
        joyObj.transform.position = new Vector3(150, 150, 0);
        var joy = Add<JoyStick>(joyObj);
        joy.tcp = tcp;
        joy.map = map;
        joy.g_debug = debug;
        joy.sound_stick = ss;
        joy.Stick = Img(joyObj, "stick").transform;
        joy.Player = stick.transform;
        joy.exit_warning = Img(canvas, "exit_warning");
        Txt(joy.exit_warning, "Text", "게임 중에 나가면 패배 처리됩니다");
        map.joy_stick_sc = joy;

        // the weapons
        GameObject item = Obj("item", null, true, 0, 500);
        GameObject bullet = Sprite(item, "bullet");
        bullet.tag = "bullet";
        Add<Rigidbody2D>(bullet);
        Add<BoxCollider2D>(bullet).size = new Vector2(0.3f, 0.1f);
        Add<bullet>(bullet);
        GameObject ak = Sprite(null, "ak47");
        ak.tag = "ak47";
        ak.transform.position = new Vector3(0, 500, 0);
        Add<Rigidbody2D>(ak);
        Add<BoxCollider2D>(ak);
        Add<ak47>(ak);

        // the maps: waiting room, dark, obstacle, shake, press and ray, side by side
        GameObject maps = Obj("map");
        map.waiting_map = Room(maps, "waiting_map", -20);
        map.dark_map = Room(maps, "dark_map", 0);
        map.obstacle_map = Room(maps, "obstacle_map", 18);
        GameObject mace = Sprite(map.obstacle_map, "iron_mace");
        mace.tag = "iron_mace";
        mace.transform.localPosition = new Vector3(0, 4, 0);
        Add<BoxCollider2D>(mace).isTrigger = true;
        Add<Animator>(mace);
        Add<iron_mace>(mace);
        map.obstacle_sr = mace.GetComponent<SpriteRenderer>();

        map.shake_map = Room(maps, "shake_map", 36);
        var rb = Add<respon_box>(map.shake_map);
        rb.g_debug = debug;
        rb.skull = Sprite(map.shake_map, "skull");
        GameObject boxPrefab = Sprite(null, "box");
        boxPrefab.tag = "box";
        Add<Rigidbody2D>(boxPrefab);
        Add<BoxCollider2D>(boxPrefab);
        Add<box>(boxPrefab);
        rb.box_prefebs = Prefab(boxPrefab);
        GameObject grenadePrefab = Sprite(null, "grenade");
        Add<Rigidbody2D>(grenadePrefab);
        Add<BoxCollider2D>(grenadePrefab);
        Add<Animator>(grenadePrefab);
        Add<grenade>(grenadePrefab);
        Add<Animator>(Sprite(grenadePrefab, "count_down"));
        rb.grenade = Prefab(grenadePrefab);

        map.press_map = Room(maps, "press_map", 64);
        var pm = Add<pressure_map>(map.press_map);
        pm.sound = ss;
        pm.left_wall = Wall(map.press_map, "left_wall", 59);
        pm.right_wall = Wall(map.press_map, "right_wall", 69);

        map.ray_map = Room(maps, "ray_map", 100);
        var rm = Add<ray_map>(map.ray_map);
        rm.sound = ss;
        GameObject ray = Sprite(null, "ray");
        Add<Rigidbody2D>(ray).bodyType = RigidbodyType2D.Kinematic;
        var rr = Add<ray_ray>(ray);
        rr.ray_img = Sprite(ray, "ray_img");
        rr.ray_boom = Sprite(ray, "ray_boom");
        rm.ray_prefebs = Prefab(ray);
    }

    /// <summary>A map with its floor (tag Ground) at the given x.</summary>
    static GameObject Room(GameObject maps, string name, float x)
    {
        GameObject room = Obj(name, maps);
        room.transform.position = new Vector3(x, 0, 0);
        GameObject ground = Sprite(room, "ground");
        ground.tag = "Ground";
        ground.layer = 13;
        ground.transform.localPosition = new Vector3(0, -5, 0);
        Add<BoxCollider2D>(ground).size = new Vector2(16, 1);
        return room;
    }

    static GameObject Wall(GameObject room, string name, float x)
    {
        GameObject w = Sprite(room, name);
        w.tag = "wall";
        w.transform.position = new Vector3(x, 0, 0);
        Add<BoxCollider2D>(w).size = new Vector2(1, 20);
        Add<wall>(w);
        return w;
    }
}
