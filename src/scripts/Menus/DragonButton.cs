/*
 * Passes this object's OnClick message on to the linked DragonSelection's Clicked.
 */
using UnityEngine;


public class DragonButton : MonoBehaviour
{
  public DragonSelection select;

  void Start()
  {

  }

  void Update()
  {

  }

  void OnClick()
  {
    select.Clicked();
  }
}
