/*
 * Holds the nickname and message labels of one chat row.
 */
using UnityEngine;
using UnityEngine.UI;

public class item_script : MonoBehaviour {
    public Text nick;
    public Text text;
}
