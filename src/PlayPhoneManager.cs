/*
 * A MonoBehaviour with no members; adding it changes nothing.
 */
using UnityEngine;
using Cashplay;

public class PlayPhoneManager : MonoBehaviour {

}
