/*
 * Dresses the lobby stickman once at Start. Each equipped slot id in g_data is turned into an item
 * name by g_store.set_item_name, and that name is matched to pick a sprite and, for hats and
 * shoes, a scale.
 */
using UnityEngine;

public class lobby_stickman : MonoBehaviour {
	
	/*
	 * 로비에서 보여줄 스틱맨을 정의한다.
	 * 착용한 모자, 안경, 신발을 복사해와서 착용시켜준다.
	 * 
	 */

	Animator animator;
	public GameObject hat_position,glasses_position,shoes_l_position,shoes_r_position;

	public Sprite shoes_1_l,shoes_1_r,shoes_2_l,shoes_2_r,shoes_3_l,shoes_3_r,shoes_4_l,shoes_4_r;

    // Use this for initialization
    void Start () {
		// A name that matches no case leaves the renderer's sprite and scale as set in the scene.
		switch (g_store.set_item_name(g_data.now_hat) )
		{
		case "":
			hat_position.GetComponent<SpriteRenderer>().sprite = null;
			break;

		case "왠지 미국 중절모" :
			hat_position.GetComponent<SpriteRenderer>().sprite = g_store.hat_1;
			// Hat scales differ per item so each sprite fits the head, and glasses keep their
			// scene scale.
			hat_position.transform.localScale = new Vector3(0.125f,0.15f,1);
			break;

		case "제작자의 애용품" :
			hat_position.GetComponent<SpriteRenderer>().sprite = g_store.hat_2;
			hat_position.transform.localScale = new Vector3(0.125f,0.15f,1);
			break;

		case "안전모 같은 거" :
			hat_position.GetComponent<SpriteRenderer>().sprite = g_store.hat_3;
			hat_position.transform.localScale = new Vector3(0.125f,0.1f,1);
			break;

		case "겨울용 털 비니" :
			hat_position.GetComponent<SpriteRenderer>().sprite = g_store.hat_4;
			hat_position.transform.localScale = new Vector3(0.125f,0.125f,1);
			break;
		}

		switch (g_store.set_item_name(g_data.now_glasses) )
		{
		case "" :
			glasses_position.GetComponent<SpriteRenderer>().sprite = null;
			break;

		case "10년 전 그 감성" :
			glasses_position.GetComponent<SpriteRenderer>().sprite = g_store.glasses_1;
			break;

		case "동그란 안경" :
			glasses_position.GetComponent<SpriteRenderer>().sprite = g_store.glasses_2;
			break;

		case "3D MAX" :
			glasses_position.GetComponent<SpriteRenderer>().sprite = g_store.glasses_3;
			break;

		case "생일 축하해" :
			glasses_position.GetComponent<SpriteRenderer>().sprite = g_store.glasses_4;
			break;
		}

		switch (g_store.set_item_name(g_data.now_shoes) )
		{
		case "" :
			shoes_l_position.GetComponent<SpriteRenderer>().sprite = null;
			shoes_r_position.GetComponent<SpriteRenderer>().sprite = null;

			break;

		case "딱 그 가격" :  //1
			// Shoe sprites come from this component's own left/right fields, while hat and glasses
			// sprites come from g_store.
			shoes_l_position.GetComponent<SpriteRenderer>().sprite = shoes_1_l;
			shoes_r_position.GetComponent<SpriteRenderer>().sprite = shoes_1_r;
			// A two-argument Vector3 sets z to 0.
			shoes_l_position.transform.localScale = new Vector3 (0.07f, 0.07f);
			shoes_r_position.transform.localScale = new Vector3 (0.07f, 0.07f);
			break;

		case "빨간 장화" :
			shoes_l_position.GetComponent<SpriteRenderer>().sprite = shoes_2_l;
			shoes_r_position.GetComponent<SpriteRenderer>().sprite = shoes_2_r;
			shoes_l_position.transform.localScale = new Vector3 (0.1f, 0.1f);
			shoes_r_position.transform.localScale = new Vector3 (0.1f, 0.1f);
			break;

		case "아디X스 드래곤" :
			shoes_l_position.GetComponent<SpriteRenderer>().sprite = shoes_3_l;
			shoes_r_position.GetComponent<SpriteRenderer>().sprite = shoes_3_r;
			shoes_l_position.transform.localScale = new Vector3 (0.08f, 0.08f);
			shoes_r_position.transform.localScale = new Vector3 (0.08f, 0.08f);
			break;

		case "나이X 덩크" :
			shoes_l_position.GetComponent<SpriteRenderer>().sprite = shoes_4_l;
			shoes_r_position.GetComponent<SpriteRenderer>().sprite = shoes_4_r;
			shoes_l_position.transform.localScale = new Vector3 (0.08f, 0.08f);
			shoes_r_position.transform.localScale = new Vector3 (0.08f, 0.08f);
			break;
		}
	}
}
