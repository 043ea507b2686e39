/*
 * Spawns lasers as tcp_map.ray_count reaches set values, slides each one left on its own coroutine
 * until it passes x 77, and ties the laser sound to ray0 and ray9. Update reads ray_count each
 * frame and picks the case, while the size of ray_list keeps each case from spawning twice.
 * OnDisable destroys the lasers, and OnDestroy stops the sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ray_map : MonoBehaviour
{
    public List<GameObject> ray_list = new List<GameObject>();
    public GameObject ray_prefebs;
    public tcp_map map;
    /// <summary>
    /// The first OnEnable sets this and nothing resets it, so after that the Update gate no longer
    /// depends on is_re_insert_ray.
    /// </summary>
    bool first_enable;
    public sound_stick sound;

    private void OnEnable()
    {
        // Looked up by name on every enable, so a GameObject called TCP_SEND with a tcp_map must
        // exist when this stage turns on.
        map = GameObject.Find("TCP_SEND").GetComponent<tcp_map>();
        if (!first_enable)
        {
            first_enable = true;
        }
    }
    private void OnDisable()
    {
        // Destroys every laser this stage spawned, and forgets them so the next enable spawns anew.
        for (int i = 0; i < ray_list.Count; i++)
        {
            Destroy(ray_list[i]);
        }
        ray_list.Clear();
    }

    // Update is called once per frame
    void Update()
    {
        // 여기서 카운터에 대한 시스템 만되기 시작
        if(!first_enable && !map.is_re_insert_ray)
        {
            return;
        }

        // ray_list is emptied only when the stage is disabled, so destroyed lasers still count.
        // Each case spawns only while fewer than its index plus one exist, so a ray_count held
        // over many frames spawns one laser. If ray_count skips a value, that name is never used;
        // if ray9 never spawns, only OnDestroy stops the laser sound.
        switch (map.ray_count)
        {
            // Example: ray_count 10 with an empty list spawns ray0; on the next frame the list
            // holds one, so this case returns.
            case 10:
                if (ray_list.Count > 0)
                    return;

                GameObject ray = Instantiate(ray_prefebs, new Vector3(105, 10), Quaternion.identity);
                ray.name = "ray0";
                ray_list.Add(ray);
                StartCoroutine("ray_move", ray);
                break;
            case 14:
                if (ray_list.Count > 1)
                    return;

                ray = Instantiate(ray_prefebs, new Vector3(105, 10), Quaternion.identity);
                ray.name = "ray1";
                ray_list.Add(ray);
                StartCoroutine("ray_move", ray);
                break;
            case 18:
                if (ray_list.Count > 2)
                    return;

                ray = Instantiate(ray_prefebs, new Vector3(105, 10), Quaternion.identity);
                ray.name = "ray2";
                ray_list.Add(ray);
                StartCoroutine("ray_move", ray);
                break;
            case 22:
                if (ray_list.Count > 3)
                    return;

                ray = Instantiate(ray_prefebs, new Vector3(105, 10), Quaternion.identity);
                ray.name = "ray3";
                ray_list.Add(ray);
                StartCoroutine("ray_move", ray);
                break;
            case 26:
                if (ray_list.Count > 4)
                    return;

                ray = Instantiate(ray_prefebs, new Vector3(105, 10), Quaternion.identity);
                ray.name = "ray4";
                ray_list.Add(ray);
                StartCoroutine("ray_move", ray);
                break;
            case 30:
                if (ray_list.Count > 5)
                    return;

                ray = Instantiate(ray_prefebs, new Vector3(105, 10), Quaternion.identity);
                ray.name = "ray5";
                ray_list.Add(ray);
                StartCoroutine("ray_move", ray);
                break;
            case 34:
                if (ray_list.Count > 6)
                    return;

                ray = Instantiate(ray_prefebs, new Vector3(105, 10), Quaternion.identity);
                ray.name = "ray6";
                ray_list.Add(ray);
                StartCoroutine("ray_move", ray);
                break;
            case 38:
                if (ray_list.Count > 7)
                    return;

                ray = Instantiate(ray_prefebs, new Vector3(105, 10), Quaternion.identity);
                ray.name = "ray7";
                ray_list.Add(ray);
                StartCoroutine("ray_move", ray);
                break;
            // The cases step by 4 except here, where 40 follows 38; the list-size guard still
            // rises by one per case.
            case 40:
                if (ray_list.Count > 8)
                    return;

                ray = Instantiate(ray_prefebs, new Vector3(105, 10), Quaternion.identity);
                ray.name = "ray8";
                ray_list.Add(ray);
                StartCoroutine("ray_move", ray);
                break;
            case 44:
                if (ray_list.Count > 9)
                    return;

                ray = Instantiate(ray_prefebs, new Vector3(105, 10), Quaternion.identity);
                ray.name = "ray9";
                ray_list.Add(ray);
                StartCoroutine("ray_move", ray);
                break;
        }
    }
    /// <summary>
    /// Moves the laser 0.1 left every 0.3 seconds; from the spawn x of 105 it takes about 280
    /// steps, roughly 84 seconds, to pass below 77 and be destroyed.
    /// </summary>
    IEnumerator ray_move(GameObject ray)
    {
        if(ray.name == "ray0")
        {
            // Only ray0 starts the laser sound, so the sound begins with the first laser of a
            // stage.
            sound.lazer_sound_play();
        }

        while (enabled)
        {
            ray.transform.Translate(new Vector3(-0.1f, 0));
            yield return new WaitForSeconds(0.3f);
            // OnDisable can destroy the laser during the wait; a destroyed GameObject compares
            // equal to null, so the coroutine stops instead of touching it.
            if (ray == null) yield break;
            if (ray.transform.position.x < 77)
            {
                // ray9 is spawned last and every laser moves at the same rate, so it is the last
                // to leave, and its exit ends the sound.
                if (ray.name == "ray9")
                {
                    sound.lazer_sound_stop();
                }
                Destroy(ray);
                yield break;
            }
        }
    }
    private void OnDestroy()
    {
        // Calls the sound stop on destruction regardless of which lasers still exist.
        sound.lazer_sound_stop();
    }
}
