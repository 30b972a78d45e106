/*
 * Asset that gathers rendering references in one place: the Earth planet renderer, ring textures,
 * a normal and a Russian font, two materials, sprites for star types and for resource gains and
 * losses, prefab references for map and interface elements, a set of status colours, view
 * configurations for four coloured variants, their matching endings and game over, and font size
 * and scale values for mobile and computer. It holds only references and numbers and contains no
 * loading or selection logic.
 */
using UnityEngine;

public class RenderingReferenceData : ResourceReferenceContainerSO
{
	public RenderingPlanet3D RenderingEarth;

	public Texture2D[] RingsTextures;

	public Font NormalFont;

	public Font RussianFont;
	//Materials

	public Material InvertCurrentImageColor;
	public Material DefaultDiffuse;

	[Header("Sprites")]

	public Sprite RedStarIcon;
	public Sprite YellowStarIcon;
	public Sprite BlueStarIcon;
	public Sprite WhiteStarIcon;
	public Sprite BlackHoleIcon;

	public Sprite GainFuelIcon;
	public Sprite GainOxygenIcon;
	public Sprite GainHullIcon;

	public Sprite LostFuelIcon;
	public Sprite LostOxygenIcon;
	public Sprite LostHullIcon;

	public Sprite WordIcon;
	public Sprite WarpedIcon;
	public Sprite ForgetAllIcon;

	/// <summary>
	/// Unlike the sprites around it, this background is a resource reference rather than a direct
	/// Sprite.
	/// </summary>
	public ResourceReferenceSprite BlackHoleBackground;

	public Sprite ButtonEmptyLeft;

	[Header("Prefabs")]

	//Prefabs Views
	public ResourceReferencePrefab PrefabStar;
	public ResourceReferencePrefab Dot;
	public ResourceReferencePrefab PrefabPlanet;
	public ResourceReferencePrefab PrefabButton;
	public ResourceReferencePrefab PrefabAdadonnedShip;
	public ResourceReferencePrefab PrefabSpaceStation;
	public ResourceReferencePrefab PrefabTextValue;
	public ResourceReferencePrefab PrefabResourceItem;
	public ResourceReferencePrefab PrefabTechnologyItem;
	public ResourceReferencePrefab PrefabSynergyIcon;
	public ResourceReferencePrefab PrefabTechnologyBar;

	public ResourceReferencePrefab PrefabBrokenSlotItem;
	public ResourceReferencePrefab PrefabAdventureResultValueBar;
	public ResourceReferencePrefab PrefabResourceQuantity;

	[Header("Colors")]

	public Color BlackHoleColor;

	public Color ColorNoProblem;
	public Color ColorWarning;
	public Color ColorProblem;
	public Color ColorDeactivate;
	public Color Green;
	public Color Red;
	public Color Grey;
	[Header("Views")]
	public ResourceReferenceViewConfiguration PrefabNightBeaconGreen;
	public ResourceReferenceViewConfiguration PrefabFirstContactBlue;
	public ResourceReferenceViewConfiguration PrefabLegacyRed;
	public ResourceReferenceViewConfiguration PrefabSOSYellow;
	
	public ResourceReferenceViewConfiguration PrefabGreenEnding;
	public ResourceReferenceViewConfiguration PrefabBlueEnding;
	public ResourceReferenceViewConfiguration PrefabRedEnding;
	public ResourceReferenceViewConfiguration PrefabYellowEnding;
	public ResourceReferenceViewConfiguration PrefabGameOver;

	[Header("Parameters")]
	public int FontSizeMobile = 35;
	public int FontSizeComputer = 25;
	public float ScaleComputer = .5f;
	/// <summary>
	/// 1/1f evaluates to 1, so mobile keeps full scale while computer uses 0.5, alongside font
	/// sizes of 35 and 25.
	/// </summary>
	public float ScaleMobile = 1/1f;
}
