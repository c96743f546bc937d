/*
 * A horizontally repeating strip built from four copies of one sprite. Awake clones the template
 * side by side, destroys it and hides the strip. Show and Hide only change alpha, so scrolling
 * goes on while hidden. Update moves each tile by scrollSpeed every frame and sends any tile fully
 * past the camera's left edge to the far end of the row.
 */
using UnityEngine;

public class ScrollableOverlay : MonoBehaviour {
    public float scrollSpeed = 1;
    public SpriteRenderer sourceSprite;

    private SpriteRenderer[] sprites = new SpriteRenderer[4];
    private bool isActive = false;

	// Use this for initialization
	void Awake () {
        for (int i = 0; i < 4; i++)
        {
            SpriteRenderer sprite = Instantiate(sourceSprite);
            sprite.transform.parent = transform;
            // Tiles sit one sprite width apart, starting one width to the left: a width of 4 gives
            // local x -4, 0, 4 and 8.
            sprite.transform.localPosition = new Vector3(sourceSprite.sprite.bounds.extents.x * 2 * i - sourceSprite.sprite.bounds.extents.x * 2, 0);
            sprites[i] = sprite;
        }
        Destroy(sourceSprite.gameObject);
        Hide();
	}

    public void Show()
    {
        for (int i = 0; i < 4; i++)
        {
            sprites[i].color = new Color(1, 1, 1, 1);
        }
    }

    public void Hide()
    {
        for (int i = 0; i < 4; i++)
        {
            sprites[i].color = new Color(1, 1, 1, 0);
        }
    }

    // Update is called once per frame
    void Update () {
        if (!isActive)
        {
            for (int i = 0; i < 4; i++)
            {
                sprites[i].transform.Translate(new Vector3(scrollSpeed, 0, 0));

                if (sprites[i].transform.position.x + sprites[i].sprite.bounds.extents.x < Camera.main.ScreenToWorldPoint(new Vector3(0, 0, Camera.main.nearClipPlane)).x)
                {
                    // Eight extents is four widths, so a tile at -4 jumps to 12, just after the
                    // last tile.
                    sprites[i].transform.localPosition = sprites[i].transform.localPosition + new Vector3(sprites[i].sprite.bounds.extents.x * 8, 0, 0);
                }
            }
        }
	}
}
