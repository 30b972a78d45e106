/*
 * Asset record that links a spaceship type to its full-size and mini prefab references.
 */
using UnityEngine;
using System;

namespace Datas
{
	[Serializable]
	public class SpaceShipData : ResourceReferenceContainerSO
	{
		public SpaceShipType Type;
		public ResourceReferencePrefab PrefabSpaceShip;
		public ResourceReferencePrefab PrefabMiniSpaceShip;
	}
}
