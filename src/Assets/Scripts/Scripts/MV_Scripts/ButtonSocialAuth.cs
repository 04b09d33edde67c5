/*
 * Declares a MonoBehaviour with no members of its own.
 */
using Dragons.Definitions;
using UnityEngine;

public class ButtonSocialAuth : MonoBehaviour
{
    
}
