/*
 * Plays and stops sound effects and two music tracks through assigned AudioSource fields, gated by
 * two string flags in g_data. Effects play only while g_data.effect equals "true", and music only
 * while g_data.bgm does. Music is never stopped directly: the end methods start the cor coroutine,
 * which fades the chosen track out step by step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class sound_stick : MonoBehaviour
{

    public AudioSource step;
    public AudioSource be_att;
    public AudioSource wait_bgm;
    public AudioSource gamming_bgm;
    public AudioSource gun_shot;

    public AudioSource iron_mace_sound;
    public AudioSource wall_sound;
    public AudioSource lazer_sound;
    public AudioSource granade_boom_sound;
    public AudioSource danger_lauter_sound;

    public AudioSource count_beep_sound;
    public AudioSource count_ready_sound;
    public AudioSource count_start_sound;
    public AudioSource final_text;

    public void final_text_play()
    {
        // This is the only player with no flag check, so it sounds even when effects are off.
        final_text.Play();
    }


    public void count_beep_sound_play()
    {
        // Exact string comparison, so any other value, such as "True" or null, keeps the sound
        // silent.
        if(g_data.effect=="true")
            count_beep_sound.Play();
    }
    public void count_ready_sound_play()
    {
        if (g_data.effect == "true")
            count_ready_sound.Play();
    }
    public void count_start_sound_play()
    {
        if (g_data.effect == "true")
            count_start_sound.Play();
    }



    public void danger_lauter_sound_play()
    {
        if(g_data.effect=="true")
            danger_lauter_sound.Play();
    }
    public void danger_lauter_sound_stop()
    {
        // Stopping is not gated by the effect flag, so this sound can still be silenced after
        // effects are switched off.
        if (danger_lauter_sound.isPlaying==true)
            danger_lauter_sound.Stop();
    }


    public void granade_boom_sound_play()
    {
        if (g_data.effect == "true")
            granade_boom_sound.Play();
    }


    public void lazer_sound_play()
    {
        if(g_data.effect=="true")
            lazer_sound.Play();
    }
    public void lazer_sound_stop()
    {
        if (lazer_sound.isPlaying == true)
            lazer_sound.Stop();
    }

    public void wall_sound_play()
    {
        if (g_data.effect == "true")
            wall_sound.Play();
    }
    public void wall_sound_stop()
    {
        if (wall_sound.isPlaying == true)
            wall_sound.Stop();
    }

    public void iron_mace_sound_play() 
    {
        if (g_data.effect == "true")
            iron_mace_sound.Play();
    }

    public void gun_shot_play()
    {
        if (g_data.effect == "true")
            gun_shot.Play();
    }

    public void move_step_start() 
    {
        if (g_data.effect == "true")
            step.Play();

    }

    public void move_step_stop()
    {
        // Unlike the other stop methods, this one checks the effect flag, so a step sound already
        // playing keeps going if the flag stops being "true" before this call.
        if(g_data.effect=="true")
            step.Stop();
    }

    public void be_att_start() 
    {
        if (g_data.effect == "true")
            be_att.Play();
    }

    public void wait_bgm_start() 
    {
        if (g_data.bgm == "true")
        {
            wait_bgm.Play();
        }
    }


    

    public void wait_bgm_end() 
    {
        if (g_data.bgm == "true")
        {
            // Starts the coroutine by name, so the string must match the cor method name exactly.
            // Calling this twice runs two fades on the same track at once, and the volume drops
            // twice as fast.
            StartCoroutine("cor", "wait");
        }
    }

    

    public void gamming_bgm_start() 
    {
        if (g_data.bgm == "true")
        {
            gamming_bgm.Play();
        }
    }

    

    public void gamming_bgm_end() 
    {
        if (g_data.bgm == "true")
        {
            StartCoroutine("cor", "gamming");
        }

    }
    /// <summary>
    /// Lowers the chosen track's volume by 0.2 each second until it reaches zero; starting from
    /// 1.0, this takes about five seconds. The source is neither stopped nor restored to its old
    /// volume, so a later start call plays at the faded level. A type that matches no case ends the
    /// coroutine at once.
    /// </summary>
    IEnumerator cor(string type) {
        switch (type)
        {
            case "wait":
                while (true)
                {
                    yield return new WaitForSeconds(1f);

                    wait_bgm.volume -= 0.2f;
                    // The check comes after the decrement, so at least one second passes and one
                    // step is taken even if the volume is already zero.
                    if (wait_bgm.volume <= 0)
                    {
                        break;
                    }
                }
                break;
            case "gamming":
                while (true)
                {
                    yield return new WaitForSeconds(1f);

                    gamming_bgm.volume -= 0.2f;
                    if (gamming_bgm.volume <= 0)
                    {
                        break;
                    }
                }
                break;
        }
    }
}
