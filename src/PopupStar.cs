/*
 * Fills the star popup with what the ship's instruments can tell about the selected star. Show
 * stores whether the star is in telescope range and whether travel is allowed, then calls
 * base.Show. The LoadInfo override starts LoadInfoAsync, which reads those stored values to fill
 * the star type, interferometer, ansible, travel cost and travel button sections in that order.
 * The coroutine may wait frames for the star to finish initializing before reading its objects, so
 * later sections can be filled some frames after the first. Close clears the galaxy selection and
 * dots before hiding the popup.
 */
using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupStar : Popup
{
    public RectTransform TelescopPanel;
    public Text TextStarType;
	public RectTransform InterferometerPanel;
	public Text  InterferometerText;
	public Transform InterferometerLine;
	public List<RectTransform> IconInterferometerGas;
	public List<RectTransform> IconInterferometerRocky;
	public List<RectTransform> IconInterferometerGarden;
	public List<RectTransform> IconInterferometerAnomaly;
	public Text InterferometerTelescopeRequired;
	public Transform InterferometerGas;
	public Transform InterferometerRocky;
	public Transform InterferometerGarden;
	public Transform InterferometerAnomaly;
	public RectTransform AnsiblePanel;
     public Text TextAnsible;
	public Text TextFuel;
	public Text TextOxygen;
	public Transform OmegaTravel;
    public Transform InfosTravel;
	public RectTransform TravelButtonPanel;
    public UnityEngine.UI.VerticalLayoutGroup Layout;

	bool _isInTelescopeRange;
	
    bool _showTravelButton = true;
    bool _right = true;

    public void Show(bool showTravelButton, bool isInTelescopeRange)
    {
        // Awake is run again on each Show, before _animator is used below.
        Awake();
        _right = true;
		_isInTelescopeRange = isInTelescopeRange;


        // The debug flag turns the travel button on whatever the caller passed.
        if(DebugMode.Instance != null && DebugMode.Instance.TravelOutsideSpaceFolder)
        {
            _showTravelButton = true;
        }else{
            _showTravelButton = showTravelButton;
        }

		// An already visible popup gets a Hide trigger before it is shown again for the new star.
		if (IsVisible) {
			_animator.SetTrigger ("Hide");
		}
		
		base.Show();
        _animator.SetBool("Right", _right);
    }

    protected override void LoadInfo()
    {
        StartCoroutine(LoadInfoAsync());
    }

	IEnumerator LoadInfoAsync(){
		// The flag is set before the null check, so a popup with no selected star still counts as
		// loaded.
		_infoLoaded = true;
        //Text
        string textKey = string.Empty;
        Color color = RenderingReference.Instance.RenderingData.Green;
        if (GameplayManager.Instance.Player.SelectedStar == null)
            yield break;

        if (GameplayManager.Instance.Player.SpaceShip.HasWorkingTechnology(TechnologyType.Telescope) && _isInTelescopeRange)
        {
            textKey = GameplayManager.Instance.Player.SelectedStar.Type.ToString();
            // Lowercases the first letter of the enum name to form the text key, so a value
            // written Xyz becomes xyz; the name must be at least one character long.
            textKey = textKey.Substring(0, 1).ToLower() + textKey.Substring(1, textKey.Length-1);
        }
        else if (GameplayManager.Instance.Player.SpaceShip.HasWorkingTechnology(TechnologyType.Telescope))
        {
            // A working telescope with the star out of range gives grey text; without a working
            // telescope the key asks for one, in red.
            textKey = "outOfRange";
            color = RenderingReference.Instance.RenderingData.Grey;
        }
        else
        {
            textKey = "reqTel";
            color = RenderingReference.Instance.RenderingData.Red;
        }

        TextStarType.text = LanguageDictionary.Instance.GetInterfaceDesc(textKey);
        TextStarType.color = color;

		//Interferometer
		if (GameplayManager.Instance.Player.SpaceShip.HasWorkingTechnology(TechnologyType.Interferometer) && _isInTelescopeRange)
        {            
			// Counts appear only with a working interferometer and the star in range; the
			// coroutine waits a frame at a time until the star is initialized, since the counts
			// read its object list.
			while (!GameplayManager.Instance.Player.SelectedStar.IsInitializationFinished)
				yield return null;
       
			InterferometerPanel.gameObject.SetActive (true);
			InterferometerLine.gameObject.SetActive (true);
			InterferometerText.text = LanguageDictionary.Instance.GetInterfaceDesc ("planets");
			InterferometerText.color = RenderingReference.Instance.RenderingData.Green;
			
			// Planet counts also need a working telescope; without one the panel shows only the
			// telescope-required text.
			if(GameplayManager.Instance.Player.SpaceShip.HasWorkingTechnology(TechnologyType.Telescope)){
                InterferometerTelescopeRequired.gameObject.SetActive(false);
                InterferometerGas.gameObject.SetActive(true);
                InterferometerRocky.gameObject.SetActive(true);
                InterferometerGarden.gameObject.SetActive(true);
                InterferometerAnomaly.gameObject.SetActive(true);

				int countGasPlanet = GameplayManager.Instance.Player.SelectedStar.ListSpatialObjectInfos.FindAll (so => so.Type == SpatialObjectType.GasPlanet).Count;
				int countRockyPlanet = GameplayManager.Instance.Player.SelectedStar.ListSpatialObjectInfos.FindAll (so => so.Type == SpatialObjectType.TerrestrialPlanet).Count;
				int countGardenPlanet = GameplayManager.Instance.Player.SelectedStar.ListSpatialObjectInfos.FindAll (so => so.Type == SpatialObjectType.GardenPlanet).Count;
				// Abandoned ships and space stations both count as anomalies.
				int countAnomaly = GameplayManager.Instance.Player.SelectedStar.ListSpatialObjectInfos.FindAll (so => so.Type == SpatialObjectType.AbandonedSpaceShip || so.Type == SpatialObjectType.SpaceStation).Count;

				ShowInterferometerIndicator (countGasPlanet, IconInterferometerGas);
				ShowInterferometerIndicator (countRockyPlanet, IconInterferometerRocky);
				ShowInterferometerIndicator (countGardenPlanet, IconInterferometerGarden);
				ShowInterferometerIndicator (countAnomaly, IconInterferometerAnomaly);
			}else{
				InterferometerTelescopeRequired.gameObject.SetActive (true);
				InterferometerGas.gameObject.SetActive (false);
				InterferometerRocky.gameObject.SetActive (false);
				InterferometerGarden.gameObject.SetActive (false);
                InterferometerAnomaly.gameObject.SetActive(false);
            }
        }
        else if (GameplayManager.Instance.Player.SpaceShip.IsTechnologyBroken(TechnologyType.Interferometer))
        {
            // A broken interferometer keeps its panel visible to show the broken state, with the
            // line and icons hidden.
            InterferometerPanel.gameObject.SetActive(true);
            InterferometerLine.gameObject.SetActive(false);
            InterferometerTelescopeRequired.gameObject.SetActive(false);
			InterferometerText.text = LanguageDictionary.Instance.GetInterfaceDesc ("stateBroken");
			InterferometerText.color = RenderingReference.Instance.RenderingData.Red;
            InterferometerGas.gameObject.SetActive(false);
            InterferometerRocky.gameObject.SetActive(false);
            InterferometerGarden.gameObject.SetActive(false);
            InterferometerAnomaly.gameObject.SetActive(false);
        }
        else
        {
            // Any other case, including a working interferometer with the star out of range, hides
            // the panel.
            InterferometerPanel.gameObject.SetActive(false);
        }

        //Ansible
        if (GameplayManager.Instance.Player.SpaceShip.HasWorkingTechnology(TechnologyType.Ansible)){
			// Waits again because this branch can run without the interferometer branch having
			// waited.
			while (!GameplayManager.Instance.Player.SelectedStar.IsInitializationFinished)
				yield return null;

			AnsiblePanel.gameObject.SetActive (true);

			string textKeyAnsib = "noEnemies";
			Color colorText = RenderingReference.Instance.RenderingData.Green;
			if (GameplayManager.Instance.Player.SelectedStar.HasEnemies ()) {
				textKeyAnsib = "isEnemies";
				colorText = RenderingReference.Instance.RenderingData.Red;
			}
            TextAnsible.text = LanguageDictionary.Instance.GetInterfaceDesc(textKeyAnsib);
            TextAnsible.color = colorText;
        }
        else
        {
			AnsiblePanel.gameObject.SetActive(false);
        }

        //Omega
        OmegaTravel.gameObject.SetActive(GameplayManager.Instance.IsInBlackHoleMode);
        InfosTravel.gameObject.SetActive(!GameplayManager.Instance.IsInBlackHoleMode);

        if (!GameplayManager.Instance.IsInBlackHoleMode)
        {
            // The cost distance is the world distance between the current and selected stars
            // scaled by Constant.DistanceToFuel; it is only computed outside black hole mode,
            // where the fuel and oxygen infos are shown.
            float distance = Constant.DistanceToFuel * Vector3.Distance(GameplayManager.Instance.Player.CurrentStar.transform.position, GameplayManager.Instance.Player.SelectedStar.transform.position);

            TextFuel.text = GameplayManager.Instance.ComputeFuelConsumptionTravelToStar(distance).ToString();
            TextOxygen.text = GameplayManager.Instance.ComputeOxygenConsumptionTravelToStar(distance).ToString();
        }

		//Travel Button
		if (GameplayManager.Instance.IsInBlackHoleMode) {
			// In black hole mode the travel button follows telescope range rather than the value
			// passed to Show.
			TravelButtonPanel.gameObject.SetActive(_isInTelescopeRange);
		} else {
			TravelButtonPanel.gameObject.SetActive (_showTravelButton);
		}

        //Layout
        Layout.enabled = false;
        // Turning the layout group off and on makes it lay out again after the panels above were
        // shown or hidden.
        Layout.enabled = true;
    }

	/// <summary>
	/// Icon 0 means "none"; icons 1 to 3 show a count, so each list needs four entries and counts
	/// above 3 show three icons.
	/// </summary>
	void ShowInterferometerIndicator(int countPlanet, List<RectTransform> listIcons){
		listIcons [0].gameObject.SetActive (countPlanet == 0);
		int i=0;
		// i carries over into the second loop, so icons past the last shown one are hidden: a
		// count of 2 shows icons 1 and 2 and hides icon 3, and a count of 5 shows icons 1 to 3.
		for (i=1; i<=countPlanet && i<4; i++) {
			listIcons [i].gameObject.SetActive (true);
		}
		for (;i<4; i++) {
			listIcons [i].gameObject.SetActive (false);
		}
	}

	public void HideTravelButton(){
		TravelButtonPanel.gameObject.SetActive (false);
	}
	
	public void EndHideExtern(){
		// Gives outside callers access to EndHide from the base popup.
		base.EndHide ();
	}

    public void Close()
    {
		// Clears the galaxy selection and the dots before the popup itself starts hiding.
		GalaxyView.Instance.DeselectStar();
		GalaxyView.Instance.HideDots(false);
        base.Hide();
    }
}
