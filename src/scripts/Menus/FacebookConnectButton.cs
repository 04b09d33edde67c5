/*
 * Declares a Unity component whose body holds no members or logic.
 */
using UnityEngine;


public class FacebookConnectButton : MonoBehaviour
{

}
