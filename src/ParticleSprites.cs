/*
 * Passes the sprite's place in its texture to the particle material, so particles can draw that
 * one sprite.
 */
using UnityEngine;

public class ParticleSprites : MonoBehaviour
{
	public Sprite sprite;

	// Use this for initialization
	void Start()
	{
		UpdateMaterialUVs();
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void UpdateMaterialUVs()
	{
		if (sprite == null)
		{
			return;
		}

		Material spriteMaterial = null;
		ParticleSystem ps = GetComponent<ParticleSystem>();
		spriteMaterial = ps.GetComponent<Renderer>().material;

		Rect rect = sprite.textureRect;
		float textureWidth = sprite.texture.width;
		float textureHeight = sprite.texture.height;

		// Pixel bounds become 0 to 1 UVs: a rect from 64 to 128 in a 256-wide texture gives 0.25
		// and 0.5.
		Vector4 uvs = new Vector4(rect.xMin / textureWidth, rect.yMin / textureHeight, rect.xMax / textureWidth, rect.yMax / textureHeight);

		spriteMaterial.SetVector("_MinMaxUVs", uvs);
	}
}
