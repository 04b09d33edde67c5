/*
 * An empty MonoBehaviour; adding it to an object changes nothing at runtime.
 */
using UnityEngine;

public class FBUserListItem : MonoBehaviour
{
}
