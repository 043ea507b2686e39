// Combat and the map hazards, in a match with a second player (Bot), and the rules they rest on
// in a match scene whose servers do not answer (nothing moves the maps but the test).
using UnityEngine;
using Xunit;
using static MatchTests;
using static World;

/// <summary>
/// Each test either joins a match through Queue, with a Bot as the second player, or runs inside
/// Offline, where the test itself sets room_name, the active map and its counts. In the offline
/// cases hp starts at 10.
/// </summary>
public class CombatTests
{
    /// <summary>
    /// Unity gives instantiated copies the "(Clone)" suffix, so this counts every live bullet among
    /// the scene roots. The tests compare it before and after a shot rather than against a fixed
    /// total, because bullets from earlier shots may still exist.
    /// </summary>
    static int Bullets => Engine.Roots.Count(r => r.name == "bullet(Clone)");

    [Fact]
    public void Facing_rifle_melee_bullet_and_death_in_a_match()
    {
        var (nick, bot) = Queue();
        // The using block disposes the bot when the test leaves, including when an assertion
        // throws.
        using (bot)
        {
            InMap("dark");
            // A drag to the right of the stick is expected, within 0.1 s, to flip the stickman to
            // an x scale of -0.6 and set the animator's run flag.
            Do("drag Main Camera/Canvas/joystick_bg/joystick 300 150");
            Run(0.1);
            Assert.Equal((-0.6f, true), (Find("stickman").transform.localScale.x, Find("stickman").GetComponent<Animator>().GetBool("run")));
            Do("drop Main Camera/Canvas/joystick_bg/joystick");

            // The rifle pickup appears by itself after the match starts, at the x that Map keeps
            // in ak47_pos_x.
            Until(() => Engine.FindPath("ak47_dump") != null, 8, "rifle");
            Assert.Equal(Map.ak47_pos_x, Find("ak47_dump").transform.position.x);
            // Picking the rifle up sets weapon_number to 1 and parks the pickup at (0, 16, 0)
            // instead of removing it, which is why it can be touched again below.
            Do("touch stickman ak47_dump");
            Assert.Equal((1, new Vector3(0, 16, 0)), (Me.weapon_number, Find("ak47_dump").transform.position));
            // One rifle load is three bursts of three bullets. Each click must add exactly 3
            // bullets, the next click waits for is_ak47_shot to clear, and after the third burst
            // the weapon falls back to 0.
            for (int burst = 0; burst < 3; burst++)
            {
                int before = Bullets;
                Do("click Main Camera/Canvas/joystick_bg/joystick Att");
                Run(0.5);
                Assert.Equal(before + 3, Bullets);
                Until(() => !Me.is_ak47_shot, 4);
            }
            Assert.Equal(0, Me.weapon_number);
            // Touching the parked pickup re-arms the rifle, and a single burst then leaves
            // weapon_number at 1.
            Do("touch stickman ak47_dump");
            Do("click Main Camera/Canvas/joystick_bg/joystick Att");
            Run(0.5);
            Until(() => !Me.is_ak47_shot, 4);
            Assert.Equal(1, Me.weapon_number);

            // "t" in the bot's Att makes enemy01 attack, and its isatt flag is awaited before its
            // att_point is touched.
            bot.Att = "t";
            Until(() => Find("enemy01").GetComponent<stickman>().isatt);
            // Worked hp trace: a melee hit takes 10 to 4. The second touch lands inside the hit
            // lock and changes nothing. After 0.6 s a bullet takes 3, leaving 1. After another 0.6
            // s a melee hit kills: type becomes "die", and 1.1 s later the stickman is inactive.
            Do("touch stickman enemy01/att_point");
            Assert.Equal(4, Me.hp);
            Assert.StartsWith("atted_", Me.type);
            Do("touch stickman enemy01/att_point");
            Assert.Equal(4, Me.hp);
            Run(0.6);
            Do("touch stickman bullet(Clone)");
            Assert.Equal(1, Me.hp);
            Run(0.6);
            Do("touch stickman enemy01/att_point");
            Run(0.1);
            Assert.Equal("die", Me.type);
            Run(1.1);
            Assert.False(Active("stickman"));
        }
    }

    [Fact]
    public void Mace_boxes_grenades_walls_and_lasers_in_a_match()
    {
        var (nick, bot) = Queue();
        using (bot)
        {
            InMap("dark");
            Me.hp = 0;
            InMap("obstacle");
            // The mace must begin swinging within 10 s. At that point the obstacle-load flag and
            // the mace sound are expected on, and one touch takes all hp.
            GameObject mace = Find("map/obstacle_map/iron_mace");
            Until(() => mace.GetComponent<Animator>().GetBool("start"), 10, "mace swing");
            Assert.True(Me.is_obstacle_load);
            Assert.True(Sounds.iron_mace_sound.isPlaying);
            Do("touch stickman map/obstacle_map/iron_mace");
            Assert.Equal(0, Me.hp);

            InMap("shake");
            // Boxes are named "box 0" to "box 55", so waiting for "box 55" waits for all 56.
            Until(() => Engine.FindPath("box 55") != null, 8, "56 boxes");
            // Breaking a box takes an attack click and then a touch from the att_point. The box is
            // listed as broken at once, reaches the bot as "%5_" in a map message, and is hidden
            // within 3 s.
            Do("click Main Camera/Canvas/joystick_bg/joystick Att");
            Do("touch stickman/att_point box 5");
            Assert.Contains("box 5", Map.broken_box_list);
            Until(() => bot.LastMap()?.Contains("%5_") == true, 5, "box reported");
            Until(() => !Active("box 5"), 3);
            // The fifth '/' field of the bot's last map message, up to the first '%', holds
            // grenade areas joined by '_'. If it lists 1, a grenade is expected at x 30.5 once the
            // count reaches 31; for example, "1_3" gives true.
            string areas = bot.LastMap().Split('/')[4].Split('%')[0];
            Until(() => int.Parse(Map.grenade_count ?? "0") >= 31, 40, "grenade count");
            bool expected = areas.Split('_').Contains("1");
            Assert.Equal(expected, Find("map/shake_map").transform.Cast<Transform>().Any(t => t.name == "grenade" && Math.Abs(t.position.x - 30.5f) < 0.01f));
            Me.hp = 0;

            InMap("press");
            // The walls close in: once press_count is positive the right wall drops below x 69
            // while the left stays above 59, and touching a wall takes all hp.
            Until(() => Map.press_count > 0 && Find("map/press_map/right_wall").transform.position.x < 69, 10, "walls");
            Assert.True(Find("map/press_map/left_wall").transform.position.x > 59);
            Run(0.05); // the sound is queued with the press count and played by the next fixed step
            Assert.True(Sounds.wall_sound.isPlaying);
            Do("touch stickman map/press_map/right_wall");
            Assert.Equal(0, Me.hp);

            InMap("ray");
            // A point 3 right of and 3 below ray0 lies on its beam, and 0.1 s there brings hp to 0
            // or below.
            Until(() => Engine.FindPath("ray0") != null, 20, "laser");
            Assert.True(Sounds.lazer_sound.isPlaying);
            Vector3 ray = Find("ray0").transform.position;
            Do($"move stickman {ray.x + 3} {ray.y - 3}");
            Run(0.1);
            Assert.True(Me.hp <= 0);
        }
    }

    [Fact]
    public void Damage_needs_a_room_and_no_immortality_and_hits_lock_for_half_a_second()
    {
        Offline(() =>
        {
            // The stickman's own att_point serves as the attacker. With isatt set but no
            // room_name, a touch does no harm, and an immortal player in a room takes none either.
            Me.isatt = true;
            Do("touch stickman stickman/att_point");
            Assert.Equal(10, Me.hp);
            (Me.room_name, Me.immortal) = ("dark", true);
            Do("touch stickman stickman/att_point");
            Assert.Equal(10, Me.hp);
            Run(0.6);
            // Without isatt the att_point does no harm. With isatt, the first of two back-to-back
            // touches takes 10 to 4 and the second falls in the lock, which has cleared within 0.6
            // s.
            Me.immortal = false;
            Me.isatt = false;
            Do("touch stickman stickman/att_point");
            Assert.Equal(10, Me.hp);
            Me.isatt = true;
            Do("touch stickman stickman/att_point");
            Do("touch stickman stickman/att_point");
            Assert.Equal(4, Me.hp);
            Run(0.6);
            Assert.False(Me.is_atted);
            Me.isatt = false;

            // Holding the rifle sets the body mass to 1. Holding isatt for 0.5 s fires one burst
            // of 3, and the first bullet flies left at -2 with the starting facing.
            Me.weapon_number = 1;
            Run(0.1);
            Assert.Equal(1f, Find("stickman").GetComponent<Rigidbody2D>().mass);
            Me.isatt = true;
            Run(0.5);
            Me.isatt = false;
            Assert.Equal(3, Bullets);
            Assert.Equal(-2f, Engine.Roots.First(r => r.name == "bullet(Clone)").GetComponent<Rigidbody2D>().velocity.x);
        });
    }

    [Fact]
    public void Grenades_spawn_by_area_and_count_blast_boxes_in_reach_or_hurt_their_holder()
    {
        Offline(() =>
        {
            Map.shake_map.SetActive(true);
            Me.room_name = "shake";
            var spawner = Map.shake_map.GetComponent<respon_box>();
            Until(() => Engine.FindPath("box 55") != null, 5, "boxes");
            // All 56 boxes start unbroken, and 3.2 s are run before any grenade count is set, here
            // and in the second round.
            Assert.Equal(56, Map.unbroken_box_list.Count);
            Run(3.2);
            // Finds a grenade among the shake map's children by x, within 0.01 to absorb float
            // error, or null.
            GameObject Grenade(float x) => Map.shake_map.transform.Cast<Transform>().FirstOrDefault(t => t.name == "grenade" && Math.Abs(t.position.x - x) < 0.01f)?.gameObject;

            (Map.grenade_pos, Map.grenade_count) = ("1_3", "30");
            Run(0.1);
            Assert.NotNull(Grenade(30.5f));
            Map.grenade_count = "40";
            Run(0.1);
            Assert.Null(Grenade(35.25f));
            Map.grenade_count = "50";
            Run(0.1);
            GameObject held = Grenade(42.5f);
            Assert.NotNull(held);

            GameObject thrown = Grenade(30.5f);
            // Picking up the 30.5 grenade reparents it to the stickman with weapon_number 2. Then
            // 0.3 s of attack throws it back under "map" and resets the weapon to 0.
            Do("move stickman 36 4");
            Engine.Touch(Find("stickman"), thrown);
            Run(0.1);
            Assert.Equal((2, "stickman"), (Me.weapon_number, thrown.transform.parent.name));
            Me.isatt = true;
            Run(0.3);
            Me.isatt = false;
            Assert.Equal(("map", 0), (thrown.transform.parent.name, Me.weapon_number));
            // A thrown grenade hitting a box breaks only boxes within 3.6 of it, and the thrower
            // keeps 10 hp.
            Engine.Touch(thrown, Find("box 20"));
            Until(() => Map.broken_box_list.Count > 0, 10, "blast");
            Assert.All(Map.broken_box_list, b => Assert.True(Vector2.Distance(Find(b).transform.position, thrown.transform.position) <= 3.6f));
            Assert.Equal(10, Me.hp);

            // Touching the other grenade and never throwing it takes all hp.
            Engine.Touch(Find("stickman"), held);
            Until(() => Me.hp == 0, 10, "holder hurt");

            // Count 95 shows the spawner's skull. At count 100, 2.3 s later, the danger sound
            // plays and exactly three grenades lie in the shake map.
            Map.grenade_count = "95";
            Run(0.1);
            Assert.True(spawner.skull.activeSelf);
            Map.grenade_count = "100";
            Run(2.3);
            Assert.True(Sounds.danger_lauter_sound.isPlaying);
            Assert.Equal(3, Map.shake_map.transform.Cast<Transform>().Count(t => t.name == "grenade"));

            Engine.OpenScene("startGame"); // a grenade that nothing touches goes off where it lies, then hides
            Run(0.2);
            (Map.grenade_pos, Me.room_name) = ("1", "shake");
            Map.shake_map.SetActive(true);
            Until(() => Engine.FindPath("box 55") != null, 5, "boxes");
            Run(3.2);
            Map.grenade_count = "30";
            Run(0.1);
            Transform alone = Grenade(30.5f).transform;
            // The chosen box is within 3 of the lone grenade, inside the 3.6 reach, so it must be
            // broken once the grenade hides.
            string near = Map.unbroken_box_list.First(b => Vector2.Distance(Find(b).transform.position, alone.position) <= 3f);
            Until(() => !alone.gameObject.activeSelf, 8, "grenade hidden");
            Assert.Contains(near, Map.broken_box_list);
        });
    }

    [Fact]
    public void Lasers_spawn_at_their_counts_move_left_and_hit_the_player_on_their_beam()
    {
        Offline(() =>
        {
            Map.ray_map.SetActive(true);
            Me.room_name = "ray";
            Map.ray_count = 10;
            Run(0.1);
            // By count 12 only ray0 exists and count 14 adds ray1, so lasers are numbered in spawn
            // order.
            Map.ray_count = 12;
            Run(0.1);
            Assert.Equal(new[] { "ray0" }, Engine.Roots.Where(r => r.name.StartsWith("ray")).Select(r => r.name));
            Map.ray_count = 14;
            Run(0.1);
            Assert.NotNull(Engine.FindPath("ray1"));
            Run(0.7);
            Assert.True(Find("ray0").transform.position.x < 105);
            Vector3 ray = Find("ray0").transform.position;
            // On the beam, 4 right and 4 below ray0, hp drops within 0.05 s; at (90, 0), off the
            // beam, 0.1 s costs nothing.
            Do($"move stickman {ray.x + 4} {ray.y - 4}");
            Run(0.05);
            Assert.True(Me.hp < 10);
            Do("move stickman 90 0");
            int hp = Me.hp;
            Run(0.1);
            Assert.Equal(hp, Me.hp);

            // Disabling the ray map removes its lasers, and after re-enabling, count 10 spawns a
            // new ray0, so the numbering starts over.
            Map.ray_map.SetActive(false);
            Run(0.1);
            Assert.Null(Engine.FindPath("ray0"));
            Map.ray_map.SetActive(true);
            Map.ray_count = 10;
            Run(0.1);
            Assert.NotNull(Engine.FindPath("ray0"));
        });
    }
}
