/*
 * Builds a galaxy of star prefabs and nebula images and moves the star camera over it through
 * keyboard panning, dragging, pinching, the mouse wheel, eased scrolls towards a star or an
 * objective, and a timed zoom that also sets camera tilt, field of view and a vertical offset.
 * CreateGalaxy must run before InitGame, because InitGame takes the first created star as the
 * start and InitObjectivePosition indexes Stars to place the objectives. Update runs ScrollToStar,
 * Zoom and MoveGalaxyWithKeyboard every frame, and StartTimeScrollingToStar equal to -1 is the
 * idle state that the input handlers check before moving the camera. A journey goes
 * AbstractTravelToSelectesStar, ApplyAbstractTravelToSelectesStar, then ApplyTravelToSelectedStar,
 * either directly or through the warp zone view. That last step sets _isTravelling and the scroll
 * endpoints, and when the scroll ends ScrollToStar picks the follow-up view, saves and unlocks
 * achievements.
 */
using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;
using Assets.Code.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Shares one static Instance, set in OnEnable, so the last enabled GalaxyView is the one other
/// code reaches.
/// </summary>
public class GalaxyView : MonoBehaviour
{
    /// <summary>
    /// Scene references grouped for the inspector; of these, only StarShipAnimator is null-checked
    /// before use in this class.
    /// </summary>
    [System.Serializable]
    public class UI
    {
        public Transform CancelButton;
        public Animator Animator;
        public PopupStar PopupStar;
        public Animator StarShipAnimator;
        public Animator GalaxyAnimator;
        public ManualAndAutoRotate SkySphereRotation;
        public Transform GreenArrow;
        public Transform BlueArrow;
        public Transform YellowArrow;
        public ViewConfiguration ViewConfiguration;
    }
    public UI ui;

    /// <summary>
    /// Camera tilt in degrees at full zoom-out; Zoom blends from ZoomInAngle to this by the zoom
    /// height fraction.
    /// </summary>
    public float ZoomOutAngle;
    [Header("Camera")]

    public float CameraZomOut = -1000f;
    /// <summary>
    /// Camera z when fully zoomed in, and the upper clamp for every zoom target; camera z is
    /// negative, and more negative means farther from the stars.
    /// </summary>
    public float CameraZoomIn = -200f;

    /// <summary>
    /// Change of camera z per unit of scrollDelta.y: at z -400, a scroll of 1 aims at 1600, which
    /// the clamp in OnScroll cuts to CameraZoomIn.
    /// </summary>
    public float WheelZoom = 2000f;
    /// <summary>
    /// Field of view given to CameraSpace at the farthest allowed z; FOVZoomIn is the value at
    /// CameraZoomIn, and Zoom interpolates linearly between them.
    /// </summary>
    public float FOVZoomOut = 70f;
    public float FOVZoomIn = 40f;

    /// <summary>
    /// Seconds of zoom tween per unit of change in |z|: with 0.1, going from -200 to -600 lasts 40
    /// seconds.
    /// </summary>
    public float ZoomSpeed = 0.1f;

    /// <summary>
    /// Camera tilt in degrees at CameraZoomIn.
    /// </summary>
    public float ZoomInAngle = -15f;
    /// <summary>
    /// Evaluated at the zoom height fraction to get a vertical camera offset; the same offset is
    /// added to scroll targets so a target star stays framed at any zoom.
    /// </summary>
    public AnimationCurve CameraZoomTranslation;

    /// <summary>
    /// Change in distance between two touches, in screen pixels, that triggers a pinch zoom step in
    /// OnDrag.
    /// </summary>
    public float DistancePinchToZoom = 20;

    [Header("Répartition des étoiles")]
    public int CountStar = 250;
    /// <summary>
    /// Length of the random step used while the loop counter is at most 10; after that the length
    /// is AmplitudeAfterTen + i * Spreading, for example 80 + 12 * 0.2 = 82.4 at i = 12.
    /// </summary>
    public float Amplitude = 80f;
    public float AmplitudeAfterTen = 80f;

    public float Spreading = 0.2f;

    [Space(10)]
    public float RatioStarSizeDiscovered = 0.02f;
    public float RatioStarSizeUnDiscovered = 0.02f;

    /// <summary>
    /// Scroll speed in units per second: a scroll lasts distance / speed, so 300 units at speed
    /// 1000 takes 0.3 seconds.
    /// </summary>
    public float SpeedScrollingToStar = 1f;
    /// <summary>
    /// Used whenever _isScrollingToObjective is set, which covers every objective trip started by
    /// TravellingToObjective, not only the red one.
    /// </summary>
    public float SpeedScrollingRedObjective = 1000f;

    public float FuelConsumptionRatio = 10;
    public float OxygenConsumptionRatio = 50;

    /// <summary>
    /// Units per frame at full axis input; Update applies it without Time.deltaTime, so the speed
    /// depends on frame rate.
    /// </summary>
    public float SpeedScrollingWithKeyboard = 10f;

    /// <summary>
    /// On mobile the star's RectTransform size, and so its clickable area, is multiplied by this;
    /// the sprite scale is left as is.
    /// </summary>
    public float ScaleHitboxStar = 1.5f;

    /// <summary>
    /// Stars in creation order; the objective positions from GameplayManager index this list
    /// directly.
    /// </summary>
    public List<Star> Stars = new List<Star>();
    public static GalaxyView Instance;

    /// <summary>
    /// True from the start of a journey or warp until ScrollToStar completes it; it blocks
    /// OnPointerDown, keeps the selection, and makes the galaxy layers follow the camera.
    /// </summary>
    private bool _isTravelling = false;
    /// <summary>
    /// Set only by WarpToStarStart and cleared when the journey ends; it selects the warp branch in
    /// ScrollToStar.
    /// </summary>
    private bool _isWarped = false;

    [HideInInspector]
    public float StartTimeScrollingToStar = -1f;
    private Vector3 _scrollingPositionStart = Vector3.zero;
    private Vector3 _scrollingPositionEnd = Vector3.zero;

    /// <summary>
    /// Camera position captured when a press starts; Vector3.zero means not captured yet, and
    /// OnDrag then captures it on the first drag.
    /// </summary>
    private Vector3 _initialGalaxyPosition = Vector3.zero;

    /// <summary>
    /// Pool of dots; CreateDots reuses any dot in the Invisible state before instantiating another.
    /// </summary>
    private List<Dot> _listDotCache = new List<Dot>();

    private Vector3 _firstStarPosition = Vector3.zero;
    private bool _isScrollingToObjective = false;

    /// <summary>
    /// The four zoom fields describe one tween from _startValueZoom to _endValueZoom between the
    /// two times; float.MinValue leaves _endTimeZoom in the past, so Zoom does nothing until a zoom
    /// is requested.
    /// </summary>
    private float _startTimeZoom = float.MinValue;
    private float _endTimeZoom = float.MinValue;
    private float _startValueZoom = float.MinValue;
    private float _endValueZoom = float.MinValue;

    /// <summary>
    /// Toggled only through SetZoom by a double tap or a pinch; OnScroll changes the zoom without
    /// updating it.
    /// </summary>
    private bool _isZoomed = true;

    /// <summary>
    /// Release time of the last pointer with id 0, used for the 0.3 second double-tap window.
    /// </summary>
    private float _lastTimeClick = float.MinValue;

    /// <summary>
    /// Set at the end of InitGame; LoadView only reclamps the zoom and shows the buttons after
    /// this.
    /// </summary>
    private bool _isInitialized = false;

    /// <summary>
    /// Touch id and last position of each finger currently down on mobile; the pinch uses the first
    /// two entries.
    /// </summary>
    private List<Tuple<int, Vector2>> _pointers = new List<Tuple<int, Vector2>>();

    /// <summary>
    /// Finger distance that pinch changes are measured from; it is reset after each zoom step and
    /// whenever the finger count changes to two.
    /// </summary>
    private float _initialDistancePinch = 0;
    /// <summary>
    /// Farthest camera z currently allowed, from ComputeMaxZoomOut; being a Max with CameraZomOut,
    /// it is never farther than CameraZomOut.
    /// </summary>
    private float _minCameraZoomOut = 0;

    /// <summary>
    /// Zoom height fraction, 0 at CameraZoomIn and 1 at _minCameraZoomOut, whose curve offset is
    /// currently applied to the camera y; Zoom removes that offset before adding the new one.
    /// </summary>
    private float _lastPercentHeight;

    public void OnEnable()
    {
        Instance = this;
    }

    /// <summary>
    /// Zoom runs after the scroll so its y offset and its clamp apply to the position the scroll
    /// set this frame.
    /// </summary>
    private void Update()
    {
        ScrollToStar();
        Zoom();
        MoveGalaxyWithKeyboard();
    }

    private void MoveGalaxyWithKeyboard()
    {
        // Keyboard panning is ignored while a scroll runs, while the player has neither range, and
        // during the tutorial.
        if (StartTimeScrollingToStar == -1)
        {
            if (GameplayManager.Instance.Player.TelescopeRange > 0 || GameplayManager.Instance.Player.SpaceFolderRange > 0)
            {
                if (!GameplayManager.Instance.Player.IsPlayingTutorial)
                {
                    var horizontal = Input.GetAxis("Horizontal");
                    var vertical = Input.GetAxis("Vertical");
                    if (horizontal != 0 || vertical != 0)
                    {
                        Vector3 deltaPosition = new Vector3(horizontal * SpeedScrollingWithKeyboard, vertical * SpeedScrollingWithKeyboard, 0);
                        // Adding to a Vector3 and storing into a Vector2 drops z; the camera z is
                        // put back when the position is written.
                        Vector2 position = View.Instance.CameraStars.transform.position + deltaPosition;
                        // The clamp is skipped only when a DebugMode exists with ClampGalaxy off.
                        if (DebugMode.Instance == null || DebugMode.Instance.ClampGalaxy)
                        {
                            CanMoveInsideTelescope(ref position);
                        }

                        View.Instance.CameraStars.transform.position = new Vector3(position.x, position.y, View.Instance.CameraStars.transform.position.z);
                        // GalaxyInput follows the camera so the input area stays under the view.
                        View.Instance.GalaxyInput.anchoredPosition = View.Instance.CameraStars.transform.position;
                    }
                }
            }

        }
    }

    /// <summary>
    /// Walks a point from the origin: each step draws an offset of length amplitude whose x is 90
    /// to 100% of it, so y = sqrt(a² - x²) is at most about 0.44a; with a = 80 and x = 76, y ≈
    /// 25.0. Six stars are placed at the offset, its mirror (y, x) and at 4 and 8 times x along
    /// each axis, then the walker moves by the offset or its mirror at random.
    /// </summary>
    public void CreateGalaxy()
    {
        float amplitude = Amplitude;

        Vector2 initialPosition = Vector2.zero;

        int index = 0;
        CreateSolarSystem(initialPosition.x, initialPosition.y, ref index);

        for (int i = 0; i < CountStar; i += 6)
        {
            if (i > 10)
            {
                amplitude = AmplitudeAfterTen + i * Spreading;
            }
            float x = amplitude * Dice.Range(0.9f, 1f);
            Vector2 offset = new Vector2(x, Mathf.Sqrt(amplitude * amplitude - x * x));

            CreateSolarSystem(initialPosition.x + offset.x, initialPosition.y + offset.y, ref index);
            CreateSolarSystem(initialPosition.x + offset.y, initialPosition.y + offset.x, ref index);

            CreateSolarSystem(initialPosition.x + 4 * offset.x, initialPosition.y + offset.y, ref index);
            CreateSolarSystem(initialPosition.x + offset.y, initialPosition.y + 4 * offset.x, ref index);

            CreateSolarSystem(initialPosition.x + 8 * offset.x, initialPosition.y + offset.y, ref index);
            CreateSolarSystem(initialPosition.x + offset.y, initialPosition.y + 8 * offset.x, ref index);

            if (Dice.Range(0f, 1f) < 0.5f)
            {
                initialPosition += offset;
            }
            else
            {
                initialPosition += new Vector2(offset.y, offset.x);
            }
        }

        // The last two stars are placed relative to the star at PositionYellowObjective - 2; y is
        // negated back because CreateSolarSystem flips the sign of y when placing a star.
        initialPosition = Stars[GameplayManager.Instance.PositionYellowObjective - 2].RectTransform.anchoredPosition;
        CreateSolarSystem(initialPosition.x + GameplayManager.Instance.DistanceYellowObjectiveBlackStar.x, -initialPosition.y + GameplayManager.Instance.DistanceYellowObjectiveBlackStar.y, ref index);
        CreateSolarSystem(initialPosition.x + GameplayManager.Instance.DistanceYellowObjective.x, -initialPosition.y + GameplayManager.Instance.DistanceYellowObjective.y, ref index);
    }

    /// <summary>
    /// Chooses a solar system type for the index, then builds the star and advances indexStar only
    /// when a star is actually created.
    /// </summary>
    private void CreateSolarSystem(float x, float y, ref int indexStar)
    {
        SolarSystem solarSystem = null;

        // Fixed indices force fixed types: index 0 is the starting red dwarf and indices 1 and 2
        // are yellow dwarfs. The final two calls in CreateGalaxy land on the indices CountStar + 3
        // (the black star) and CountStar + 4 (the yellow objective).
        if (indexStar == 0)
        {
            solarSystem = Data.Instance.SolarSystems.Find(ss => ss.Type == SolarSystemType.RedDwarf);
        }
        else if (indexStar == 1 || indexStar == 2 || indexStar == CountStar + 4)
        {
            solarSystem = Data.Instance.SolarSystems.Find(ss => ss.Type == SolarSystemType.YellowDwarf);
        }
        else if (indexStar == CountStar + 3)
        {
            solarSystem = Data.Instance.SolarSystems.Find(ss => ss.Type == SolarSystemType.BlackHole);
        }
        else
        {
            // Because a chosen system already satisfies random <= Probability, the second test
            // never replaces it, so the first system in list order whose Probability is at least
            // the roll is taken: with 30, 60, 100 in that order, a roll of 45 picks the 60 entry.
            float random = Dice.Range(0f, 100f);
            foreach (SolarSystem ss in Data.Instance.SolarSystems)
            {
                if (random <= ss.Probability)
                {
                    if (solarSystem == null || random > solarSystem.Probability)
                    {
                        solarSystem = ss;
                    }
                }
            }
            // This debug switch turns every randomly typed star into a black hole; the fixed
            // indices above keep their types.
            if (DebugMode.Instance != null && DebugMode.Instance.BlackHoleInAllSystem)
            {
                solarSystem = Data.Instance.SolarSystems.Find(ss => ss.Type == SolarSystemType.BlackHole);
            }
        }

        // A rolled black hole is never instantiated and does not advance indexStar, so the next
        // created star reuses the same index. Only the black star at CountStar + 3 is built.
        if (solarSystem.Type != SolarSystemType.BlackHole || indexStar == CountStar + 3)
        {
            // y is negated on placement, so the walk in CreateGalaxy grows downward on screen.
            Transform star = Instantiate(RenderingReference.Instance.RenderingData.PrefabStar.Reference, new Vector3(x, -y, 0) - _firstStarPosition, Quaternion.identity) as Transform;
            Star starScript = star.gameObject.GetComponent<Star>();

            Stars.Add(starScript);

            // With worldPositionStays false the spawn position becomes the local position under
            // GalaxyStars.
            star.SetParent(View.Instance.GalaxyStars, false);
            starScript.Type = solarSystem.Type;
            starScript.Index = indexStar;
            ++indexStar;

            // Size is drawn between the system's StarSizeMin and StarSizeMax and later drives the
            // sprite scale.
            starScript.StarSize = Dice.Range(solarSystem.StarSizeMin, solarSystem.StarSizeMax);

            if (GameplayManager.IsMobile())
            {
                starScript.RectTransform.sizeDelta *= ScaleHitboxStar;
            }

            starScript.Sprite.transform.localScale = Vector3.one * starScript.StarSize * RatioStarSizeUnDiscovered;
        }
    }

    /// <summary>
    /// Fills Layer1 and Layer2 under CanvasStars; each layer's images run along a diagonal,
    /// SpaceBetweenNebula apart, with one random shift per image along that same diagonal.
    /// </summary>
    private void CreateNebulas()
    {
        for (int i = 1; i < 3; i++)
        {
            Transform layerTransform = View.Instance.CanvasStars.transform.Find("Layers").Find("Layer" + i);

            // Find runs immediately, so the lambda sees the current layer number.
            NebularLayer nebularlayer = Data.Instance.Nebulas.Find(n => n.LayerID == i);
            for (int j = 0; j < nebularlayer.CountInLayer; ++j)
            {
                float decalageX = j * nebularlayer.SpaceBetweenNebula;
                float decalageY = j * -nebularlayer.SpaceBetweenNebula;

                var dispersion = Dice.Range(-nebularlayer.Dispersion, nebularlayer.Dispersion);
                decalageX += dispersion;
                decalageY -= dispersion;

                var imageObject = new GameObject("NebulaImage");
                var image = imageObject.AddComponent<RawImage>();

                // Gradient position grows with the image's place in the layer: j = 3 gives 0.5 ±
                // 0.1.
                var colorAlpha = j / 6f + Dice.Range(-0.1f, 0.1f);
                var indexTexture = Dice.Range(0, nebularlayer.Textures.Count);

                image.texture = nebularlayer.Textures[indexTexture];
                image.color = nebularlayer.Color.Evaluate(colorAlpha);
                image.material = nebularlayer.Material;

                // Size, rotation and localPosition are all set after parenting, so they end up as
                // values relative to the layer.
                imageObject.transform.SetParent(layerTransform);
                var rectTransform = imageObject.GetComponent<RectTransform>();

                var sizeNebula = Dice.Range(nebularlayer.SizeMin, nebularlayer.SizeMax);
                rectTransform.sizeDelta = new Vector2(sizeNebula, sizeNebula);
                // Random spin about z between 130 and 350 degrees.
                rectTransform.rotation = Quaternion.Euler(0, 0, Dice.Range(130f, 350f));
                rectTransform.localPosition = new Vector3(decalageX, decalageY, 0);
            }
        }
    }

    /// <summary>
    /// Sets up the start star, the nebulas, the player and the objectives, then normalises the
    /// zoom; it needs CreateGalaxy to have filled GalaxyStars first.
    /// </summary>
    public void InitGame()
    {
        var star = View.Instance.GalaxyStars.GetComponentsInChildren<Star>()[0];
        if (!GameplayManager.Instance.Player.IsLoadingGame)
        {
            GameplayManager.Instance.Player.CurrentStar = star;
        }
        star.Index = 0;
        star.IsExplored = true;
        star.ShowStarSprite();

        // The flag is cleared right before CreateSolarSystem so the star is built as if it were
        // new, also when a save is loaded.
        star.IsInitialized = false;
        star.CreateSolarSystem();

        if (GameplayManager.Instance.Player.IsLoadingGame)
        {
            View.Instance.MainView.ShowButtons();
            ShowRangeIcon();
        }

        CreateNebulas();

        // Player.Init runs before InitObjectivePosition, which reads flags on the player to decide
        // which arrows to show.
        GameplayManager.Instance.Player.Init();

        InitObjectivePosition();

        // With a null event the scroll amount is 0, so this only recomputes the farthest zoom and
        // eases z back into range; when the opening objective scroll has started,
        // StartTimeScrollingToStar is no longer -1 and the call returns at once.
        OnScroll(null);

        // Set last, so LoadView treats the view as ready only after the objectives are placed.
        _isInitialized = true;
    }

    /// <summary>
    /// Debug switches first move objectives onto low star indices; then each objective star is
    /// flagged, given a fixed type, and the matching marker is moved onto it. Arrows are shown for
    /// events the player has already seen, and on a new game the camera flies from the red
    /// objective back to its current place.
    /// </summary>
    private void InitObjectivePosition()
    {
        if (DebugMode.Instance != null && DebugMode.Instance.NearGreenObjective)
        {
            GameplayManager.Instance.PositionGreenObjective = 4;
        }

        if (DebugMode.Instance != null && DebugMode.Instance.NearBlueObjective)
        {
            GameplayManager.Instance.PositionBlueObjective = 3;
        }

        if (DebugMode.Instance != null && DebugMode.Instance.NearRedObjective)
        {
            GameplayManager.Instance.PositionRedObjective = 6;
        }

        if (DebugMode.Instance != null && DebugMode.Instance.NearYellowObjective)
        {
            GameplayManager.Instance.PositionYellowObjective = 2;
        }

        // The indices must be valid for Stars, so CreateGalaxy has to have produced at least that
        // many stars.
        var starblue = Stars[GameplayManager.Instance.PositionBlueObjective];
        starblue.IsBlueObjective = true;
        starblue.Type = SolarSystemType.NeutronStar;
        View.Instance.BlueObjective.anchoredPosition = starblue.GetComponent<RectTransform>().anchoredPosition;

        if (GameplayManager.Instance.Player.IsFirstContactBlueViewed)
        {
            ui.BlueArrow.gameObject.SetActive(true);
        }

        var stargreen = Stars[GameplayManager.Instance.PositionGreenObjective];
        stargreen.IsGreenObjective = true;
        stargreen.Type = SolarSystemType.YellowDwarf;
        View.Instance.GreenObjective.anchoredPosition = stargreen.GetComponent<RectTransform>().anchoredPosition;

        if (GameplayManager.Instance.Player.IsNightBeaconGreenViewed)
        {
            ui.GreenArrow.gameObject.SetActive(true);
        }

        var starred = Stars[GameplayManager.Instance.PositionRedObjective];
        starred.IsRedObjective = true;
        starred.Type = SolarSystemType.RedDwarf;
        View.Instance.RedObjective.anchoredPosition = starred.GetComponent<RectTransform>().anchoredPosition;

        var staryellow = Stars[GameplayManager.Instance.PositionYellowObjective];
        staryellow.IsYellowObjective = true;
        staryellow.Type = SolarSystemType.YellowDwarf;
        View.Instance.YellowObjective.anchoredPosition = staryellow.GetComponent<RectTransform>().anchoredPosition;

        if (GameplayManager.Instance.Player.IsSOSYellowViewed)
        {
            ui.YellowArrow.gameObject.SetActive(true);
        }

        if (DebugMode.Instance == null || DebugMode.Instance.ShowTravellingObjective)
        {
            if (!GameplayManager.Instance.Player.IsLoadingGame)
            {
                TravellingToObjective(View.Instance.RedObjective);
            }
        }
    }

    /// <summary>
    /// Starts an objective trip with the UI hidden: the camera begins at the objective and, after
    /// the 2 second hold, eases back to where it is now at SpeedScrollingRedObjective.
    /// </summary>
    private void TravellingToObjective(Transform objective)
    {
        HideRanges();
        HideRangeIcon();

        MainView.Instance.HideButtons();

        _isScrollingToObjective = true;

        StartTimeScrollingToStar = Time.time + 2f;
        _scrollingPositionStart = objective.position;
        _scrollingPositionEnd = new Vector3(View.Instance.CameraStars.transform.position.x, View.Instance.CameraStars.transform.position.y, 0);

        // The start gets the current zoom offset; the end only gets it for the red objective,
        // whose trip starts from a camera placed without it.
        _scrollingPositionStart += new Vector3(0, CameraZoomTranslation.Evaluate(_lastPercentHeight), 0);

        if(objective == View.Instance.RedObjective)
        {
            _scrollingPositionEnd += new Vector3(0, CameraZoomTranslation.Evaluate(_lastPercentHeight), 0);
        }
    }

    /// <summary>
    /// Replaces any old trail with dots from the current star to the new target after setting up a
    /// camera scroll to it.
    /// </summary>
    public void ScrollToStarStart(Star star)
    {
        HideDots();
        ComputeTravelPositions(star);
        CreateDots();
    }

    /// <summary>
    /// Starts a warp: no dots are drawn, and ScrollToStar later takes its warp branch because
    /// _isWarped is set.
    /// </summary>
    public void WarpToStarStart(Star star)
    {
        HideDots();

        _isTravelling = true;
        _isWarped = true;

        _initialGalaxyPosition = Vector3.zero;
        ComputeTravelPositions(star);
    }

    /// <summary>
    /// Sets up a scroll from the camera's local position to the star. Without a telescope and
    /// outside a journey the end equals the start, so the distance is 0 and ScrollToStar finishes
    /// on the next frame. Otherwise the zoom offset is added, and only non-travel scrolls are
    /// clamped inside the telescope shape.
    /// </summary>
    private void ComputeTravelPositions(Star star)
    {
        StartTimeScrollingToStar = Time.time;
        _scrollingPositionStart = new Vector3(View.Instance.CameraStars.transform.localPosition.x, View.Instance.CameraStars.transform.localPosition.y, 0);
        _scrollingPositionEnd = star.transform.localPosition;

        if (!_isTravelling && GameplayManager.Instance.Player.TelescopeRange == 0)
        {
            _scrollingPositionEnd = _scrollingPositionStart;
        }

        if (_isTravelling || GameplayManager.Instance.Player.TelescopeRange != 0)
        {
            var offsetCameraPosition = new Vector3(0, CameraZoomTranslation.Evaluate(_lastPercentHeight), 0);
            _scrollingPositionEnd += offsetCameraPosition;
        }

        if (!_isTravelling && GameplayManager.Instance.Player.TelescopeRange != 0)
        {
            var endpoint = _scrollingPositionEnd.ToVector2();
            CanMoveInsideTelescope(ref endpoint);
            _scrollingPositionEnd = new Vector3(endpoint.x, endpoint.y, _scrollingPositionEnd.z);
        }
    }

    /// <summary>
    /// In black hole mode the trip costs nothing; otherwise fuel and oxygen are priced from the
    /// scaled distance, and if either exceeds the stock, ApplyAbstractTravelToSelectesStar is
    /// handed to ShowPopupLastChance instead of running now.
    /// </summary>
    public void AbstractTravelToSelectesStar()
    {
        if (GameplayManager.Instance.IsInBlackHoleMode)
        {
            ApplyAbstractTravelToSelectesStar(false);
        }
        else
        {
            float distance = Constant.DistanceToFuel * Vector3.Distance(GameplayManager.Instance.Player.CurrentStar.transform.position, GameplayManager.Instance.Player.SelectedStar.transform.position);
            int consumptionFuel = GameplayManager.Instance.ComputeFuelConsumptionTravelToStar(distance);
            int consumptionOxygen = GameplayManager.Instance.ComputeOxygenConsumptionTravelToStar(distance);
            
            if (consumptionFuel > GameplayManager.Instance.Player.Fuel || consumptionOxygen > GameplayManager.Instance.Player.Oxygen)
            {
                GameplayManager.Instance.ShowPopupLastChance(ApplyAbstractTravelToSelectesStar);
            }
            else
            {
                ApplyAbstractTravelToSelectesStar(true);
            }
        }
    }

    /// <summary>
    /// Leaves black hole mode, then either opens the warp zone view with the consume flag stored on
    /// it or, when travel animations are skipped, travels at once.
    /// </summary>
    public void ApplyAbstractTravelToSelectesStar(bool consumeResource)
    {
        if (GameplayManager.Instance.IsInBlackHoleMode)
        {
            GameplayManager.Instance.IsInBlackHoleMode = false;
        }

        if (!GameplayManager.Instance.Parameters.SkipTravelAnimation)
        {
            View.Instance.WarpZone.ConsumeResource = consumeResource;
            View.Instance.WarpZone.GetComponent<ViewConfiguration>().ChangeView();
        }
        else
        {
            ApplyTravelToSelectedStar(consumeResource);
        }
    }

    /// <summary>
    /// Moves the player to SelectedStar. The cost and the galaxy placement use the old CurrentStar,
    /// so everything before the CurrentStar assignment must stay ahead of it.
    /// </summary>
    public void ApplyTravelToSelectedStar(bool consumeResources)
    {
        GameplayManager.Instance.Player.SelectedSpatialObjectInfo = null;
        GameplayManager.Instance.Player.IndexOrbitSpatialObject = -1;

        if (consumeResources)
        {
            // The same formula as in AbstractTravelToSelectesStar, so the charge matches the
            // amounts checked there.
            float distance = Constant.DistanceToFuel * Vector3.Distance(GameplayManager.Instance.Player.CurrentStar.transform.position, GameplayManager.Instance.Player.SelectedStar.transform.position);
            int consumptionFuel = GameplayManager.Instance.ComputeFuelConsumptionTravelToStar(distance);
            int consumptionOxygen = GameplayManager.Instance.ComputeOxygenConsumptionTravelToStar(distance);

            GameplayManager.Instance.ChangeFuel(-consumptionFuel, consumptionFuel, true);
            GameplayManager.Instance.ChangeOxygen(-consumptionOxygen, consumptionOxygen, true);
        }

        // Resource amounts on the planets of the star being left go back to InitialTons.
        foreach (var spatialObjectInfo in GameplayManager.Instance.Player.CurrentStar.ListSpatialObjectInfos)
        {
            var planet = spatialObjectInfo as IHasResources;
            if(planet != null)
            {
                foreach (var resourceQuantity in planet.ListResourceQuantity)
                {
                    resourceQuantity.Tons = resourceQuantity.InitialTons;
                }
            }
        }

        _isTravelling = true;
        // The galaxy layers are shifted so the departing star sits at the origin, and the camera
        // is put on it with the zoom offset and its current z.
        View.Instance.GalaxyMoveable.position = -GameplayManager.Instance.Player.CurrentStar.transform.localPosition;
        View.Instance.GalaxyRange.position = View.Instance.GalaxyMoveable.position;

        View.Instance.CameraStars.transform.position = GameplayManager.Instance.Player.CurrentStar.transform.localPosition + new Vector3(0, CameraZoomTranslation.Evaluate(_lastPercentHeight), View.Instance.CameraStars.transform.position.z);

        // _isTravelling is already true here, so the end gets the zoom offset and is not clamped.
        ComputeTravelPositions(GameplayManager.Instance.Player.SelectedStar);
        View.Instance.SelectedStarAnimator.SetBool("Selected", false);
        GameplayManager.Instance.Player.SelectedStar.ShowStarSprite();
        GameplayManager.Instance.Player.CurrentStar = GameplayManager.Instance.Player.SelectedStar;
        HideRanges();
        // inverseConsumption reverses the order numbers the dots receive as they hide.
        HideDots(true);
    }

    /// <summary>
    /// Advances the running scroll. Progress is elapsed time over distance / speed: 300 units at
    /// speed 1000 last 0.3 seconds, so 0.15 seconds in gives 0.5 before easing. During a journey
    /// the galaxy layers follow the same path, and on completion the follow-up for the arrival is
    /// chosen.
    /// </summary>
    public void ScrollToStar()
    {
        if (StartTimeScrollingToStar > 0)
        {
            float progress = 1;
            float distanceToProgress = Vector3.Distance(_scrollingPositionStart, _scrollingPositionEnd);
            // For a zero-length scroll progress stays 1 and the completion below runs at once.
            if (distanceToProgress > float.Epsilon)
            {
                var speed = _isScrollingToObjective ? SpeedScrollingRedObjective : SpeedScrollingToStar;
                progress = (Time.time - StartTimeScrollingToStar) / (distanceToProgress / speed);
                progress = Mathf.Clamp(progress, 0, 1);
                if (progress == float.NaN)
                {
                    progress = 0;
                }

                progress = MathOutThere.EaseInOutSin(progress);
                View.Instance.CameraStars.transform.localPosition = Vector3.Lerp(_scrollingPositionStart, _scrollingPositionEnd, progress) + new Vector3(0, 0, View.Instance.CameraStars.transform.position.z);
                View.Instance.GalaxyInput.anchoredPosition = View.Instance.CameraStars.transform.position;
                if (_isTravelling)
                {
                    Vector3 offsetCameraPosition = new Vector3(0, CameraZoomTranslation.Evaluate(_lastPercentHeight), 0);
                    // The galaxy layers move with the camera minus the zoom offset, so the ship
                    // appears to travel across the stars.
                    View.Instance.GalaxyMoveable.localPosition = Vector3.Lerp(_scrollingPositionStart, _scrollingPositionEnd, progress) - offsetCameraPosition;
                    GameplayManager.Instance.Player.SelectedStar.SetPositionSelectStarRing();
                    View.Instance.GalaxyRange.localPosition = View.Instance.GalaxyMoveable.localPosition;
                    // The inverted-colour layer is kept 50 units behind in z.
                    View.Instance.GalaxyInvertColor.localPosition = View.Instance.GalaxyMoveable.localPosition + new Vector3(0, 0, 50);
                }
            }

            if (progress == 1)
            {
                // Back to idle, which unblocks keyboard, drag and scroll input.
                StartTimeScrollingToStar = -1;

                if (_isScrollingToObjective)
                {
                    _isScrollingToObjective = false;

                    MainView.Instance.ShowButtons();
                    ShowRanges();
                    ShowRangeIcon();
                    if (TutorialView.Instance != null)
                    {
                        // Objective scrolls alone advance the tutorial with 21; every finished
                        // scroll below tries 40.
                        TutorialView.Instance.NextStep(21);
                    }
                }

                if (TutorialView.Instance != null)
                {
                    TutorialView.Instance.NextStep(40);
                }

                if (_isTravelling)
                {
                    _scrollingPositionStart = GameplayManager.Instance.Player.CurrentStarPosition;
                    _isTravelling = false;

                    // When the game is over the method returns here, so _isWarped is not reset and
                    // no achievement is checked.
                    if (GameplayManager.Instance.ShowGameOver())
                    {
                        return;
                    }
                    else
                    {
                        // Branches are tried in order: green beacon, blue contact, adventure,
                        // black hole or objective, warp, then an already explored star. The beacon
                        // fires on an unexplored non-black-hole star once CountVisitedStars is at
                        // least NightBeaconGreen - 1, so with 5 it fires at 4 visits and the count
                        // becomes 5.
                        if (!_isWarped && !GameplayManager.Instance.Player.SelectedStar.IsExplored && GameplayManager.Instance.Player.CountVisitedStars >= GameplayManager.Instance.NightBeaconGreen - 1 && GameplayManager.Instance.Player.SelectedStar.Type != SolarSystemType.BlackHole && !GameplayManager.Instance.Player.IsNightBeaconGreenViewed)
                        {
                            GameplayManager.Instance.Player.SelectedStar.IsExplored = true;
                            GameplayManager.Instance.Player.CountVisitedStars++;
                            ShowNightBeaconGreen();
                        }
                        else if (!_isWarped && !GameplayManager.Instance.Player.SelectedStar.IsExplored && GameplayManager.Instance.Player.CountVisitedStars >= GameplayManager.Instance.FirstContactBlue - 1 && GameplayManager.Instance.Player.SelectedStar.Type != SolarSystemType.BlackHole && !GameplayManager.Instance.Player.IsFirstContactBlueViewed)
                        {
                            GameplayManager.Instance.Player.SelectedStar.IsExplored = true;
                            GameplayManager.Instance.Player.CountVisitedStars++;
                            ShowFirstContactBlue();
                        }
                        else if (!_isWarped && !GameplayManager.Instance.Player.SelectedStar.IsExplored && GameplayManager.Instance.Player.SelectedStar.Type != SolarSystemType.BlackHole && !GameplayManager.Instance.Player.SelectedStar.IsObjective)
                        {
                            GameplayManager.Instance.Player.SelectedStar.IsExplored = true;
                            ShowAdventure();
                        }
                        else if (!_isWarped && !GameplayManager.Instance.Player.SelectedStar.IsExplored && (GameplayManager.Instance.Player.SelectedStar.Type == SolarSystemType.BlackHole || GameplayManager.Instance.Player.SelectedStar.IsObjective))
                        {
                            GameplayManager.Instance.Player.SelectedStar.IsExplored = true;
                            ShowRanges();
                            View.Instance.SolarSystemView.GetComponent<ViewConfiguration>().ChangeView();
                            SoundReference.Instance.NextMusicType = SoundReference.MusicType.Star;

                            SaveManager.Instance.SaveGame();
                        }
                        else if (_isWarped)
                        {
                            GameplayManager.Instance.Player.SelectedStar.IsExplored = true;
                            GameplayManager.Instance.Player.CurrentStar.CreateSolarSystem();
                            GameplayManager.Instance.Player.CurrentStar.ShowStarSprite();

                            ShowRanges();

                            SoundReference.Instance.NextMusicType = SoundReference.MusicType.Star;
                            View.Instance.SolarSystemView.GetComponent<ViewConfiguration>().ChangeView();
                            SaveManager.Instance.SaveGame();
                        }
                        else
                        {
                            GameplayManager.Instance.Player.SelectedStar.IsExplored = true;
                            ShowRanges();
                            SoundReference.Instance.NextMusicType = SoundReference.MusicType.Star;

                            SaveManager.Instance.SaveGame();
                        }
                    }
                    _isWarped = false;

                    // Thresholds are checked on every arrival, so each one at or below the star's
                    // Index is unlocked again each time.
                    if (GameplayManager.Instance.Player.SelectedStar.Index >= 10)
                    {
                        AchievementManager.Instance.UnlockAchievement(AchievementType.ReachStar10);
                    }

                    if (GameplayManager.Instance.Player.SelectedStar.Index >= 30)
                    {
                        AchievementManager.Instance.UnlockAchievement(AchievementType.ReachStar30);
                    }

                    if (GameplayManager.Instance.Player.SelectedStar.Index >= 80)
                    {
                        AchievementManager.Instance.UnlockAchievement(AchievementType.ReachStar80);
                    }

                    if (GameplayManager.Instance.Player.SelectedStar.Index >= 120)
                    {
                        AchievementManager.Instance.UnlockAchievement(AchievementType.ReachStar120);
                    }

                    if (GameplayManager.Instance.Player.SelectedStar.Index >= 140)
                    {
                        AchievementManager.Instance.UnlockAchievement(AchievementType.ReachStar140);
                    }

                    // With CountStar 250 this is index 252, the last loop star when no black hole
                    // was skipped.
                    if (GameplayManager.Instance.Player.SelectedStar.Index == CountStar + 2)
                    {
                        AchievementManager.Instance.UnlockAchievement(AchievementType.ReachLastStar);
                    }
                }
            }
        }
    }


    public void ShowPopupStar(bool showTravelButton, bool isInTelescopeRange)
    {
        ui.PopupStar.Show(showTravelButton, isInTelescopeRange);
    }

    public void HidePopupStar()
    {
        ui.PopupStar.Hide();
    }

    /// <summary>
    /// Lays dots every 40 units along the line between the current and selected stars. The loop
    /// runs while i &lt; distance / 40 - 1: 300 units gives 6.5, so dots sit at steps 2 to 6, from
    /// 80 to 240 units; under 120 units no dot is placed.
    /// </summary>
    public void CreateDots()
    {
        Vector3 deltaPosition = GameplayManager.Instance.Player.SelectedStar.transform.position - GameplayManager.Instance.Player.CurrentStar.transform.position;
        float distance = deltaPosition.magnitude;
        deltaPosition.Normalize();

        float offset = 40;
        for (int i = 2; i < distance / offset - 1; ++i)
        {
            Dot dotObject = _listDotCache.Find(dot => dot.State == Dot.DotState.Invisible);
            if (dotObject == null)
            {
                Transform dot = Instantiate(RenderingReference.Instance.RenderingData.Dot.Reference, Vector3.zero, Quaternion.identity) as Transform;
                dot.SetParent(View.Instance.GalaxyDots);
                dotObject = dot.gameObject.GetComponent<Dot>();
                _listDotCache.Add(dotObject);
            }

            dotObject.gameObject.SetActive(true);
            dotObject.transform.position = GameplayManager.Instance.Player.CurrentStar.transform.position + i * offset * deltaPosition;
            // Each dot gets its step number and whether a journey is under way.
            dotObject.Show(i, _isTravelling);
        }
    }

    /// <summary>
    /// Numbers every visible, active dot before hiding it: by default they count down from the
    /// visible total minus 1, so three dots get 2, 1, 0 in list order, and with inverseConsumption
    /// they get 0, 1, 2.
    /// </summary>
    public void HideDots(bool inverseConsumption = false)
    {
        float totalAmountDotVisible = 0;
        // Dots still appearing are counted as the loop hides them too.
        int nbDotVisible = _listDotCache.FindAll(dot => (dot.State == Dot.DotState.Visible || dot.State == Dot.DotState.Activated) && dot.gameObject.activeSelf).Count;

        foreach (Dot dot in _listDotCache)
        {
            if (dot.State == Dot.DotState.Visible || dot.State == Dot.DotState.Activated)
            {
                if (dot.gameObject.activeSelf)
                {
                    if (!inverseConsumption)
                    {
                        dot.Hide(nbDotVisible - 1 - totalAmountDotVisible, _isTravelling);
                    }
                    else
                    {
                        dot.Hide(totalAmountDotVisible, _isTravelling);
                    }
                    totalAmountDotVisible++;
                }
            }
        }
    }

    public void DeselectStar()
    {
        View.Instance.SelectedStarAnimator.SetBool("Selected", false);
        // The selection is kept while in the warp zone and while travelling, because the travel
        // still needs SelectedStar.
        if (View.Instance.CurrentView != View.Instance.WarpZone.transform && !_isTravelling)
        {
            GameplayManager.Instance.Player.SelectedStar = null;
        }
    }

    /// <summary>
    /// These wrappers take BaseEventData for event bindings and cast it to PointerEventData; other
    /// event data would throw InvalidCastException.
    /// </summary>
    public void PointerDown(BaseEventData eventData)
    {
        OnPointerDown((PointerEventData)eventData);
    }

    public void PointerUp(BaseEventData eventData)
    {
        OnPointerUp((PointerEventData)eventData);
    }

    public void Drag(BaseEventData eventData)
    {
        OnDrag((PointerEventData)eventData);
    }

    public void Scroll(BaseEventData eventData)
    {
        OnScroll((PointerEventData)eventData);
    }

    /// <summary>
    /// Ignored during a journey and, on desktop, for buttons other than left. On mobile it records
    /// the finger and sets the pinch baseline when a second finger lands. Unless an objective
    /// scroll is running, a press cancels any scroll and clears the popup, selection and dots.
    /// </summary>
    public void OnPointerDown(PointerEventData pointerData)
    {
        if (_isTravelling)
        {
            return;
        }

        if (!GameplayManager.IsMobile() && pointerData.button != PointerEventData.InputButton.Left)
        {
            return;
        }

        if (GameplayManager.IsMobile())
        {
            _pointers.Add(new Tuple<int, Vector2>(pointerData.pointerId, pointerData.position));

            if (_pointers.Count == 2)
            {
                _initialDistancePinch = Vector2.Distance(_pointers[0].Item2, _pointers[1].Item2);
            }
        }

        if (!_isScrollingToObjective)
        {
            StartTimeScrollingToStar = -1;

            _initialGalaxyPosition = View.Instance.CameraStars.transform.position;

            HidePopupStar();
            DeselectStar();

            HideDots();
        }
    }

    /// <summary>
    /// On mobile the finger is removed and the pinch baseline is reset if two remain; while more
    /// than one finger is down, no tap handling happens.
    /// </summary>
    public void OnPointerUp(PointerEventData pointerData)
    {
        if (!GameplayManager.IsMobile() && pointerData.button != PointerEventData.InputButton.Left)
        {
            return;
        }

        if (GameplayManager.IsMobile())
        {
            _pointers.RemoveAll(p => p.Item1 == pointerData.pointerId);
            if (_pointers.Count == 2)
            {
                _initialDistancePinch = Vector2.Distance(_pointers[0].Item2, _pointers[1].Item2);
            }
        }

        if (GameplayManager.IsMobile() && _pointers.Count > 1)
        {
            return;
        }

        _initialGalaxyPosition = Vector3.zero;

        float timeToClick = Time.time;
        // A double tap is a pointer-0 release within 0.3 seconds of the previous one while idle,
        // and it toggles the zoom when the telescope or space folder works.
        if (GameplayManager.IsMobile() && pointerData.pointerId == 0 && StartTimeScrollingToStar == -1 && (timeToClick - _lastTimeClick) < 0.3f)
        {
            if (GameplayManager.Instance.Player.SpaceShip.HasWorkingTechnology(TechnologyType.Telescope) || GameplayManager.Instance.Player.SpaceShip.HasWorkingTechnology(TechnologyType.SpaceFolder))
            {
                SetZoom(!_isZoomed);
            }
        }

        // Unity gives the left mouse button pointerId -1, so on desktop this time is not updated.
        if (pointerData.pointerId == 0)
        {
            _lastTimeClick = timeToClick;
        }
    }

    /// <summary>
    /// Starts a zoom tween towards the in or out limit, clamped to the current allowed range; from
    /// -200 towards an allowed -600 the tween lasts 400 * ZoomSpeed seconds. Asking for the current
    /// state does nothing.
    /// </summary>
    private void SetZoom(bool isZoomed)
    {
        if (_isZoomed == isZoomed)
        {
            return;
        }

        ComputeMaxZoomOut();

        _isZoomed = isZoomed;
        if (isZoomed)
        {
            _endValueZoom = CameraZoomIn;
        }
        else
        {
            _endValueZoom = CameraZomOut;
        }

        _startValueZoom = View.Instance.CameraStars.transform.position.z;
        _endValueZoom = Mathf.Clamp(_endValueZoom, _minCameraZoomOut, CameraZoomIn);

        _startTimeZoom = Time.time;
        _endTimeZoom = _startTimeZoom + Mathf.Abs(Mathf.Abs(_endValueZoom) - Mathf.Abs(_startValueZoom)) * ZoomSpeed;
    }

    /// <summary>
    /// Pans the camera while idle and when the player has a range. With two or more fingers on
    /// mobile it pinches instead: a distance grown by more than DistancePinchToZoom zooms out, one
    /// shrunk by that much zooms in, and the baseline moves on after each step.
    /// </summary>
    public void OnDrag(PointerEventData pointerData)
    {
        if (!Application.isMobilePlatform && pointerData.button != PointerEventData.InputButton.Left)
        {
            return;
        }

        if (StartTimeScrollingToStar == -1)
        {
            if (GameplayManager.Instance.Player.TelescopeRange > 0 || GameplayManager.Instance.Player.SpaceFolderRange > 0)
            {
                if (GameplayManager.IsMobile())
                {
                    var tuple = _pointers.Find(p => p.Item1 == pointerData.pointerId);
                    tuple.Item2 = pointerData.position;
                    if (_pointers.Count > 1)
                    {
                        var distance = Vector2.Distance(_pointers[0].Item2, _pointers[1].Item2);
                        if (distance - _initialDistancePinch > DistancePinchToZoom)
                        {
                            SetZoom(false);
                            _initialDistancePinch = distance;
                        }
                        else if (distance - _initialDistancePinch < -DistancePinchToZoom)
                        {
                            SetZoom(true);
                            _initialDistancePinch = distance;
                        }

                        return;
                    }
                }

                if (_initialGalaxyPosition == Vector3.zero)
                {
                    _initialGalaxyPosition = View.Instance.CameraStars.transform.position;
                }

                // The offset is press position minus current position in screen pixels: dragging
                // from (100,100) to (160,100) moves the camera 60 units left, so the stars follow
                // the finger.
                Vector3 deltaPostion = pointerData.pressPosition - pointerData.position;
                Vector2 newPosition = _initialGalaxyPosition + deltaPostion;
                if (DebugMode.Instance == null || DebugMode.Instance.ClampGalaxy)
                {
                    CanMoveInsideTelescope(ref newPosition);
                }

                View.Instance.CameraStars.transform.position = new Vector3(newPosition.x, newPosition.y, View.Instance.CameraStars.transform.position.z);
                View.Instance.GalaxyInput.anchoredPosition = View.Instance.CameraStars.transform.position;
            }
        }
    }

    /// <summary>
    /// Changes the position in place to keep it within the trapezium shapes of CameraStars and
    /// returns false when it moved it; callers ignore the result. Without both technologies it
    /// returns false and leaves the position as it is, and with no BigTrapezium points it accepts
    /// the position.
    /// </summary>
    private bool CanMoveInsideTelescope(ref Vector2 deltaPosition)
    {
        if (GameplayManager.Instance.Player.SpaceShip != null)
        {
            if (!GameplayManager.Instance.Player.SpaceShip.HasWorkingTechnology(TechnologyType.Telescope) && !GameplayManager.Instance.Player.SpaceShip.HasWorkingTechnology(TechnologyType.SpaceFolder))
            {
                return false;
            }
        }

        CameraStars cameraStars = CameraStars.Instance;
        if (cameraStars.BigTrapezium.Count == 0)
        {
            return true;
        }

        bool result = true;

        // delta moves the stored shapes to where they would be for the candidate position,
        // measured from PointCenter and shifted by PointCenterZero.
        Vector2 delta = -cameraStars.PointCenter + cameraStars.PointCenterZero + deltaPosition;
        // First pass: any BigTrapezium corner that falls inside LittleTrapezium pushes the
        // position by the gap from that corner to the next LittleTrapezium corner, and delta is
        // recomputed for every corner after earlier pushes.
        for (int i = 0; i < 4; ++i)
        {
            delta = -cameraStars.PointCenter + cameraStars.PointCenterZero + deltaPosition;
            bool inside = Assets.Code.Utils.MathOutThere.PointInPolygon(cameraStars.BigTrapezium[i] - delta, cameraStars.LittleTrapezium);
            if (inside)
            {
                int nextIndex = (i + 1) % 4;
                Vector2 perp = cameraStars.LittleTrapezium[nextIndex] + delta - cameraStars.BigTrapezium[i];
                deltaPosition -= perp;
                result = false;
            }
        }

        // When the first pass moved the position, the edge pass is skipped for this call.
        if (!result)
        {
            return result;
        }

        // Second pass: a LittleTrapezium edge with both ends outside BigTrapezium is pulled back
        // along its perpendicular to the matching big edge; that is the edge at the previous
        // index, wrapping 0 to 3, when the little edge is the longer one.
        for (int i = 0; i < 4; ++i)
        {
            delta = -cameraStars.PointCenter + cameraStars.PointCenterZero + deltaPosition;
            bool insideA = Assets.Code.Utils.MathOutThere.PointInPolygon(cameraStars.LinesLittleTrapezium[i].PointA + delta, cameraStars.BigTrapezium);
            bool insideB = Assets.Code.Utils.MathOutThere.PointInPolygon(cameraStars.LinesLittleTrapezium[i].PointB + delta, cameraStars.BigTrapezium);
            
            if (!insideA && !insideB)
            {
                int pairIndex = i;
                if (cameraStars.LinesLittleTrapezium[i].Length > cameraStars.LinesBigTrapezium[i].Length)
                {
                    pairIndex = i-1;
                    if (pairIndex < 0)
                    {
                        pairIndex += 4;
                    }
                }

                Line perp = cameraStars.LinesLittleTrapezium[i].GetPerpendicularLine(cameraStars.LinesLittleTrapezium[i].PointA + delta);
                Vector2 A1 = perp.Intersection(cameraStars.LinesBigTrapezium[pairIndex]);
                Vector2 perpini = cameraStars.LinesLittleTrapezium[i].PointA + delta - A1;
                cameraStars.DrawSquare(A1, Color.white, 30f);
                deltaPosition -= perpini;
                result = false;
            }
        }

        return result;
    }

    /// <summary>
    /// Starts a zoom tween from the wheel. It is ignored while a scroll runs or when neither
    /// technology works; a null event means 0 scroll and only eases z back into range. Example:
    /// from z -400, scroll 1 with WheelZoom 2000 aims at 1600, clamped to -200, over 20 seconds at
    /// ZoomSpeed 0.1.
    /// </summary>
    public void OnScroll(PointerEventData pointerData)
    {
        if (StartTimeScrollingToStar != -1 || !GameplayManager.Instance.Player.SpaceShip.HasWorkingTechnology(TechnologyType.Telescope) && !GameplayManager.Instance.Player.SpaceShip.HasWorkingTechnology(TechnologyType.SpaceFolder))
        {
            return;
        }

        var scroll = 0f;
        if (pointerData != null)
        {
            scroll = pointerData.scrollDelta.y;
        }
            
        ComputeMaxZoomOut();
        _startValueZoom = View.Instance.CameraStars.transform.position.z;
        _endValueZoom = _startValueZoom + WheelZoom * scroll;

        _endValueZoom = Mathf.Clamp(_endValueZoom, _minCameraZoomOut, CameraZoomIn);

        _startTimeZoom = Time.time;
        _endTimeZoom = _startTimeZoom + Mathf.Abs(Mathf.Abs(_endValueZoom) - Mathf.Abs(_startValueZoom)) * ZoomSpeed;
    }

    /// <summary>
    /// Finds the camera z at which the field of view spans twice the larger range plus the margin.
    /// With range 300, MinimumRange 200 and Marge 100 the span is 800; at 60 degrees 2 - 2cos is 1,
    /// so the slant is 800, the depth is -sqrt(800² - 400²) ≈ -692.8, /1.6 aspect ≈ -433.0, times
    /// 0.999 ≈ -432.6, which beats CameraZomOut -1000.
    /// </summary>
    private void ComputeMaxZoomOut()
    {
        var range = Mathf.Max(GameplayManager.Instance.Player.TelescopeRange, GameplayManager.Instance.Player.SpaceFolderRange);
        range = Mathf.Max(range, CameraStars.Instance.MinimumRange);

        range += CameraStars.Instance.Marge;
        range *= 2;

        // fieldOfView is in degrees, so it is converted to radians; 2 - 2cos(θ) equals 4sin²(θ/2),
        // which makes the slant the distance at which a chord of this width subtends the angle.
        var radFOV = View.Instance.CameraStars.fieldOfView / 180 * Mathf.PI;
        var distanceHypothenuse = Mathf.Sqrt(range * range / (2 - 2 * Mathf.Cos(radFOV)));

        float distance = -Mathf.Sqrt(distanceHypothenuse * distanceHypothenuse - Mathf.Pow(range / 2, 2));
        distance /= View.Instance.CameraStars.aspect;
        _minCameraZoomOut = Mathf.Max(CameraZomOut, distance * .999f);
    }

    /// <summary>
    /// Applies the zoom for the running tween, or for a forced percentage above 0. The FOV is
    /// linear in z: with an allowed limit of -700, z -450 gives 40 + 250 * 30 / 500 = 55, and the
    /// height fraction is -250 / -500 = 0.5, half way between the two tilt angles.
    /// </summary>
    private void Zoom(float percentDefault = 0)
    {
        if (_endTimeZoom > Time.time || percentDefault > 0)
        {
            float percentageZoom = percentDefault;
            if(percentDefault == 0)
            {
                percentageZoom = (Time.time - _startTimeZoom) / (_endTimeZoom - _startTimeZoom);
                percentageZoom = MathOutThere.EaseOutExpo(percentageZoom);
            }

            float newZ = Mathf.Lerp(_startValueZoom, _endValueZoom, percentageZoom);
            View.Instance.CameraStars.transform.position = new Vector3(View.Instance.CameraStars.transform.position.x, View.Instance.CameraStars.transform.position.y, newZ);

            float newFOV = FOVZoomIn + (-newZ + CameraZoomIn) * ((FOVZoomOut - FOVZoomIn) / (CameraZoomIn - _minCameraZoomOut));
            // The field of view goes to CameraSpace, while the position and tilt go to
            // CameraStars.
            View.Instance.CameraSpace.fieldOfView = newFOV;

            var percentageHeight = (newZ - CameraZoomIn) / (_minCameraZoomOut - CameraZoomIn);
            View.Instance.CameraStars.transform.rotation = Quaternion.Euler(ZoomInAngle + percentageHeight * (ZoomOutAngle- ZoomInAngle), 0, 0);

            // The offset for the previous height is removed before the new one is added, so the
            // camera y does not drift as the zoom changes.
            var temp = View.Instance.CameraStars.transform.position - new Vector3(0, CameraZoomTranslation.Evaluate(_lastPercentHeight), 0);
            _lastPercentHeight = percentageHeight;
            View.Instance.CameraStars.transform.position = temp + new Vector3(0, CameraZoomTranslation.Evaluate(percentageHeight), 0);

            var newCenterPosition = View.Instance.CameraStars.transform.position.ToVector2();
            // The clamp follows, since a new height changes what the view covers.
            if (DebugMode.Instance == null || DebugMode.Instance.ClampGalaxy)
            {
                CanMoveInsideTelescope(ref newCenterPosition);
            }

            View.Instance.CameraStars.transform.position = new Vector3(newCenterPosition.x, newCenterPosition.y, View.Instance.CameraStars.transform.position.z);
            View.Instance.GalaxyInput.anchoredPosition = View.Instance.CameraStars.transform.position;
        }
    }

    public void ClickToCurrentStar()
    {
        GameplayManager.Instance.Player.CurrentStar.onClick();
    }

    /// <summary>
    /// Clears black hole mode before switching to the orbital black hole view.
    /// </summary>
    public void ReturnToBlackHole()
    {
        GameplayManager.Instance.IsInBlackHoleMode = false;
        View.Instance.OrbitalBlackHoleView.ChangeView();
    }

    public void ShowAdventure()
    {
        // The debug NoAdventure switch suppresses the adventure view.
        if(DebugMode.Instance == null || !DebugMode.Instance.NoAdventure)
        {
            View.Instance.AdventureView.GetComponent<ViewConfiguration>().ChangeView();
        }
    }

    private void ShowNightBeaconGreen()
    {
        // The flag stops the beacon branch in ScrollToStar from firing again and makes
        // InitObjectivePosition show the green arrow on load.
        GameplayManager.Instance.Player.IsNightBeaconGreenViewed = true;
        View.Instance.InstantiateView(RenderingReference.Instance.RenderingData.PrefabNightBeaconGreen.Reference, true);
    }

    private void ShowFirstContactBlue()
    {
        // The flag stops the contact branch in ScrollToStar from firing again and makes
        // InitObjectivePosition show the blue arrow on load.
        GameplayManager.Instance.Player.IsFirstContactBlueViewed = true;
        View.Instance.InstantiateView(RenderingReference.Instance.RenderingData.PrefabFirstContactBlue.Reference, true);
    }

    private void ShowGreenEnding()
    {
        View.Instance.InstantiateView(RenderingReference.Instance.RenderingData.PrefabGreenEnding.Reference, true);
    }

    private void ShowBlueEnding()
    {
        View.Instance.InstantiateView(RenderingReference.Instance.RenderingData.PrefabBlueEnding.Reference, true);
    }

    private void ShowRedEnding()
    {
        View.Instance.InstantiateView(RenderingReference.Instance.RenderingData.PrefabRedEnding.Reference, true);
    }

    public void ShowRanges()
    {
        if (ui.StarShipAnimator != null)
        {
            ui.StarShipAnimator.SetTrigger("Show");
        }
    }

    public void HideRanges()
    {
        if (ui.StarShipAnimator != null)
        {
            ui.StarShipAnimator.SetTrigger("Hide");
        }
    }

    /// <summary>
    /// Shows the galaxy view and sets its rendering for normal or black hole mode. Without a
    /// working telescope the camera is fixed on the current star at z -300; Zoom(1) applies the
    /// FOV, tilt and offset for that z, and the position is then written again with the offset for
    /// the updated height.
    /// </summary>
    public void LoadView()
    {
        if (!GameplayManager.Instance.Player.SpaceShip.HasWorkingTechnology(TechnologyType.Telescope))
        {
            View.Instance.CameraStars.transform.position = GameplayManager.Instance.Player.CurrentStar.transform.localPosition + new Vector3(0, 0, -300) + new Vector3(0, CameraZoomTranslation.Evaluate(_lastPercentHeight), 0);
            _startValueZoom = View.Instance.CameraStars.transform.position.z;
            _endValueZoom = View.Instance.CameraStars.transform.position.z;
            Zoom(1);
            View.Instance.CameraStars.transform.position = GameplayManager.Instance.Player.CurrentStar.transform.localPosition + new Vector3(0, 0, -300) + new Vector3(0, CameraZoomTranslation.Evaluate(_lastPercentHeight), 0); // Retry set star
        }
        
        if(_isInitialized)
        {
            // When a zoom may start here, equal start and end values make the next Zoom calls set
            // z straight to the clamped target instead of easing.
            OnScroll(null);
            _startValueZoom = _endValueZoom;
        }

        View.Instance.GalaxyDots.gameObject.SetActive(true);
        View.Instance.GalaxyMoveable.gameObject.SetActive(true);
        View.Instance.GalaxyRange.gameObject.SetActive(true);
        View.Instance.GalaxyInput.gameObject.SetActive(true);
        View.Instance.GalaxyObjectives.gameObject.SetActive(true);
        MainView.Instance.UpdateBlackHoleRendering();

        // In black hole mode the ship, its circle and the selection use the inverted material, the
        // space folder range is hidden, only black holes are shown, and the cancel button replaces
        // the main buttons.
        if (GameplayManager.Instance.IsInBlackHoleMode)
        {
            View.Instance.GalaxyInvertColor.gameObject.SetActive(true);
            View.Instance.GalaxyStarShip.material = RenderingReference.Instance.RenderingData.InvertCurrentImageColor;
            View.Instance.GalaxyStarShipCircle.material = RenderingReference.Instance.RenderingData.InvertCurrentImageColor;
            View.Instance.SelectedStarSprite.material = RenderingReference.Instance.RenderingData.InvertCurrentImageColor;

            View.Instance.SpaceFolderRange.gameObject.SetActive(false);

            StartCoroutine(ShowStars());
            MainView.Instance.HideButtons();
            ui.CancelButton.gameObject.SetActive(true);
        }
        else
        {
            View.Instance.GalaxyInvertColor.gameObject.SetActive(false);
            View.Instance.GalaxyStarShip.material = RenderingReference.Instance.RenderingData.DefaultDiffuse;
            View.Instance.GalaxyStarShipCircle.material = RenderingReference.Instance.RenderingData.DefaultDiffuse;
            View.Instance.SelectedStarSprite.material = RenderingReference.Instance.RenderingData.DefaultDiffuse;

            View.Instance.SpaceFolderRange.gameObject.SetActive(true);

            StartCoroutine(ShowStars());

            // The main buttons only come back when no scroll is running and InitGame has finished.
            if (StartTimeScrollingToStar == -1 && _isInitialized)
            {
                MainView.Instance.ShowButtons();
            }

            ui.CancelButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows or hides stars 20 per frame, nearest first. A star counts as near when 1.1275 times
    /// its distance is within twice the larger of 800 and the telescope range: with range 500 the
    /// limit is 1600, so a star 1500 away gives about 1691 and is handled later.
    /// </summary>
    private IEnumerator ShowStars()
    {
        int cmp = 0;
        List<int> nearIndex = new List<int>();
        List<int> farIndex = new List<int>();

        float range = 800;
        if(range < GameplayManager.Instance.Player.TelescopeRange)
        {
            range = GameplayManager.Instance.Player.TelescopeRange;
        }
        range = range * 2;

        for (int i = 0; i < Stars.Count; ++i)
        {
            var distanceToStar = 1.1275f * Vector3.Distance(Stars[i].RectTransform.anchoredPosition, GameplayManager.Instance.Player.CurrentStar.RectTransform.anchoredPosition);
            if(distanceToStar <= range)
            {
                nearIndex.Add(i);
            }
            else
            {
                farIndex.Add(i);
            }
        }

        nearIndex.AddRange(farIndex);

        if(GameplayManager.Instance.IsInBlackHoleMode)
        {
            
            // In black hole mode only black holes stay active, and every unexplored star, active
            // or not, gets the inverted material.
            for (int i = 0; i < nearIndex.Count; ++i)
            {
                Star star = Stars[nearIndex[i]];

                cmp++;
                star.gameObject.SetActive(star.Type == SolarSystemType.BlackHole);
                if (!star.IsExplored)
                {
                    star.Sprite.material = RenderingReference.Instance.RenderingData.InvertCurrentImageColor;
                }

                if (cmp == 20)
                {
                    yield return null;
                    cmp = 0;
                }
            }
        }
        else
        {
            // In normal mode every star is shown with the default material.
            for (int i = 0; i < nearIndex.Count; ++i)
            {
                Star star = Stars[nearIndex[i]];

                cmp++;
                star.gameObject.SetActive(true);
                star.Sprite.material = RenderingReference.Instance.RenderingData.DefaultDiffuse;

                if (cmp == 20)
                {
                    yield return null;
                    cmp = 0;
                }
            }
        }

        yield return null;
    }
    /// <summary>
    /// Hides the galaxy view: popup, selection, inverted materials, every star, every pooled dot
    /// and the galaxy layers.
    /// </summary>
    public void UnloadView()
    {
        HidePopupStar();
        ui.PopupStar.Deactivate();
        DeselectStar();

        MainView.Instance.UpdateBlackHoleRendering();
        View.Instance.GalaxyInvertColor.gameObject.SetActive(false);

        View.Instance.GalaxyStarShip.material = RenderingReference.Instance.RenderingData.DefaultDiffuse;
        View.Instance.GalaxyStarShipCircle.material = RenderingReference.Instance.RenderingData.DefaultDiffuse;
        View.Instance.SelectedStarSprite.material = RenderingReference.Instance.RenderingData.DefaultDiffuse;

        for (int i = 0; i < Stars.Count; ++i)
        {
            Stars[i].gameObject.SetActive(false);
        }

        View.Instance.GalaxyDots.gameObject.SetActive(false);
        View.Instance.GalaxyMoveable.gameObject.SetActive(false);
        View.Instance.GalaxyRange.gameObject.SetActive(false);
        View.Instance.GalaxyInput.gameObject.SetActive(false);
        View.Instance.GalaxyObjectives.gameObject.SetActive(false);

        for (int i = 0; i < _listDotCache.Count; ++i)
        {
            _listDotCache[i].gameObject.SetActive(false);
        }
    }

    public void UpdateSpaceFolderRange()
    {
        // The space folder circle's scale is the range over 320, so a range of 480 gives scale
        // 1.5.
        var scale = GameplayManager.Instance.Player.SpaceFolderRange / 320f;
        View.Instance.SpaceFolderRange.localScale = new Vector3(scale, scale, scale);
    }

    public void UpdateTelescopeRange()
    {
        // The telescope circle's scale is the range over 960, and the inverted-colour layer takes
        // the same scale.
        var scale = GameplayManager.Instance.Player.TelescopeRange / 960f;
        View.Instance.TelescopeRange.localScale = new Vector3(scale, scale, scale);
        View.Instance.GalaxyInvertColor.localScale = View.Instance.TelescopeRange.localScale;
    }

    public void ShowRangeIcon()
    {
        ui.GalaxyAnimator.Play("RangeIcon_Show");
    }

    public void HideRangeIcon()
    {
        ui.GalaxyAnimator.Play("RangeIcon_Hide");
    }


    /// <summary>
    /// The parameterless overloads show their objective and always start the camera trip to it.
    /// </summary>
    public void ShowGreenObjective()
    {
        ShowGreenObjective(true);
    }

    public void ShowYellowObjective()
    {
        ShowYellowObjective(true);
    }

    /// <summary>
    /// Plays the marker animation and shows the arrow; with travelling set, the camera also flies
    /// from the objective back to its current place.
    /// </summary>
    public void ShowYellowObjective(bool travelling)
    {
        ui.Animator.Play("YellowObjective_Show");
        ui.YellowArrow.gameObject.SetActive(true);

        if (travelling)
        {
            TravellingToObjective(View.Instance.YellowObjective);
        }
    }

    public void ShowGreenObjective(bool travelling)
    {
        ui.Animator.Play("GreenObjective_Show");
        ui.GreenArrow.gameObject.SetActive(true);

        if (travelling)
        {
            TravellingToObjective(View.Instance.GreenObjective);
        }
    }

    public void ShowBlueObjective()
    {
        ShowBlueObjective(true);
    }

    public void ShowBlueObjective(bool travelling)
    {
        ui.Animator.Play("BlueObjective_Show");
        ui.BlueArrow.gameObject.SetActive(true);

        if (travelling)
        {
            TravellingToObjective(View.Instance.BlueObjective);
        }
    }

    /// <summary>
    /// Puts the camera on the red objective, with the zoom offset and the camera's current z, and
    /// hides the marker; start and end are equal so no scroll movement is pending.
    /// </summary>
    public void ShowRedObjectiveTutorial()
    {
        _scrollingPositionStart = View.Instance.RedObjective.transform.position + new Vector3(0, CameraZoomTranslation.Evaluate(_lastPercentHeight), 0) + new Vector3(0, 0, View.Instance.CameraStars.transform.localPosition.z);
        _scrollingPositionEnd = _scrollingPositionStart;
        View.Instance.CameraStars.transform.localPosition = _scrollingPositionStart;
        View.Instance.GalaxyInput.anchoredPosition = View.Instance.CameraStars.transform.localPosition;

        View.Instance.RedObjective.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets the camera on the first star and reveals the red marker, then flies from the red
    /// objective back to that star, with the zoom offset added at both ends for red.
    /// </summary>
    public void AnimateRedObjectiveTutorial()
    {
        Star star = View.Instance.GalaxyStars.GetChild(0).GetComponent<Star>();
        View.Instance.CameraStars.transform.localPosition = star.transform.localPosition + new Vector3(0, 0, View.Instance.CameraStars.transform.localPosition.z);
        View.Instance.RedObjective.gameObject.SetActive(true);
        ui.Animator.Play("RedObjective_Show");

        TravellingToObjective(View.Instance.RedObjective);
    }
}
