/*
 * Applies the manager's worn costume to a list of sprite renderers. It follows the change event
 * while enabled and pulls the current costume in Start. Each LateUpdate, after animation has set
 * the sprites, it swaps every sprite through Costume.Lookup; a null costume leaves the sprites
 * untouched.
 */
using System.Collections.Generic;
using UnityEngine;

public class CostumeWearer : MonoBehaviour
{
  public List<SpriteRenderer> sprites;

  public Costume costume;

  void OnEnable()
  {
    CostumeManager.OnCostumeChanged += HandleOnCostumeChanged;
  }

  void OnDisable()
  {
    CostumeManager.OnCostumeChanged -= HandleOnCostumeChanged;
  }

  // Use this for initialization
  void Start()
  {
    if (CostumeManager.instance) {
      HandleOnCostumeChanged(CostumeManager.instance.GetCostume());
    }
  }

  // Update is called once per frame
  void LateUpdate()
  {
    if (costume != null) {
      for (int i = 0; i < sprites.Count; i++) {
        sprites[i].sprite = costume.Lookup(sprites[i].sprite);
      }
    }
  }

  private void HandleOnCostumeChanged(Costume costume)
  {
    this.costume = costume;
  }

}
