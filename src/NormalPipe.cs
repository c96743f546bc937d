/*
 * Switches a pipe's sprite between normal and gold looks; if the sprite for the requested look is
 * unassigned, or there is no renderer, the current sprite stays as it is.
 */
using UnityEngine;

public class NormalPipe : MonoBehaviour {
    public SpriteRenderer spriteRenderer;
    public Sprite normalSprite;
    public Sprite goldSprite;

    public void UpdateAppearance(bool gold)
    {
        if (spriteRenderer != null)
        {
            if (gold && goldSprite)
            {
                spriteRenderer.sprite = goldSprite;
            }
            else if (!gold && normalSprite)
            {
                spriteRenderer.sprite = normalSprite;
            }
        }
    }
}
