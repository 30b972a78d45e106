/*
 * Runs the screen where the player's ship docks beside an abandoned ship at the current star. It
 * builds a live copy of that ship from the star's AbandonnedSpaceShipInfo, lets the player move
 * cargo between the two, dismantle technologies or board the other ship, and tears the copy down
 * on unload. LoadView must run first: it caches the player's ship, builds the other ship through
 * CopySpaceShip and moves the player's cargo into this view. TakeOverTheShip swaps the ships and
 * writes the player's old items and gauges into the info record. It also sets _takeOverTheShip,
 * which UnloadView reads through DestroyOtherSpaceShip.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Code.Model.SolarSystem;
using System;

public class AbandonedSpaceShipView : MonoBehaviour
{
	#region class

	/// <summary>
	/// Inspector-assigned references for the two Specs panels, the placeholders, the button panels,
	/// the board popup and the view Animator.
	/// </summary>
	[System.Serializable]
	public class UI
	{
		public Transform OtherSpaceShipPlaceHolder;
		public Transform OtherSpaceShipPlaceHolderPosition;
		public Specs SpecsSpaceShip;
		public Specs SpecsOtherSpaceShip;
		public Transform SpaceShipCargoPlaceHolder;
		public Transform ButtonTakeOver;
		public Transform ButtonShowCargo;
		public Panel PanelCargoButtons;
		public Panel PanelButtons;
		public Popup PopupBoard;
		public Animator Animator;
	}

	#endregion

	#region properties

	public UI ui;
	/// <summary>
	/// Local position of the player's cargo, saved in LoadView before the cargo is moved into this
	/// view and restored in DestroyOtherSpaceShip.
	/// </summary>
	private Vector3 _previousCargoPosition;

	/// <summary>
	/// Component on the prefab found by type; CopySpaceShip instantiates it and reads its sprite.
	/// </summary>
	private SpaceShip _otherSpaceShipTemplate;
	private SpaceShip _otherSpaceShip;
	private SpaceShip _playerSpaceShip;
	/// <summary>
	/// Set only by TakeOverTheShip to the mini ship shown before boarding; when it is non-null,
	/// DestroyOtherSpaceShip destroys its parent object.
	/// </summary>
	private SpriteRenderer _otherMiniSpaceShip;

	/// <summary>
	/// Reset in LoadView and set in TakeOverTheShip. DestroyOtherSpaceShip uses it to skip saving
	/// the other ship's items and to destroy the player's old ship by type.
	/// </summary>
	private bool _takeOverTheShip;

	#endregion

	#region methods

	/// <summary>
	/// Order matters: the other ship's items are rebuilt into a new ship first. Then the old ship's
	/// items are saved into the record while Player.SpaceShip still points to it, and only after
	/// that is the player reassigned and the gauges swapped.
	/// </summary>
	public void TakeOverTheShip()
	{
		HidePopupBoard();
		_takeOverTheShip = true;
		// Nettoyage du vaisseau. On attend tjrs le prochain GC, mais normalement le destroy nous mettra a l'abri
		for (int i = 0; i < _playerSpaceShip.ui.Cargo.transform.childCount; i++)
		{
			// Destroy is deferred to the end of the frame, so childCount and the child indices
			// stay stable while this loop runs.
			Transform childTransform = _playerSpaceShip.ui.Cargo.transform.GetChild(i);
			if (childTransform.tag == "Synergy")
			{
				Destroy(childTransform.gameObject);
			}
		}

		AbandonnedSpaceShipInfo abandonnedInfo = GameplayManager.Instance.Player.CurrentStar.GetSelectedInfo<AbandonnedSpaceShipInfo>();

		// The used counter rises only the first time a given abandoned ship is boarded, because
		// IsUsed is set to true further down.
		if (!abandonnedInfo.IsUsed)
		{
			GameplayManager.Instance.Player.CountSpaceShipUsed++;
		}
		VisitUserGeneratedShip();

		SpaceShip newMiniSpaceShip;
		// Creates a fresh ship of the other ship's type. Its mini ship is hidden and becomes
		// View's current mini ship, and the previous one is kept for later removal.
		SpaceShip spaceShip = View.Instance.SpaceShipView.CreateSpaceShip(_otherSpaceShip.Type, out newMiniSpaceShip);
		spaceShip.Init(ui.SpecsOtherSpaceShip);
		newMiniSpaceShip.gameObject.SetActive(false);

		_otherMiniSpaceShip = View.Instance.CurrentMiniSpaceShip;
		View.Instance.CurrentMiniSpaceShip = newMiniSpaceShip.ui.SpaceShipImage.GetComponent<SpriteRenderer>();


		// Slots are paired by list position, so the new ship must have at least as many slots as
		// the displayed copy; both are built from the same type.
		for (int i = 0; i < _otherSpaceShip.ui.ListEmptySlot.Count; i++)
		{
			EmptySlot otherSpaceShipEmptySlot = _otherSpaceShip.ui.ListEmptySlot[i];
			EmptySlot targetSpaceShipEmptySlot = spaceShip.ui.ListEmptySlot[i];

			if (otherSpaceShipEmptySlot.transform.childCount > 0)
			{
				// Each slot holds at most one child. Only the first matching component, checked in
				// the order resource, technology, broken, is recreated in the target slot.
				ResourceItem source = otherSpaceShipEmptySlot.transform.GetChild(0).GetComponent<ResourceItem>();
				TechnologyItem technology = otherSpaceShipEmptySlot.transform.GetChild(0).GetComponent<TechnologyItem>();
				BrokenSlotItem broken = otherSpaceShipEmptySlot.transform.GetChild(0).GetComponent<BrokenSlotItem>();

				if (source != null)
				{
					Transform prefabResourceItem = RenderingReference.Instance.RenderingData.PrefabResourceItem.Reference;
					Transform resourceItemTransform =
						Instantiate(prefabResourceItem,
									targetSpaceShipEmptySlot.transform.position,
									Quaternion.identity) as Transform;
					ResourceItem resourceItem = resourceItemTransform.GetComponent<ResourceItem>();
					resourceItemTransform.SetParent(targetSpaceShipEmptySlot.transform);
					resourceItem.Init(targetSpaceShipEmptySlot, source.Resource.Type, source.Tons);
					resourceItemTransform.localScale = Vector3.one;
				}

				else if (technology != null)
				{
					Transform prefabTechnologyItem = RenderingReference.Instance.RenderingData.PrefabTechnologyItem.Reference;
					Transform technologyItemTransform =
						Instantiate(prefabTechnologyItem,
									targetSpaceShipEmptySlot.transform.position,
									Quaternion.identity) as Transform;
					TechnologyItem technologyItem = technologyItemTransform.GetComponent<TechnologyItem>();
					technologyItemTransform.SetParent(targetSpaceShipEmptySlot.transform);
					technologyItem.Init(technology.Technology, targetSpaceShipEmptySlot);
					if (technology.IsWorking)
					{
						technologyItem.SetWorking();
					}
					else
					{
						technologyItem.SetOutOfService();
					}
					technologyItemTransform.localScale = Vector3.one;
				}

				else if (broken != null)
				{
					Transform prefabBrokenSlotItem = RenderingReference.Instance.RenderingData.PrefabBrokenSlotItem.Reference;
					Transform brokenItemTransform =
						Instantiate(prefabBrokenSlotItem,
									targetSpaceShipEmptySlot.transform.position,
									Quaternion.identity) as Transform;
					BrokenSlotItem brokenItem = brokenItemTransform.GetComponent<BrokenSlotItem>();
					brokenItemTransform.SetParent(targetSpaceShipEmptySlot.transform);
					brokenItem.Init(targetSpaceShipEmptySlot);
					brokenItemTransform.localScale = Vector3.one;
				}
				// DetachChildren runs right after the deferred Destroy, so the slot reports no
				// children at once instead of at the end of the frame.
				Destroy(otherSpaceShipEmptySlot.transform.GetChild(0).gameObject);
				otherSpaceShipEmptySlot.transform.DetachChildren();
			}
		}

		// DestroyOtherSpaceShip later passes this type to SpaceShipView.DestroySpaceShip, which
		// disposes of the ship the player just left.
		_otherSpaceShip.Type = _playerSpaceShip.Type;
		// Player.SpaceShip is still the old ship here, so the record now describes the ship being
		// left behind.
		abandonnedInfo.SpaceShipType = GameplayManager.Instance.Player.SpaceShip.Type;
		abandonnedInfo.IsUsed = true;
		abandonnedInfo.IsViewed = true;

		// This must come before the slot-clearing loop and the player reassignment, because it
		// reads the old ship's live slot children.
		CopySlotItemsToAbandonedSpaceShip(_playerSpaceShip);
		foreach (EmptySlot es in _playerSpaceShip.ui.ListEmptySlot)
		{
			if (es.transform.childCount > 0)
			{
				Destroy(es.transform.GetChild(0).gameObject);
				es.transform.DetachChildren();
			}
		}

		GameplayManager.Instance.Player.SpaceShip = spaceShip;


		// Gauges are swapped rather than copied. For example, if the player has 40 fuel and the
		// record has 90, the player gets 90 and the abandoned ship keeps 40.
		int tmpFuel = GameplayManager.Instance.Player.Fuel;
		int tmpOxygen = GameplayManager.Instance.Player.Oxygen;
		int tmpHull = GameplayManager.Instance.Player.Hull;

		GameplayManager.Instance.Player.Fuel = abandonnedInfo.Fuel;
		GameplayManager.Instance.Player.Oxygen = abandonnedInfo.Oxygen;
		GameplayManager.Instance.Player.Hull = abandonnedInfo.Hull;

		abandonnedInfo.Fuel = tmpFuel;
		abandonnedInfo.Oxygen = tmpOxygen;
		abandonnedInfo.Hull = tmpHull;

		GameplayManager.Instance.SetGaugeValues(
			GameplayManager.Instance.Player.Fuel,
			GameplayManager.Instance.Player.Oxygen,
			GameplayManager.Instance.Player.Hull);

		GameplayManager.Instance.Player.SpaceShip.RefreshWarningIcon();


		GetComponent<ViewConfiguration>().ChangeView();

		AchievementManager.Instance.UnlockAchievement(AchievementType.BoardSpaceShip);
		// Boarding achievements are chosen by the newly boarded ship's type.
		if (GameplayManager.Instance.Player.SpaceShip.Type == SpaceShipType.Ennemi)
		{
			AchievementManager.Instance.UnlockAchievement(AchievementType.BoardEnemySpaceShip);
		}
		if (GameplayManager.Instance.Player.SpaceShip.Type == SpaceShipType.Cube)
		{
			AchievementManager.Instance.UnlockAchievement(AchievementType.BoardCubeSpaceShip);
		}
		if (GameplayManager.Instance.Player.SpaceShip.Type == SpaceShipType.Disque)
		{
			AchievementManager.Instance.UnlockAchievement(AchievementType.BoardDisqueSpaceShip);
		}
	}

	/// <summary>
	/// Must be called before any other public method here, because they all use _playerSpaceShip
	/// and _otherSpaceShip, which are assigned here.
	/// </summary>
	public void LoadView()
	{
		_otherMiniSpaceShip = null;
		_takeOverTheShip = false;
		_playerSpaceShip = GameplayManager.Instance.Player.SpaceShip;
		CopySpaceShip();
		ui.SpecsOtherSpaceShip.InitSpecs(_otherSpaceShip);
		ui.SpecsSpaceShip.InitSpecs(_playerSpaceShip);
		_otherSpaceShip.ComputeBonus();
		// Points the player's ship at this view's Specs panel; UnloadView points it back to the
		// main specs view.
		_playerSpaceShip.Init(ui.SpecsSpaceShip);
		_playerSpaceShip.ComputeBonus();

		// Saved before the SetParent below changes the cargo's parent and position.
		_previousCargoPosition = _playerSpaceShip.ui.Cargo.GetComponent<RectTransform>().localPosition;

		View.Instance.CurrentMiniSpaceShip.transform.parent.GetComponent<Animator>().Play("SpaceShip_ArriveAbandonnedSpaceShip");
		_playerSpaceShip.ui.Cargo.SetParent(ui.SpaceShipCargoPlaceHolder);
		_playerSpaceShip.HideCargo();
		RectTransform playerSpaceShipCargoRT = _playerSpaceShip.ui.Cargo.GetComponent<RectTransform>();
		playerSpaceShipCargoRT.anchorMax = Vector2.one;
		playerSpaceShipCargoRT.anchorMin = Vector2.one;
		// The cargo is anchored top-right and shrunk to 0.65. Its offset is half its scaled size:
		// a 400x300 cargo lands at (130, -97.5).
		playerSpaceShipCargoRT.localPosition = new Vector3(playerSpaceShipCargoRT.sizeDelta.x * 0.5f * 0.65f, -playerSpaceShipCargoRT.sizeDelta.y * 0.5f * 0.65f, 0);
		_playerSpaceShip.ui.Cargo.localScale = new Vector3(0.65f, 0.65f, 1);

		ui.ButtonTakeOver.gameObject.SetActive(true);
		ui.ButtonShowCargo.gameObject.SetActive(true);

		AbandonnedSpaceShipInfo abandonedInfo = GameplayManager.Instance.Player.CurrentStar.GetSelectedInfo<AbandonnedSpaceShipInfo>();
		// The viewed counter rises once per abandoned ship, and never for ships generated from
		// other players.
		if (!abandonedInfo.IsViewed)
		{
			if (!abandonedInfo.IsUserGenerated)
				GameplayManager.Instance.Player.CountSpaceShipViewed++;
			abandonedInfo.IsViewed = true;
		}

		if (_otherSpaceShip.Type == SpaceShipType.Croissant)
		{
			AchievementManager.Instance.UnlockAchievement(AchievementType.FoundCroissantSpaceShip);
		}

		// On the first Arche visit, the SOS view opens and both action buttons stay hidden, so the
		// ship can neither be boarded nor looted on this visit.
		if (_otherSpaceShip.Type == SpaceShipType.Arche && !GameplayManager.Instance.Player.IsSOSYellowViewed)
		{
			GameplayManager.Instance.Player.IsSOSYellowViewed = true;
			AchievementManager.Instance.UnlockAchievement(AchievementType.FoundArcheSpaceShip);
			View.Instance.InstantiateView(RenderingReference.Instance.RenderingData.PrefabSOSYellow.Reference, true);
			ui.ButtonTakeOver.gameObject.SetActive(false);
			ui.ButtonShowCargo.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Rebuilds the abandoned ship from its record. The prefab is looked up by SpaceShipType in
	/// Data.Instance.SpaceShips; if no entry matches, Find returns null and the next member access
	/// throws.
	/// </summary>
	private void CopySpaceShip()
	{
		AbandonnedSpaceShipInfo abandonedInfo = GameplayManager.Instance.Player.CurrentStar.GetSelectedInfo<AbandonnedSpaceShipInfo>();
		_otherSpaceShipTemplate = Data.Instance.SpaceShips.Find(s => s.Type == abandonedInfo.SpaceShipType).PrefabSpaceShip.Reference.GetComponent<SpaceShip>();
		Transform spaceShipTransform =
			Instantiate(_otherSpaceShipTemplate.transform,
						ui.OtherSpaceShipPlaceHolder.position,
						Quaternion.identity) as Transform;
		spaceShipTransform.SetParent(ui.OtherSpaceShipPlaceHolder);
		_otherSpaceShip = spaceShipTransform.GetComponent<SpaceShip>();
		_otherSpaceShip.Init(ui.SpecsOtherSpaceShip);
		_otherSpaceShip.transform.localScale = Vector3.one;
		RectTransform rt = _otherSpaceShip.GetComponent<RectTransform>();
		rt.anchorMax = Vector2.one;
		rt.anchorMin = Vector2.one;
		// Anchors and pivot at the top-right with a zero anchored position pin the ship's corner
		// to the placeholder's corner.
		rt.pivot = Vector2.one;
		rt.anchoredPosition = Vector2.zero;

		SpriteRenderer placeHolderSpaceShipPosition = ui.OtherSpaceShipPlaceHolderPosition.GetComponent<SpriteRenderer>();
		// The hull is drawn by a world SpriteRenderer using the template's sprite, while the UI
		// image on the copy is hidden.
		placeHolderSpaceShipPosition.sprite = _otherSpaceShipTemplate.ui.SpaceShipImage.GetComponent<UnityEngine.UI.Image>().sprite;
		// Hide SpaceShipImage
		_otherSpaceShip.ui.SpaceShipImage.gameObject.SetActive(false);

		_otherSpaceShip.HideCargo();

		_otherSpaceShip.gameObject.SetActive(true);

		_otherSpaceShip.transform.localScale = Vector2.one;
		RectTransform otherSpaceShipCargoRT = _otherSpaceShip.ui.Cargo.GetComponent<RectTransform>();
		otherSpaceShipCargoRT.anchorMax = Vector2.one;
		otherSpaceShipCargoRT.anchorMin = Vector2.one;
		// This mirrors the player's cargo offset with both signs negative: a 400x300 cargo sits at
		// (-130, -97.5).
		otherSpaceShipCargoRT.localPosition = -new Vector3(otherSpaceShipCargoRT.sizeDelta.x * 0.5f * 0.65f, otherSpaceShipCargoRT.sizeDelta.y * 0.5f * 0.65f, 0);
		otherSpaceShipCargoRT.localScale = new Vector3(0.65f, 0.65f, 1);

		foreach (SlotItem slotItem in abandonedInfo.ListSlotItem)
		{
			// Items are matched to slots by EmptySlot.Index against the stored IndexSlot.
			EmptySlot emptySlot = _otherSpaceShip.ui.ListEmptySlot.Find(es => es.Index == slotItem.IndexSlot);
			ResourceItem source = slotItem as ResourceItem;
			TechnologyItem technology = slotItem as TechnologyItem;

			// The type checks pick the branch, and the `as` casts above supply the typed values.
			if (slotItem is ResourceItem)
			{
				Transform prefabResourceItem = RenderingReference.Instance.RenderingData.PrefabResourceItem.Reference;
				Transform resourceItemTransform =
					Instantiate(prefabResourceItem,
								emptySlot.transform.position,
								Quaternion.identity) as Transform;
				ResourceItem resourceItem = resourceItemTransform.GetComponent<ResourceItem>();
				resourceItemTransform.SetParent(emptySlot.transform);
				resourceItem.Init(emptySlot, source.Resource.Type, source.Tons);
				resourceItemTransform.localScale = Vector3.one;
			}

			else if (slotItem is TechnologyItem)
			{
				Transform prefabTechnologyItem = RenderingReference.Instance.RenderingData.PrefabTechnologyItem.Reference;
				Transform technologyItemTransform =
					Instantiate(prefabTechnologyItem,
								emptySlot.transform.position,
								Quaternion.identity) as Transform;
				TechnologyItem technologyItem = technologyItemTransform.GetComponent<TechnologyItem>();
				technologyItemTransform.SetParent(emptySlot.transform);
				technologyItem.Init(technology.Technology, emptySlot);
				if (((TechnologyItem)slotItem).IsWorking)
				{
					technologyItem.SetWorking();
				}
				else
				{
					technologyItem.SetOutOfService();
				}
				technologyItemTransform.localScale = Vector3.one;
			}

			else if (slotItem is BrokenSlotItem)
			{
				Transform prefabBrokenSlotItem = RenderingReference.Instance.RenderingData.PrefabBrokenSlotItem.Reference;
				Transform brokenItemTransform =
					Instantiate(prefabBrokenSlotItem,
								emptySlot.transform.position,
								Quaternion.identity) as Transform;
				BrokenSlotItem brokenItem = brokenItemTransform.GetComponent<BrokenSlotItem>();
				// Here Init runs before SetParent, unlike the other two branches.
				brokenItem.Init(emptySlot);
				brokenItemTransform.SetParent(emptySlot.transform);
				brokenItemTransform.localScale = Vector3.one;
			}
		}
	}

	/// <summary>
	/// Replaces the record's item list with a snapshot of the given ship's slots. IndexSlot stores
	/// the list position i, which CopySpaceShip later compares with EmptySlot.Index.
	/// </summary>
	private void CopySlotItemsToAbandonedSpaceShip(SpaceShip spaceShipSource)
	{
		AbandonnedSpaceShipInfo abandonedInfo = GameplayManager.Instance.Player.CurrentStar.GetSelectedInfo<AbandonnedSpaceShipInfo>();
		abandonedInfo.ListSlotItem = new List<SlotItem>();
		for (int i = 0; i < spaceShipSource.ui.ListEmptySlot.Count; i++)
		{
			EmptySlot otherSpaceShipEmptySlot = spaceShipSource.ui.ListEmptySlot[i];
			if (otherSpaceShipEmptySlot.transform.childCount > 0)
			{
				SlotItem slotItem = null;
				ResourceItem source = otherSpaceShipEmptySlot.transform.GetChild(0).GetComponent<ResourceItem>();
				TechnologyItem technology = otherSpaceShipEmptySlot.transform.GetChild(0).GetComponent<TechnologyItem>();
				BrokenSlotItem broken = otherSpaceShipEmptySlot.transform.GetChild(0).GetComponent<BrokenSlotItem>();

				if (source != null)
				{
					// The snapshot keeps only data: resource and tons, or technology and working
					// state; a broken slot keeps only its index.
					slotItem = new ResourceItem();
					((ResourceItem)slotItem).Resource = source.Resource;
					((ResourceItem)slotItem).Tons = source.Tons;
				}

				else if (technology != null)
				{
					slotItem = new TechnologyItem();
					((TechnologyItem)slotItem).IsWorking = technology.IsWorking;
					((TechnologyItem)slotItem).Technology = technology.Technology;
				}

				else if (broken != null)
				{
					slotItem = new BrokenSlotItem();
				}
				slotItem.IndexSlot = i;
				abandonedInfo.ListSlotItem.Add(slotItem);
			}
		}
	}

	/// <summary>
	/// If the player did not board, the abandoned ship's current items, including any transfers,
	/// are saved back to its record before the copy is destroyed.
	/// </summary>
	private void DestroyOtherSpaceShip()
	{
		if (!_takeOverTheShip)
		{
			CopySlotItemsToAbandonedSpaceShip(_otherSpaceShip);
		}
		// The children are detached first so the placeholder is empty at once, because Destroy is
		// deferred.
		ui.OtherSpaceShipPlaceHolder.DetachChildren();
		Destroy(_otherSpaceShip.gameObject);

		// Player SpaceShip
		_playerSpaceShip.transform.localScale = Vector3.one;
		// Undoes LoadView: restores full scale, the original parent, visibility and the saved
		// local position.
		_playerSpaceShip.ui.Cargo.localScale = Vector3.one;
		_playerSpaceShip.ui.Cargo.SetParent(_playerSpaceShip.transform);
		_playerSpaceShip.ui.Cargo.gameObject.SetActive(true);
		_playerSpaceShip.ui.Cargo.GetComponent<RectTransform>().localPosition = _previousCargoPosition;

		if (_takeOverTheShip)
			View.Instance.SpaceShipView.DestroySpaceShip(_otherSpaceShip.Type);

		// Removes the mini ship that was shown before boarding.
		if (_otherMiniSpaceShip != null)
			Destroy(_otherMiniSpaceShip.transform.parent.gameObject);
	}

	public void UnloadView()
	{
		DestroyOtherSpaceShip();
		// Points the current ship back to the main specs panel, which matters most after a
		// takeover, when LoadView never set this ship's panel.
		GameplayManager.Instance.Player.SpaceShip.ui.Specs = View.Instance.SpaceShipSpecsView.GetComponent<Specs>();
	}

	/// <summary>
	/// The first time the cargo is opened or the ship is boarded, a user-generated ship is removed
	/// from the cemetery entry at the current star.
	/// </summary>
	public void VisitUserGeneratedShip()
	{
		AbandonnedSpaceShipInfo abandonnedInfo = GameplayManager.Instance.Player.CurrentStar.GetSelectedInfo<AbandonnedSpaceShipInfo>();
		if (abandonnedInfo.IsUserGenerated)
		{
			CemeteryManager.Instance.RemoveDerivingSpaceShip(GameplayManager.Instance.Player.CurrentStar.Index);
		}
	}

	public void ShowCargo()
	{
		VisitUserGeneratedShip();
		// The Show and Hide triggers drive the view Animator and are paired with swapping which
		// button panel is visible.
		ui.Animator.SetTrigger("Show");

		_playerSpaceShip.ShowCargo();
		_otherSpaceShip.ShowCargo();

		ui.PanelButtons.Hide();
		ui.PanelCargoButtons.Show();

		View.Instance.MainView.HideButtons();
	}

	public void HideCargo()
	{
		ui.Animator.SetTrigger("Hide");

		_playerSpaceShip.HideCargo();
		_otherSpaceShip.HideCargo();

		ui.PanelButtons.Show();
		ui.PanelCargoButtons.Hide();

		View.Instance.MainView.ShowButtons();
	}

	public void ShowPopupBoard()
	{
		ui.PopupBoard.Show();
	}

	public void HidePopupBoard()
	{
		ui.PopupBoard.Hide();
	}

	public void DismantlePlayerSpaceShip()
	{
		DismantleSpaceShip(GameplayManager.Instance.Player.SpaceShip);
	}

	public void DismantleOtherSpaceShip()
	{
		DismantleSpaceShip(_otherSpaceShip);
	}

	private void DismantleSpaceShip(SpaceShip spaceShip)
	{
		// The destruction is wrapped in a delegate passed to the confirm popup, and the ship is
		// captured when this method is called.
		View.Instance.PopupConfirm.Show(delegate
		{
			List<TechnologyItem> technologies = spaceShip.GetTechnologies();
			foreach (TechnologyItem technology in technologies)
			{
				technology.Destroy(false);
			}
		});
	}

	public void TransferAllPlayerToOther()
	{
		TransferAll(GameplayManager.Instance.Player.SpaceShip, _otherSpaceShip);
	}

	public void TransferAllOtherToPlayer()
	{
		TransferAll(_otherSpaceShip, GameplayManager.Instance.Player.SpaceShip);
	}

	/// <summary>
	/// The move happens inside the confirm popup's delegate. AddResource returns the tons that did
	/// not fit: with 50 tons and room for 30, it returns 20 and the source shrinks to 20; with 0
	/// left over, the source item is destroyed.
	/// </summary>
	public void TransferAll(SpaceShip from, SpaceShip to)
	{
		View.Instance.PopupConfirm.Show(delegate
		{
			List<ResourceItem> resources = from.GetResources();
			foreach (ResourceItem resource in resources)
			{
				int remainingTons = to.AddResource(resource.Resource.Type, resource.Tons, false);
				if (remainingTons > 0)
				{
					resource.NewQuantity(remainingTons);
				}
				else
				{
					resource.Destroy();
				}

			}
		});
	}
	#endregion
}
