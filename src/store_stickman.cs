/*
 * Keeps the preview stickman dressed in whatever hat, glasses and shoes are currently selected in
 * g_store. Start launches the wear coroutine, which every 0.15 seconds reads the three selection
 * names and sets the sprite, scale and rotation of the matching child objects. Hat and glasses
 * sprites are held in g_store, while shoe sprites come from this component's own fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class store_stickman : MonoBehaviour
{

    /// <summary>
    /// Child objects assigned in the inspector; each must carry a SpriteRenderer, which wear looks
    /// up on every pass.
    /// </summary>
    public GameObject hat_position;
    public GameObject glasses_position;
    public GameObject left_foot;
    public GameObject right_foot;

    /// <summary>
    /// Left and right sprites for the four shoe choices, assigned in the inspector; the pair number
    /// follows the order of the shoe cases in wear.
    /// </summary>
    public Sprite shoes_1_left;
    public Sprite shoes_1_right;
    public Sprite shoes_2_left;
    public Sprite shoes_2_right;
    public Sprite shoes_3_left;
    public Sprite shoes_3_right;
    public Sprite shoes_4_left;
    public Sprite shoes_4_right;


    // Start is called before the first frame update
    void Start()
    {

        // The coroutine is started by its name as a string, so renaming wear also requires
        // changing this string.
        StartCoroutine("wear");

    }

   
    /// <summary>
    /// Polls the selection rather than reacting to changes, so a new choice shows up within one
    /// wait. The loop checks activeSelf on each pass and ends once the object is inactive.
    /// </summary>
    private IEnumerator wear()
    {
        while(gameObject.activeSelf)
        {
            
            switch (g_store.now_click_hat)
            {
                // An empty selection clears the hat sprite; an unrecognized name falls to default
                // and leaves the previous hat on screen.
                case string a when a == string.Empty:

                    hat_position.GetComponent<SpriteRenderer>().sprite = null;
                    break;

                case "왠지 미국 중절모":

                    hat_position.GetComponent<SpriteRenderer>().sprite = g_store.hat_1;
                    // Scale differs per hat; a hat case that set no scale would keep the previous
                    // hat's scale.
                    hat_position.transform.localScale = new Vector3(0.4f, 0.4f, 1);
                    break;

                case "제작자의 애용품":

                    hat_position.GetComponent<SpriteRenderer>().sprite = g_store.hat_2;
                    hat_position.transform.localScale = new Vector3(0.4f, 0.45f, 1);
                    break;

                case "안전모 같은 거":

                    hat_position.GetComponent<SpriteRenderer>().sprite = g_store.hat_3;
                    hat_position.transform.localScale = new Vector3(0.35f, 0.35f, 1);
                    break;

                case "겨울용 털 비니":

                    hat_position.GetComponent<SpriteRenderer>().sprite = g_store.hat_4;
                    hat_position.transform.localScale = new Vector3(0.35f, 0.35f, 1);
                    break;

                default:
                    break;
            }

            switch (g_store.now_click_glasses)
            {
                // Glasses only swap the sprite; their scale is never changed here.
                case string a when a == string.Empty:

                    glasses_position.GetComponent<SpriteRenderer>().sprite = null;
                    break;

                case "10년 전 그 감성":

                    glasses_position.GetComponent<SpriteRenderer>().sprite = g_store.glasses_1;
                    break;

                case "동그란 안경":

                    glasses_position.GetComponent<SpriteRenderer>().sprite = g_store.glasses_2;
                    break;

                case "3D MAX":

                    glasses_position.GetComponent<SpriteRenderer>().sprite = g_store.glasses_3;
                    break;

                case "생일 축하해":
                    
                    glasses_position.GetComponent<SpriteRenderer>().sprite = g_store.glasses_4;
                    break;

                default:

                    break;
            }

            switch (g_store.now_click_shoes)
            {
                // Clearing the shoes removes both sprites but leaves the last scale and rotation
                // on the feet.
                case string a when a == string.Empty:

                    left_foot.GetComponent<SpriteRenderer>().sprite = null;
                    right_foot.GetComponent<SpriteRenderer>().sprite = null;
                    break;

                case "딱 그 가격":

                    left_foot.GetComponent<SpriteRenderer>().sprite = shoes_1_left;
                    right_foot.GetComponent<SpriteRenderer>().sprite = shoes_1_right;
                    // The feet are tilted in opposite directions, here -10 and 10 degrees about z;
                    // rotation is set in world space, so any rotation of the parent is not added
                    // to it.
                    left_foot.transform.localScale = new Vector3(0.2f, 0.2f, 1);
                    right_foot.transform.localScale = new Vector3(0.2f, 0.2f, 1);
                    left_foot.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -10));
                    right_foot.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 10));
                    break;

                case "빨간 장화":
                    left_foot.GetComponent<SpriteRenderer>().sprite = shoes_2_left;
                    right_foot.GetComponent<SpriteRenderer>().sprite = shoes_2_right;
                    left_foot.transform.localScale = new Vector3(0.25f, 0.2f, 1);
                    right_foot.transform.localScale = new Vector3(0.25f, 0.2f, 1);
                    left_foot.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -10));
                    right_foot.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 10));
                    break;

                case "아디X스 드래곤":
                    left_foot.GetComponent<SpriteRenderer>().sprite = shoes_3_left;
                    right_foot.GetComponent<SpriteRenderer>().sprite = shoes_3_right;
                    // The last two shoe pairs are wider than the first two and tilted twice as
                    // far, at -20 and 20 degrees.
                    left_foot.transform.localScale = new Vector3(0.3f, 0.2f, 1);
                    right_foot.transform.localScale = new Vector3(0.3f, 0.2f, 1);
                    left_foot.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -20));
                    right_foot.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 20));
                    break;
                case "나이X 덩크":
                    left_foot.GetComponent<SpriteRenderer>().sprite = shoes_4_left;
                    right_foot.GetComponent<SpriteRenderer>().sprite = shoes_4_right;
                    left_foot.transform.localScale = new Vector3(0.3f, 0.2f, 1);
                    right_foot.transform.localScale = new Vector3(0.3f, 0.2f, 1);
                    left_foot.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -20));
                    right_foot.transform.rotation = Quaternion.Euler(new Vector3(0, 0, 20));
                    break;
                default:
                    break;
            }

            // Waiting 0.15 seconds between passes re-applies each selection about six to seven
            // times per second.
            yield return new WaitForSeconds(0.15f);

        }

        

    }
}
