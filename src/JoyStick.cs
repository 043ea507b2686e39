using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class JoyStick : MonoBehaviour
{
    public TCP_Client tcp;
    public tcp_map map;
    public g_debug g_debug;
    public sound_stick sound_stick;

    //조이스틱 변수
    public Transform Stick;
    public Transform Player;

    private Vector2 StickFirstPos;  //스틱의 처음 위치(월드 좌표)
    private Vector2 JoyVec;     //스틱의 방향   
    private float Radius;       //스틱이 있는 원의 반지름
    private bool MoveFlag;      //플레이어가 움직이는지 체크하는 bool

    public Rigidbody2D PlayerRigid;
    public const float moveSpeed = 3.0f;    //플레이어스피드
    stickman stickman;

    public bool is_map_move;
    public GameObject exit_warning;
    bool is_step_sound_play;

    void Start()
    {
        stickman = GameObject.Find("stickman").GetComponent<stickman>();
        PlayerRigid = stickman.GetComponent<Rigidbody2D>();
        // Radius is half the stick background's height, in the same units as pointer positions. It
        // is scaled below by the parent's x scale, so a height of 200 under a scale of 0.5 gives
        // 50.
        Radius = this.GetComponent<RectTransform>().sizeDelta.y * 0.5f; //스틱이 있는 스틱 배경의 반지름을 구하는 것
        StickFirstPos = Stick.transform.position;                  //스틱의 처음 위치(월드 좌표)를 구함
        float can = this.transform.parent.GetComponent<RectTransform>().localScale.x;
        Radius *= can;

        MoveFlag = false;
        exit_warning.SetActive(false);
    }

    private void FixedUpdate()
    {
        // At zero or less hp this returns every tick, so movement, jump and the idle reset never
        // run again.
        if(stickman.hp <= 0)
        {
            stickman.type = "die";
            return;
        }

        if (stickman.is_atted)
            return;

        if(is_map_move)
        {
            return;
        }

        // This adds one impulse per physics tick while airborne until JumpCount reaches zero, so
        // JumpCount 2 gives two impulses of 4.
        if (!stickman.isGround && stickman.JumpCount > 0)
        {
            PlayerRigid.AddForce(new Vector3(0, 4.0f, 0), ForceMode2D.Impulse);
            --stickman.JumpCount;
        }

        if (MoveFlag)
        { //만약 조이스틱을 통해 움직여야 한다면 (스틱 배경의 밖을 벗어난다면)
            // Only the sign of x matters. The stick's vertical direction never moves the player.
            if (JoyVec.x < 0)
            {//캔버스의 왼쪽으로 스티이 이동했을 때
                stickman.type = "run_left";
                if(stickman.weapon_number == 1)
                {
                    // Weapon 1 moves at 2 units per second, and every other weapon at 3.
                    Player.transform.Translate(Vector3.left * Time.deltaTime * 2.0f);
                }
                else
                {
                    Player.transform.Translate(Vector3.left * Time.deltaTime * moveSpeed);
                }
            }
            else if (JoyVec.x > 0)
            {//캔바스의 오른쪽으로 스틱이 이동했을 때
                stickman.type = "run_right";
                if (stickman.weapon_number == 1)
                {
                    Player.transform.Translate(Vector3.right * Time.deltaTime * 2.0f);
                }
                else
                {
                    Player.transform.Translate(Vector3.right * Time.deltaTime * moveSpeed);
                }
            }
        }
        else 
        {  //움직이지 않아도 된다면 계속 idle

            stickman.type = "idle";
        }
    }


    public void Drag(BaseEventData _Data)
    {
        // The flag starts the step sound once per drag rather than on every drag event.
        if(is_step_sound_play == false)
        {
            sound_stick.move_step_start();
            is_step_sound_play = true;
        }

        MoveFlag = true;
        PointerEventData Data = _Data as PointerEventData;
        Vector2 TouchDir = Data.position;		//조이스틱을 손으로 드래그 할 때 손가락 위치
        JoyVec = (TouchDir - StickFirstPos).normalized;//조이스틱 배경의 처음 위치에서 현 손가락의 터치 위치의 방향을 구한다.
                                                       //하지만 이때 방향 벡터의 크기 JoyVec.x와 y는 항상 -1~1의 값을 가짐

        float Dis = Vector2.Distance(TouchDir, StickFirstPos);//조이스틱 배경의 처음 위치와 현재 손가락 터치하는 위치의 좌표를 통해 거리를 구함. 

        // Clamping keeps the stick on or inside the background circle.
        if (Dis < Radius)   //거리가 반지름보다 작으면(원 안에 있으면) 
        {//조이스틱은 현재 손가락 터치하는 곳으로 이동해 있으면된다.
            Stick.position = StickFirstPos + JoyVec * Dis;
        }
        else //거리가 반지름보다 크면(원 밖에 있으면) 
        {//조이스틱은 원 밖으로 벗어날 수 없다. 방향 JoyVec을 통해 원의 둘레까지만 이동
            Stick.position = StickFirstPos + JoyVec * Radius;
        }
    }

    public void DragEnd()
    {
        if (is_step_sound_play == true)
        {
            sound_stick.move_step_stop();
            is_step_sound_play = false;
        }

        Stick.position = StickFirstPos; //입력을 끝냈으니 원래 위치로 돌아감.
        JoyVec = Vector2.zero;
        MoveFlag = false;
    }

    public void Jump()
    {
        if(is_map_move)
        {
            return;
        }

        stickman.isGround = false;
        stickman.isjump = true;
    }

    public void Att()
    {
        if(is_map_move)
        {
            return;
        }

        // The coroutine clears isatt after 0.5 s, so attacks fire at most twice per second.
        if (stickman.isatt == false)
        {
            stickman.isatt = true;
            // The string must match the coroutine method's name exactly.
            StartCoroutine("Corutins", "att_delay");
        }
    }

    public void exit_btn()
    {
        if(stickman.room_name == "waiting" && map.is_game_start == false)
        {
            g_data.target_scene = "lobby";
            SceneManager.LoadScene("loading");
        }
        else
        {
            exit_warning.SetActive(true);
        }
    }

    public void exit_ok()
    {
        Application.Quit();
    }

    public void exit_no()
    {
        exit_warning.SetActive(false);
    }

    public IEnumerator Corutins(string type)
    {
        if (type == "att_delay")
        {
            yield return new WaitForSeconds(0.5f);
            stickman.isatt = false;
        }
       
    }

}
