/*
 * Dresses a character with a hat, glasses and a pair of shoes, each chosen by a string item name.
 * The object's own name decides where the names come from. The object named stickman reads the
 * current selections from g_data. Objects named enemy01 to enemy03 first copy their three
 * selections from g_store into the tcp_ fields. Each name is passed through g_store.set_item_name,
 * and the returned string picks which sprite and scale go onto the renderers held by the position
 * fields. The same body runs in OnEnable and Start; Unity calls OnEnable first, so the outfit is
 * applied twice on first activation and again on every later re-enable.
 */
using UnityEngine;

/// <summary>
/// Meant for a character root object. All four position fields must be assigned and each must carry
/// a SpriteRenderer, because every case calls GetComponent&lt;SpriteRenderer&gt;() and uses the
/// result with no null check.
/// </summary>
public class costume : MonoBehaviour
{
    /// <summary>
    /// Holds the hat renderer. Each matched hat case overwrites its localScale, so a scale set in
    /// the editor lasts only until a hat name matches.
    /// </summary>
    public GameObject hat_position;
    /// <summary>
    /// No case touches this object's transform, so the glasses keep whatever scale the scene gives
    /// them.
    /// </summary>
    public GameObject glasses_position;
    /// <summary>
    /// The left and right shoe objects get matching sprites and the same scale in every matched
    /// shoe case.
    /// </summary>
    public GameObject shoes_l_position;
    public GameObject shoes_r_position;

    /// <summary>
    /// Read only by the enemy branch. These fields are public, so an object outside enemy01 to
    /// enemy03 keeps its Inspector or previous values here and is still dressed from them.
    /// </summary>
    public string tcp_hat;
    public string tcp_glasses;
    public string tcp_shoes;

    /// <summary>
    /// Shoe sprites come from these per-component fields, while hats and glasses come from g_store.
    /// Each object using this script therefore needs its own eight shoe sprites assigned; an
    /// unassigned one is null, which leaves that foot blank.
    /// </summary>
    public Sprite shoes_1_l;
    public Sprite shoes_1_r;
    public Sprite shoes_2_l;
    public Sprite shoes_2_r;
    public Sprite shoes_3_l;
    public Sprite shoes_3_r;
    public Sprite shoes_4_l;
    public Sprite shoes_4_r;

    /// <summary>
    /// Applies the outfit once, when the component first starts, after OnEnable has already applied
    /// it once.
    /// </summary>
    private void Start()
    {

        // Exact, case-sensitive match on the object's name. Any other name, including a copy whose
        // name has changed, falls into the enemy branch.
        if (gameObject.transform.name == "stickman")
        {
             
            // The switch has no default case, so a returned name that matches no case leaves both
            // sprite and scale as they were. Example: if the current hat maps to the third hat
            // name, the renderer gets hat_3 and a scale of (0.125, 0.1, 1), the flattest of the
            // four hats.
            switch (g_store.set_item_name(g_data.now_hat))
            {

                case "":
                    // An empty name clears the sprite but keeps the last scale, which shows
                    // nothing because no sprite is drawn.
                    hat_position.GetComponent<SpriteRenderer>().sprite = null;
                    break;

                case "왠지 미국 중절모":
                    hat_position.GetComponent<SpriteRenderer>().sprite = g_store.hat_1;
                    // Every hat case uses an x of 0.125 and varies only the height: 0.15, 0.15,
                    // 0.1 and 0.125 in case order.
                    hat_position.transform.localScale=new Vector3(0.125f, 0.15f, 1f);
                    break;

                case "제작자의 애용품":
                    hat_position.GetComponent<SpriteRenderer>().sprite = g_store.hat_2;
                    hat_position.transform.localScale = new Vector3(0.125f, 0.15f, 1f);
                    break;

                case "안전모 같은 거":
                    hat_position.GetComponent<SpriteRenderer>().sprite = g_store.hat_3;
                    hat_position.transform.localScale = new Vector3(0.125f, 0.1f, 1f);
                    break;

                case "겨울용 털 비니":
                    hat_position.GetComponent<SpriteRenderer>().sprite = g_store.hat_4;
                    hat_position.transform.localScale = new Vector3(0.125f, 0.125f, 1f);
                    break;
            }
            // Glasses cases only swap sprites, so their drawn size depends on the sprite assets
            // and the object's existing scale.
            switch (g_store.set_item_name(g_data.now_glasses)) {

                case "":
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
            }
           
            // Each shoe case sets both feet together, so after any matched case the left and right
            // shoes never mismatch.
            switch (g_store.set_item_name(g_data.now_shoes))
            {
                case "":
                    shoes_l_position.GetComponent<SpriteRenderer>().sprite = null;
                    shoes_r_position.GetComponent<SpriteRenderer>().sprite = null;
                    break;

                case "딱 그 가격":
                    shoes_l_position.GetComponent<SpriteRenderer>().sprite = shoes_1_l;
                    shoes_r_position.GetComponent<SpriteRenderer>().sprite = shoes_1_r;
                    // The two-argument Vector3 constructor sets z to 0, whereas the hat cases use
                    // 1.
                    shoes_l_position.transform.localScale = new Vector3(0.07f, 0.07f);
                    shoes_r_position.transform.localScale = new Vector3(0.07f, 0.07f);
                    break;

                case "빨간 장화":
                    shoes_l_position.GetComponent<SpriteRenderer>().sprite = shoes_2_l;
                    shoes_r_position.GetComponent<SpriteRenderer>().sprite = shoes_2_r;
                    // This pair is drawn largest at 0.1; the first pair uses 0.07, and the last
                    // two pairs share 0.08.
                    shoes_l_position.transform.localScale = new Vector3(0.1f, 0.1f);
                    shoes_r_position.transform.localScale = new Vector3(0.1f, 0.1f);
                    break;

                case "아디X스 드래곤":
                    shoes_l_position.GetComponent<SpriteRenderer>().sprite = shoes_3_l;
                    shoes_r_position.GetComponent<SpriteRenderer>().sprite = shoes_3_r;
                    shoes_l_position.transform.localScale = new Vector3(0.08f, 0.08f);
                    shoes_r_position.transform.localScale = new Vector3(0.08f, 0.08f);
                    break;

                case "나이X 덩크":
                    shoes_l_position.GetComponent<SpriteRenderer>().sprite = shoes_4_l;
                    shoes_r_position.GetComponent<SpriteRenderer>().sprite = shoes_4_r;
                    shoes_l_position.transform.localScale = new Vector3(0.08f, 0.08f);
                    shoes_r_position.transform.localScale = new Vector3(0.08f, 0.08f);
                    break;
            }
        }
        else
        {
            // Copies this enemy's three selections from g_store into the tcp_ fields before the
            // switches below read them.
            if (gameObject.transform.name == "enemy01")
            {
                tcp_hat = g_store.enemy_1_hat;
                tcp_glasses = g_store.enemy_1_glasses;
                tcp_shoes = g_store.enemy_1_shoes;
            }
            else if (gameObject.transform.name == "enemy02")
            {
                tcp_hat = g_store.enemy_2_hat;
                tcp_glasses = g_store.enemy_2_glasses;
                tcp_shoes = g_store.enemy_2_shoes;
            }
            else if (gameObject.transform.name == "enemy03")
            {
                tcp_hat = g_store.enemy_3_hat;
                tcp_glasses = g_store.enemy_3_glasses;
                tcp_shoes = g_store.enemy_3_shoes;
            }


            // Same hat table as the stickman branch, but fed from tcp_hat. A change to any hat
            // name or scale has to be made here, above, and in both branches of OnEnable to keep
            // the four copies in step.
            switch (g_store.set_item_name(tcp_hat))
            {
                case "":
                    hat_position.GetComponent<SpriteRenderer>().sprite = null;
                    break;

                case "왠지 미국 중절모":
                    hat_position.GetComponent<SpriteRenderer>().sprite = g_store.hat_1;
                    hat_position.transform.localScale = new Vector3(0.125f, 0.15f, 1f);
                    break;

                case "제작자의 애용품":
                    hat_position.GetComponent<SpriteRenderer>().sprite = g_store.hat_2;
                    hat_position.transform.localScale = new Vector3(0.125f, 0.15f, 1f);
                    break;

                case "안전모 같은 거":
                    hat_position.GetComponent<SpriteRenderer>().sprite = g_store.hat_3;
                    hat_position.transform.localScale = new Vector3(0.125f, 0.1f, 1f);
                    break;

                case "겨울용 털 비니":
                    hat_position.GetComponent<SpriteRenderer>().sprite = g_store.hat_4;
                    hat_position.transform.localScale = new Vector3(0.125f, 0.125f, 1f);
                    break;
            }
            // Same glasses table, fed from tcp_glasses; as above, only the sprite changes.
            switch (g_store.set_item_name(tcp_glasses))
            {

                case "":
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
            }

 
            // Same shoe table, fed from tcp_shoes. A case is chosen only when set_item_name
            // returns one of these exact strings, character for character.
            switch (g_store.set_item_name(tcp_shoes))
            {
                case "":
                    shoes_l_position.GetComponent<SpriteRenderer>().sprite = null;
                    shoes_r_position.GetComponent<SpriteRenderer>().sprite = null;
                    break;

                case "딱 그 가격":
                    shoes_l_position.GetComponent<SpriteRenderer>().sprite = shoes_1_l;
                    shoes_r_position.GetComponent<SpriteRenderer>().sprite = shoes_1_r;
                    shoes_l_position.transform.localScale = new Vector3(0.07f, 0.07f);
                    shoes_r_position.transform.localScale = new Vector3(0.07f, 0.07f);
                    break;

                case "빨간 장화":
                    shoes_l_position.GetComponent<SpriteRenderer>().sprite = shoes_2_l;
                    shoes_r_position.GetComponent<SpriteRenderer>().sprite = shoes_2_r;
                    shoes_l_position.transform.localScale = new Vector3(0.1f, 0.1f);
                    shoes_r_position.transform.localScale = new Vector3(0.1f, 0.1f);
                    break;

                case "아디X스 드래곤":
                    shoes_l_position.GetComponent<SpriteRenderer>().sprite = shoes_3_l;
                    shoes_r_position.GetComponent<SpriteRenderer>().sprite = shoes_3_r;
                    shoes_l_position.transform.localScale = new Vector3(0.08f, 0.08f);
                    shoes_r_position.transform.localScale = new Vector3(0.08f, 0.08f);
                    break;

                case "나이X 덩크":
                    shoes_l_position.GetComponent<SpriteRenderer>().sprite = shoes_4_l;
                    shoes_r_position.GetComponent<SpriteRenderer>().sprite = shoes_4_r;
                    shoes_l_position.transform.localScale = new Vector3(0.08f, 0.08f);
                    shoes_r_position.transform.localScale = new Vector3(0.08f, 0.08f);
                    break;
            }
        }
    }

    /// <summary>
    /// Runs each time the object is activated, and before Start on the first activation. Because it
    /// runs on every activation, changes made to g_data or g_store while the object is inactive
    /// appear the next time it is enabled. Its body matches Start line for line.
    /// </summary>
    private void OnEnable()
    {

        // Same name test as in Start: only an exact stickman match reads the g_data selections.
        if (gameObject.transform.name == "stickman")
        {
            switch (g_store.set_item_name(g_data.now_hat))
            {

                case "":
                    hat_position.GetComponent<SpriteRenderer>().sprite = null;
                    break;

                case "왠지 미국 중절모":
                    hat_position.GetComponent<SpriteRenderer>().sprite = g_store.hat_1;
                    hat_position.transform.localScale = new Vector3(0.125f, 0.15f, 1f);
                    break;

                case "제작자의 애용품":
                    hat_position.GetComponent<SpriteRenderer>().sprite = g_store.hat_2;
                    hat_position.transform.localScale = new Vector3(0.125f, 0.15f, 1f);
                    break;

                case "안전모 같은 거":
                    hat_position.GetComponent<SpriteRenderer>().sprite = g_store.hat_3;
                    hat_position.transform.localScale = new Vector3(0.125f, 0.1f, 1f);
                    break;

                case "겨울용 털 비니":
                    hat_position.GetComponent<SpriteRenderer>().sprite = g_store.hat_4;
                    hat_position.transform.localScale = new Vector3(0.125f, 0.125f, 1f);
                    break;
            }
            // Glasses again only swap sprites, leaving the transform as the scene set it.
            switch (g_store.set_item_name(g_data.now_glasses))
            {

                case "":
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
            }

            // Shoes set both feet at once, with scales of 0.07, 0.1, 0.08 and 0.08 in case order.
            switch (g_store.set_item_name(g_data.now_shoes))
            {
                case "":
                    shoes_l_position.GetComponent<SpriteRenderer>().sprite = null;
                    shoes_r_position.GetComponent<SpriteRenderer>().sprite = null;
                    break;

                case "딱 그 가격":
                    shoes_l_position.GetComponent<SpriteRenderer>().sprite = shoes_1_l;
                    shoes_r_position.GetComponent<SpriteRenderer>().sprite = shoes_1_r;
                    shoes_l_position.transform.localScale = new Vector3(0.07f, 0.07f);
                    shoes_r_position.transform.localScale = new Vector3(0.07f, 0.07f);
                    break;

                case "빨간 장화":
                    shoes_l_position.GetComponent<SpriteRenderer>().sprite = shoes_2_l;
                    shoes_r_position.GetComponent<SpriteRenderer>().sprite = shoes_2_r;
                    shoes_l_position.transform.localScale = new Vector3(0.1f, 0.1f);
                    shoes_r_position.transform.localScale = new Vector3(0.1f, 0.1f);
                    break;

                case "아디X스 드래곤":
                    shoes_l_position.GetComponent<SpriteRenderer>().sprite = shoes_3_l;
                    shoes_r_position.GetComponent<SpriteRenderer>().sprite = shoes_3_r;
                    shoes_l_position.transform.localScale = new Vector3(0.08f, 0.08f);
                    shoes_r_position.transform.localScale = new Vector3(0.08f, 0.08f);
                    break;

                case "나이X 덩크":
                    shoes_l_position.GetComponent<SpriteRenderer>().sprite = shoes_4_l;
                    shoes_r_position.GetComponent<SpriteRenderer>().sprite = shoes_4_r;
                    shoes_l_position.transform.localScale = new Vector3(0.08f, 0.08f);
                    shoes_r_position.transform.localScale = new Vector3(0.08f, 0.08f);
                    break;
            }
        }
        else
        {
            
            // The enemy selections are copied again here, so an enemy picks up updated g_store
            // entries each time it is re-enabled.
            if (gameObject.transform.name == "enemy01")
            {
                tcp_hat = g_store.enemy_1_hat;
                tcp_glasses = g_store.enemy_1_glasses;
                tcp_shoes = g_store.enemy_1_shoes;
            }
            else if (gameObject.transform.name == "enemy02")
            {
                tcp_hat = g_store.enemy_2_hat;
                tcp_glasses = g_store.enemy_2_glasses;
                tcp_shoes = g_store.enemy_2_shoes;
            }
            else if (gameObject.transform.name == "enemy03")
            {
                tcp_hat = g_store.enemy_3_hat;
                tcp_glasses = g_store.enemy_3_glasses;
                tcp_shoes = g_store.enemy_3_shoes;
            }

            // A hat name that matches no case leaves the previous hat sprite and scale showing.
            switch (g_store.set_item_name(tcp_hat))
            {
                case "":
                    hat_position.GetComponent<SpriteRenderer>().sprite = null;
                    break;

                case "왠지 미국 중절모":
                    hat_position.GetComponent<SpriteRenderer>().sprite = g_store.hat_1;
                    hat_position.transform.localScale = new Vector3(0.125f, 0.15f, 1f);
                    break;

                case "제작자의 애용품":
                    hat_position.GetComponent<SpriteRenderer>().sprite = g_store.hat_2;
                    hat_position.transform.localScale = new Vector3(0.125f, 0.15f, 1f);
                    break;

                case "안전모 같은 거":
                    hat_position.GetComponent<SpriteRenderer>().sprite = g_store.hat_3;
                    hat_position.transform.localScale = new Vector3(0.125f, 0.1f, 1f);
                    break;

                case "겨울용 털 비니":
                    hat_position.GetComponent<SpriteRenderer>().sprite = g_store.hat_4;
                    hat_position.transform.localScale = new Vector3(0.125f, 0.125f, 1f);
                    break;
            }
            // Same glasses table as in Start, fed from tcp_glasses.
            switch (g_store.set_item_name(tcp_glasses))
            {

                case "":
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
            }

       
            // Same shoe table as in Start, fed from tcp_shoes; an empty result hides both feet.
            switch (g_store.set_item_name(tcp_shoes))
            {
                case "":
                    shoes_l_position.GetComponent<SpriteRenderer>().sprite = null;
                    shoes_r_position.GetComponent<SpriteRenderer>().sprite = null;
                    break;

                case "딱 그 가격":
                    shoes_l_position.GetComponent<SpriteRenderer>().sprite = shoes_1_l;
                    shoes_r_position.GetComponent<SpriteRenderer>().sprite = shoes_1_r;
                    shoes_l_position.transform.localScale = new Vector3(0.07f, 0.07f);
                    shoes_r_position.transform.localScale = new Vector3(0.07f, 0.07f);
                    break;

                case "빨간 장화":
                    shoes_l_position.GetComponent<SpriteRenderer>().sprite = shoes_2_l;
                    shoes_r_position.GetComponent<SpriteRenderer>().sprite = shoes_2_r;
                    shoes_l_position.transform.localScale = new Vector3(0.1f, 0.1f);
                    shoes_r_position.transform.localScale = new Vector3(0.1f, 0.1f);
                    break;

                case "아디X스 드래곤":
                    shoes_l_position.GetComponent<SpriteRenderer>().sprite = shoes_3_l;
                    shoes_r_position.GetComponent<SpriteRenderer>().sprite = shoes_3_r;
                    shoes_l_position.transform.localScale = new Vector3(0.08f, 0.08f);
                    shoes_r_position.transform.localScale = new Vector3(0.08f, 0.08f);
                    break;

                case "나이X 덩크":
                    shoes_l_position.GetComponent<SpriteRenderer>().sprite = shoes_4_l;
                    shoes_r_position.GetComponent<SpriteRenderer>().sprite = shoes_4_r;
                    shoes_l_position.transform.localScale = new Vector3(0.08f, 0.08f);
                    shoes_r_position.transform.localScale = new Vector3(0.08f, 0.08f);
                    break;
            }
        }
    }
}
