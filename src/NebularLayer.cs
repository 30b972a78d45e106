/*
 * Holds inspector settings for one nebula layer: count, spacing, dispersion, size range, textures,
 * material and colour gradient.
 */
using System.Collections.Generic;
using UnityEngine;

public class NebularLayer : MonoBehaviour
{
	public int LayerID = 1;
	public int CountInLayer = 6;
    public float Dispersion = 400;
    public float SpaceBetweenNebula = 1000;
    public float SizeMin = 2500.0f;
    public float SizeMax = 4500.0f;

	public List<Texture> Textures;
	public Material Material;
	public Gradient Color;
}
