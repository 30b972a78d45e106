/*
 * Drives the spaceship screen: it shows the whole ship, shows only its cargo (with or without an
 * animated entrance) or hides the screen, and it handles what the player does with the selected
 * cargo resource item. The show and load methods call Start first, so the player's current ship is
 * read again before its UI is changed. CanMoveResourceItem is the shared lock. Opening a popup
 * sets it false, which disables the main view buttons, and dropping, splitting or deselecting sets
 * it back to true. The class also creates the full and mini models for a ship type and destroys a
 * model by type.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Model;
using Datas;

public class SpaceShipView : MonoBehaviour
{
	/// <summary>
	/// Set again on every OnEnable, so it refers to the most recently enabled instance.
	/// </summary>
	public static SpaceShipView Instance;

	[Serializable]
	public class UI
    {
		public PopupResourceItem PopupDrop;
		public PopupResourceItem PopupSplitOrDrop;
		public PopupSplit PopupSplit;
		public PopupRepairSlot PopupRepairSlot;
		public Specs Specs;
		public RectTransform BackButton;
		public Animator AnimatorSpaceShip;
		public Transform Maintenance;
		public Transform ButtonTechnology;
		public List<MaintenanceSlot> ListMaintenanceSlot;
		public Transform Models;
		public Text ScoreTitle;
		public Text Score;
	}

	public UI ui;
	public List<Transform> ListViewBackButton;
	public int CountInteractionZone;
	SpaceShip _currentSpaceShip;
	bool _canMoveResourceItem = true;

	/// <summary>
	/// The setter passes each assignment on to the main view: false disables its buttons and true
	/// enables them. It does this even when the value does not change.
	/// </summary>
	public bool CanMoveResourceItem
	{
		get
		{
			return _canMoveResourceItem;
		}
		set
		{
			_canMoveResourceItem = value;
			if(_canMoveResourceItem == false)
			{
				View.Instance.MainView.DisableButtons();
			}
			else
			{
				View.Instance.MainView.EnableButtons();
			}
		}
	}

	public void OnEnable()
	{
		Instance = this;
	}

	/// <summary>
	/// Unity calls this once on its own, but other methods call it again so that _currentSpaceShip
	/// follows whatever ship the player holds at that moment.
	/// </summary>
	void Start()
	{
		_currentSpaceShip = GameplayManager.Instance.Player.SpaceShip;
	}

	public void ShowOnlyCargoWithAnimation()
	{
		Start();
		gameObject.SetActive (true);
		_currentSpaceShip.ui.SpaceShipImage.gameObject.SetActive (false);
		View.Instance.SpaceShipPanelView.gameObject.SetActive (false);
		if(GameplayManager.IsMobile())
		{
			// Uses CargoScaleProbeMobile here, while LoadView uses CargoScaleMobile on mobile.
			// Both use CargoScalePC on PC.
			_currentSpaceShip.ui.Cargo.localScale = new Vector3(_currentSpaceShip.CargoScaleProbeMobile, _currentSpaceShip.CargoScaleProbeMobile);
		}
		else
		{
			_currentSpaceShip.ui.Cargo.localScale = new Vector3(_currentSpaceShip.CargoScalePC, _currentSpaceShip.CargoScalePC);
		}
        ui.AnimatorSpaceShip.Play("Show");
	}

	public void HideCargo()
	{
		ui.AnimatorSpaceShip.Play("Hide");
		// Invoke finds the method by its name as a string, so renaming HideSpaceShipView breaks
		// this without a compile error. The object stays active for one second after "Hide" starts
		// playing.
		Invoke("HideSpaceShipView", 1f);
	}

	public void HideSpaceShipView()
	{
		gameObject.SetActive (false);
	}

	public void ShowOnlyCargo()
	{
		Start();
		gameObject.SetActive (true);
		_currentSpaceShip.ui.SpaceShipImage.gameObject.SetActive (false);
		View.Instance.SpaceShipPanelView.gameObject.SetActive (false);
	}

	/// <summary>
	/// Does not activate this object itself; it only restores the ship image and panel and resets
	/// the animator to "Normal".
	/// </summary>
	public void Show()
	{
		Start();
		_currentSpaceShip.ui.SpaceShipImage.gameObject.SetActive (true);
		View.Instance.SpaceShipPanelView.gameObject.SetActive (true);
		ui.AnimatorSpaceShip.Play("Normal");
	}

	public void Hide()
	{
		gameObject.SetActive (false);
	}

	public void HideAllMaintenanceArrows()
	{
		foreach(MaintenanceSlot ms in ui.ListMaintenanceSlot)
		{
			ms.HideArrow();
		}
	}

	public void InvisibleAllMaintenanceArrows()
	{
		foreach(MaintenanceSlot ms in ui.ListMaintenanceSlot)
		{
			ms.InvisibleArrow();
		}
	}

	public void LoadView()
	{
		Start();
		InvisibleAllMaintenanceArrows();
		ui.Specs.InitSpecs(_currentSpaceShip);

		// The back button appears only when the previous view is in ListViewBackButton, and the
		// main buttons are hidden in that case.
		if(ListViewBackButton.Contains(View.Instance.PreviousView))
		{
			ui.BackButton.gameObject.SetActive(true);
			MainView.Instance.HideButtons();
		}
		else
		{
			ui.BackButton.gameObject.SetActive(false);
			MainView.Instance.ShowButtons();
		}

		if(GameplayManager.IsMobile())
		{
			_currentSpaceShip.ui.Cargo.localScale = new Vector3(_currentSpaceShip.CargoScaleMobile, _currentSpaceShip.CargoScaleMobile);
		}
		else
		{
			_currentSpaceShip.ui.Cargo.localScale = new Vector3(_currentSpaceShip.CargoScalePC, _currentSpaceShip.CargoScalePC);
		}

		foreach( MaintenanceSlot ms in ui.ListMaintenanceSlot )
		{
			// Collects the ship's maintenance entries whose Maintenance matches the resource of
			// this slot.
			List<ResourceMaintenance> listResourceMaintenance = GameplayManager.Instance.Player.SpaceShip.ListResourceMaintenance.FindAll( r => r.Maintenance == ms.SpaceShipResource);

			// On affiche autant d'icône de ressource de maintenance qu'il y en a dans la liste
			for(int i = 0; i < 2; i++)
			{
				// There are only two icon positions. A third matching entry is never shown. A Hide
				// entry at index 0 leaves icon 0 off, and the entry at index 1 does not move into
				// its place.
				if(i < listResourceMaintenance.Count && !listResourceMaintenance[i].Hide)
				{
					ms.ui.ResourceIcons[i].gameObject.SetActive(true);
					ms.ui.ResourceIcons[i].sprite = Data.Instance.Resources.Find(r => r.Type == listResourceMaintenance[i].Resource).IconMaintenance;
				}
				else
				{
					ms.ui.ResourceIcons[i].gameObject.SetActive(false);
				}
			}
		}

		// After a game over, the screen becomes a final score screen: the score is shown,
		// purchases and maintenance are hidden, items are locked and the galaxy is hidden.
		if(GameplayManager.Instance.Player.GameOver != GameOverType.None)
		{
			ui.Score.transform.parent.gameObject.SetActive(true);
			// The score comes from the PlayerPrefs key "CurrentScore", not from the player model.
			ui.Score.text = LanguageDictionary.Instance.GetInterfaceDesc("score", PlayerPrefs.GetInt("CurrentScore"));
			ui.ScoreTitle.text = GameplayManager.Instance.GetTitleScore();

			View.Instance.SpaceShipPanelView.gameObject.SetActive(true);
			ui.BackButton.gameObject.SetActive(true);
			ui.ButtonTechnology.gameObject.SetActive(false);
			ui.Maintenance.gameObject.SetActive(false); // On cache les MaintenanceSlot

			ui.Specs.transform.position = new Vector3(ui.Specs.transform.position.x, 0); // On recentre les specs, puisqu'on cache la zone d'achat de techno

			// On bloque les ressources
			View.Instance.SpaceShipView.CanMoveResourceItem = false;

			// Sets the state of the back button through MainView, after the lock above has
			// disabled the other buttons.
			MainView.Instance.ChangeButtonState(SpaceShipView.Instance.ui.BackButton, true);

			// On cache la galaxie
			View.Instance.GalaxyDots.gameObject.SetActive(false);
			View.Instance.GalaxyObjectives.gameObject.SetActive(false);
			View.Instance.GalaxyMoveable.gameObject.SetActive(false);
			View.Instance.GalaxyRange.gameObject.SetActive(false);
			View.Instance.GalaxyInput.gameObject.SetActive(false);
			View.Instance.GalaxyStars.gameObject.SetActive(false);
		}
	}

	public void DropResource()
	{
		// Releases the lock before the null check, so a popup that is closed with nothing selected
		// still re-enables the buttons.
		View.Instance.SpaceShipView.CanMoveResourceItem = true;

		if(GameplayManager.Instance.SelectedResourceItem == null)
		{
			return;
		}

		SoundReference.Instance.PlayProbe();

		// Throwing out a Human resource unlocks the JettisonHumans achievement.
		if(GameplayManager.Instance.SelectedResourceItem.Resource.Type == Assets.Code.Model.ResourceType.Human)
		{
			AchievementManager.Instance.UnlockAchievement(AchievementType.JettisonHumans);
		}

		GameplayManager.Instance.SelectedResourceItem.Destroy();
		GameplayManager.Instance.SelectedResourceItem = null;
		HideAllMaintenanceArrows();
	}

	public void SplitResource()
	{
		if(GameplayManager.Instance.SelectedResourceItem == null)
		{
			return;
		}

		// The new part goes into an empty slot of the same ship as the selected item. With no
		// empty slot nothing happens, and CanMoveResourceItem stays false from ShowPopupSplit.
		EmptySlot targetSlot = GameplayManager.Instance.SelectedResourceItem.ParentSlot.SpaceShip.GetEmptySlot();

		if(targetSlot != null)
		{
			// Création du split de ressource
			Transform splitItem = Instantiate(RenderingReference.Instance.RenderingData.PrefabResourceItem.Reference, targetSlot.transform.position, Quaternion.identity) as Transform;
			ResourceItem resourceSplitItem = splitItem.GetComponent<ResourceItem>();
			splitItem.SetParent(targetSlot.transform);

			// SetParent keeps the world transform by default, which can change the local scale, so
			// the scale is reset after parenting.
			splitItem.localScale = Vector3.one;

			// The new item receives RightPart and the original keeps LeftPart. For example, with
			// LeftPart 3 and RightPart 5 the selected item becomes 3 and a new item of 5 appears
			// in the empty slot.
			resourceSplitItem.Init(targetSlot, GameplayManager.Instance.SelectedResourceItem.Resource.Type, ui.PopupSplit.RightPart);
			GameplayManager.Instance.SelectedResourceItem.NewQuantity(ui.PopupSplit.LeftPart);

			GameplayManager.Instance.SelectedResourceItem.MoveToParent();
			GameplayManager.Instance.SelectedResourceItem = null;

			View.Instance.SpaceShipView.CanMoveResourceItem = true;
		}
	}

	public void ShowPopupDrop()
	{
		CanMoveResourceItem = false;
		ui.PopupDrop.Show();
	}

	public void ShowPopupSplit()
	{
		CanMoveResourceItem = false;
		ui.PopupSplit.Show();
	}

	public void ShowPopupSplitOrDrop()
	{
		CanMoveResourceItem = false;
		ui.PopupSplitOrDrop.Show();
	}

	/// <summary>
	/// Returns the selected item to its parent slot and clears its arrows and drop icon. The lock
	/// is released even when nothing was selected.
	/// </summary>
	public void DeselectResourceItem()
	{
		if(GameplayManager.Instance.SelectedResourceItem != null)
		{
			HideAllMaintenanceArrows();
			GameplayManager.Instance.SelectedResourceItem.HideDropIcon();
			GameplayManager.Instance.SelectedResourceItem.MoveToParent();
			GameplayManager.Instance.SelectedResourceItem = null;
		}
		View.Instance.SpaceShipView.CanMoveResourceItem = true;
	}

	public void RepairBrokenSlot()
	{
		GameplayManager.Instance.CurrentEmptySlot.SpaceShip.RepairSlot();
	}

	/// <summary>
	/// Both prefabs come from the data entry for spaceShipType. Parenting with false keeps each
	/// prefab's local transform under its new parent. The full model is returned and the mini model
	/// is passed out.
	/// </summary>
	public SpaceShip CreateSpaceShip(SpaceShipType spaceShipType, out SpaceShip miniSpaceShip)
	{
		Transform spaceshipModelToInstantiate = Data.Instance.SpaceShips.Find(s => s.Type == spaceShipType).PrefabSpaceShip.Reference;
		Transform miniSpaceshipModelToInstantiate = Data.Instance.SpaceShips.Find(s => s.Type == spaceShipType).PrefabMiniSpaceShip.Reference;

		Transform newSpaceShipInstance = Instantiate(spaceshipModelToInstantiate) as Transform;
		newSpaceShipInstance.SetParent(ui.Models, false);

		Transform newMiniSpaceShipInstance = Instantiate(miniSpaceshipModelToInstantiate) as Transform;
		newMiniSpaceShipInstance.SetParent(View.Instance.MiniSpaceShipView, false);

		miniSpaceShip = newMiniSpaceShipInstance.GetComponent<SpaceShip>();

		return newSpaceShipInstance.GetComponent<SpaceShip>();
	}

	public void DestroySpaceShip(SpaceShipType spaceShipType)
	{
		// Searches the children of View.Instance.SpaceShipModelsView rather than ui.Models. It
		// destroys only the first model of the matching type, and Destroy takes effect at the end
		// of the frame.
		for(int i = 0; i < View.Instance.SpaceShipModelsView.childCount; i++)
		{
			Transform child = View.Instance.SpaceShipModelsView.GetChild(i);

			SpaceShip spaceShip = child.GetComponent<SpaceShip>();

			if(spaceShip.Type == spaceShipType)
			{
				Destroy(spaceShip.gameObject);
				return;
			}
		}
	}

}
