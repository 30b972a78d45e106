/*
 * Saves and restores a game session as XML that is encrypted with Rijndael into a single file. The
 * path depends on the platform and is kept in the static SaveFilePath. ComputeSaveFilePath sets it
 * from Start and again from LoadGame, and SaveGame, LoadSavedGame and DeleteSavedGame all read it.
 * SaveGame builds a Root document with Player, Stars and SpaceShip children and writes it through
 * EncryptFile. LoadSavedGame decrypts and parses that document, reseeds Unity's random generator
 * with the saved seed, and regenerates the galaxy. It then lays the saved star contents over the
 * regenerated stars and rebuilds the player's ship and camera. SaveGameSpaceship and
 * LoadAbandonnedSpaceShip share one slot-item XML layout for both the player's ship and abandoned
 * ships.
 */
using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;
using Assets.Code.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using UnityEngine;

/// <summary>
/// Save manager
/// </summary>
public class SaveManager : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// The instance
    /// </summary>
    public static SaveManager Instance;

    /// <summary>
    /// The save file path
    /// </summary>
    public static string SaveFilePath;

    /// <summary>
    /// The encryption key of the save file
    /// </summary>
    private const string EncryptionKey = "ENCRYPTION_KEY16";

    /// <summary>
    /// The initialization vector of the save file encryption
    /// </summary>
    private const string EncryptionIV = "ENCRYPTION_IV_16";

    #endregion

    #region Methods

    /// <summary>
    /// Raises the enable event.
    /// </summary>
    private void OnEnable()
    {
        // The static Instance points at the most recently enabled component, so other code can
        // call it without a reference.
        Instance = this;
    }

    #region Events

    // Use this for initialization
    void Start()
    {
        // Sets SaveFilePath at startup so that SaveGame and DeleteSavedGame have a path even when
        // LoadGame has not run.
        ComputeSaveFilePath();  
    }

    #region Load

    /// <summary>
    /// Loads the game.
    /// </summary>
    public void LoadGame()
    {
        // Computed again here so the path is set whichever of Start or LoadGame runs first.
        ComputeSaveFilePath();

        // The player's IsLoadingGame flag picks between restoring the file and starting a fresh
        // galaxy.
        if (GameplayManager.Instance.Player.IsLoadingGame)
        {
            //Load from existing game
            LoadSavedGame();
        }
        else
        {
            // Stores Unity's current random seed on the player so SaveGame can write it, and a
            // later load can regenerate the same galaxy from it.
            GameplayManager.Instance.Player.Seed = UnityEngine.Random.seed;

            //Generate a new seed for new game
            UnityEngine.Random.seed = GameplayManager.Instance.Player.Seed;

            // CreateGalaxy has to run after the seed is assigned, because the galaxy is built from
            // the random generator.
            View.Instance.GalaxyView.CreateGalaxy();
            View.Instance.GalaxyView.InitGame();
        }

        // Runs on both the load path and the new-game path.
        View.Instance.SolarSystemView.ApplyColorCorrection();
    }

    /// <summary>
    /// Computes the save file path.
    /// </summary>
    private void ComputeSaveFilePath()
    {
        // Platforms not listed leave SaveFilePath with whatever value it already held.
        switch (Application.platform)
        {
            #region Android / iPhone

            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                // On mobile the file goes directly under Unity's persistent data folder.
                SaveFilePath = Application.persistentDataPath + "/outthereomega.sav";
                break;

            #endregion
            #region Desktop

            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.LinuxPlayer:
            case RuntimePlatform.WP8Player:
                // On desktop the file sits in a nested folder under the local application data
                // folder, and SaveGame creates that folder before writing.
                SaveFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), string.Format(@"SolteMex Studio\OutThereOmegaEdition\outthereomega.sav"));
                break;

                #endregion
        }
    }

    /// <summary>
    /// Loads the saved game.
    /// </summary>
    public void LoadSavedGame()
    {
        // Decrypt .Sav file
        MemoryStream decryptedStream = new MemoryStream();
        // DecryptFile logs and throws on any failure of a missing or unreadable file; rewinding to
        // 0 is needed because the decrypt loop leaves Position at the end, and Load would
        // otherwise read nothing.
        DecryptFile(SaveFilePath, decryptedStream, EncryptionKey);
        // With the position at 0, XmlDocument.Load reads the decrypted XML from the start.
        decryptedStream.Position = 0;

        XmlDocument docSave = new XmlDocument();
        // With no resolver, loading does not fetch external DTDs or entities that the file
        // references.
        docSave.XmlResolver = null;
        docSave.Load(decryptedStream);

        // Every Player attribute below must be present and parseable, or the parse throws and
        // loading stops partway. For example, Seed="42" gives Player.Seed = 42.
        XmlNode nodePlayer = docSave.GetElementsByTagName("Player")[0];
        GameplayManager.Instance.Player.Seed = int.Parse(nodePlayer.Attributes["Seed"].Value);
        GameplayManager.Instance.Player.TelescopeRange = float.Parse(nodePlayer.Attributes["TelescopeRange"].Value);
        GameplayManager.Instance.Player.SpaceFolderRange = float.Parse(nodePlayer.Attributes["SpaceFolderRange"].Value);
        GameplayManager.Instance.Player.InterplanetaryRange = float.Parse(nodePlayer.Attributes["InterplanetaryRange"].Value);
        GameplayManager.Instance.Player.DrillCapacity = float.Parse(nodePlayer.Attributes["DrillCapacity"].Value);
        GameplayManager.Instance.Player.CurrentStarPosition = GetVector3(nodePlayer.Attributes["CurrentStarPosition"].Value);
        GameplayManager.Instance.Player.LastChanceUsed = int.Parse(nodePlayer.Attributes["LastChanceUsed"].Value);
        GameplayManager.Instance.Player.CountVisitedStars = int.Parse(nodePlayer.Attributes["CountVisitedStars"].Value);
        GameplayManager.Instance.Player.CountSpaceShipUsed = int.Parse(nodePlayer.Attributes["CountSpaceShipUsed"].Value);
        GameplayManager.Instance.Player.CountSpaceShipViewed = int.Parse(nodePlayer.Attributes["CountSpaceShipViewed"].Value);
        GameplayManager.Instance.Player.CountStarsDestroyed = int.Parse(nodePlayer.Attributes["CountStarsDestroyed"].Value);
        GameplayManager.Instance.Player.CountPlanetsTerraformed = int.Parse(nodePlayer.Attributes["CountPlanetsTerraformed"].Value);
        GameplayManager.Instance.Player.CountWormholeJumps = int.Parse(nodePlayer.Attributes["CountWormholeJumps"].Value);
        GameplayManager.Instance.Player.IsFirstContactBlueViewed = bool.Parse(nodePlayer.Attributes["IsFirstContactBlueViewed"].Value);
        GameplayManager.Instance.Player.IsNightBeaconGreenViewed = bool.Parse(nodePlayer.Attributes["IsNightBeaconGreenViewed"].Value);
        GameplayManager.Instance.Player.IsLegacyRedViewed = bool.Parse(nodePlayer.Attributes["IsLegacyRedViewed"].Value);
        GameplayManager.Instance.Player.IsSOSYellowViewed = bool.Parse(nodePlayer.Attributes["IsSOSYellowViewed"].Value);
        // Each list is rebuilt by LoadGameList from the Node children that SaveGameList wrote
        // under the same element name.
        GameplayManager.Instance.Player.ListLearnTechnologies = LoadGameList<TechnologyType>(docSave, "/Root/Player/ListLearnTechnologies");
        GameplayManager.Instance.Player.AlienRacesIdDiscovered = LoadGameList<int>(docSave, "/Root/Player/AlienRacesIdDiscovered");
        GameplayManager.Instance.Player.ListKnownTechnologies = LoadGameList<TechnologyType>(docSave, "/Root/Player/ListKnownTechnologies");
        GameplayManager.Instance.Player.ListKnownWords = LoadGameList<string>(docSave, "/Root/Player/ListKnownWords");
        GameplayManager.Instance.Player.ListUnknownArtifacts = LoadGameList<int>(docSave, "/Root/Player/ListUnknownArtifacts");

        //Starting seed
        UnityEngine.Random.seed = GameplayManager.Instance.Player.Seed;

        // The seed is set first, so CreateGalaxy rebuilds the same stars that existed when the
        // game was saved. Only stars present in the file are then overwritten.
        View.Instance.GalaxyView.CreateGalaxy();

        // The Stars element holds only the stars that SaveGame found fully initialized. All other
        // stars keep their freshly generated state.
        XmlNode nodeStars = docSave.GetElementsByTagName("Stars")[0];
        var listStars = View.Instance.GalaxyView.Stars;

        // Each saved star is matched by its Index attribute to a star in the regenerated list, so
        // the indices CreateGalaxy produces must match those saved.
        for (int i = 0; i < nodeStars.ChildNodes.Count; i++)
        {
            // Foreach star information in save file : we load it
            var nodeStar = nodeStars.ChildNodes.Item(i);
            var index = int.Parse(nodeStar.Attributes["Index"].Value);
            var star = listStars.Find(s => s.Index == index);
            star.StarSize = float.Parse(nodeStar.Attributes["StarSize"].Value);
            // StarType is saved as the enum's integer text, and Enum.Parse accepts numeric
            // strings, so "3" becomes the member with value 3.
            star.Type = (Assets.Code.Model.SolarSystemType)Enum.Parse(typeof(Assets.Code.Model.SolarSystemType), nodeStar.Attributes["StarType"].Value);
            // Both flags are set so the restored star counts as initialized, both for the next
            // SaveGame and for other code.
            star.IsInitializationFinished = true;
            star.IsInitialized = true;
            star.IsVisited = bool.Parse(nodeStar.Attributes["IsVisited"].Value);
            star.IsExplored = bool.Parse(nodeStar.Attributes["IsExplored"].Value);

            // Only explored stars get their sprite shown again.
            if (star.IsExplored)
            {
                star.ShowStarSprite();
            }

            //We load all astronmical objects in this star
            star.ListSpatialObjectInfos = new List<SpatialObjectInfo>();
            // Each child element is one spatial object that SaveGame wrote as an "SO" element. Its
            // Type attribute is the SpatialObjectType name.
            for (int j = 0; j < nodeStar.ChildNodes.Count; j++)
            {
                var nodeSpatialObject = nodeStar.ChildNodes.Item(j) as XmlElement;

                SpatialObjectInfo spatialObject = null;

                // The three planet kinds share PlanetInfo and differ only in the type passed to
                // its constructor. Station, star and JA-station objects need no extra data beyond
                // what is read here.
                switch (nodeSpatialObject.Attributes["Type"].Value)
                {
                    case "GardenPlanet":
                        spatialObject = new PlanetInfo(SpatialObjectType.GardenPlanet);
                        break;

                    case "TerrestrialPlanet":
                        spatialObject = new PlanetInfo(SpatialObjectType.TerrestrialPlanet);
                        break;

                    case "GasPlanet":
                        spatialObject = new PlanetInfo(SpatialObjectType.GasPlanet);
                        break;

                    case "SpaceStationLegacy":
                        spatialObject = new SpaceStationInfo();
                        ((SpaceStationInfo)spatialObject).TypeJauge = (SpaceShipResourceType)Enum.Parse(typeof(SpaceShipResourceType), nodeSpatialObject.Attributes["TypeJauge"].Value);
                        spatialObject.Type = SpatialObjectType.SpaceStationLegacy;
                        break;

                    case "SpaceStation":
                        spatialObject = new SpaceStationInfo();
                        ((SpaceStationInfo)spatialObject).TypeJauge = (SpaceShipResourceType)Enum.Parse(typeof(SpaceShipResourceType), nodeSpatialObject.Attributes["TypeJauge"].Value);
                        break;

                    case "AbandonedSpaceShip":
                        // An abandoned ship's data is in its first child, the SpaceShip element
                        // that SaveGame appends under the SO element.
                        spatialObject = LoadAbandonnedSpaceShip(nodeSpatialObject.ChildNodes[0] as XmlElement);
                        break;

                    case "Star":
                        spatialObject = new StarInfo();
                        break;

                    case "JAStation":
                        spatialObject = new JAStationInfo();
                        break;
                }

                // Planet-only attributes. Most are optional and written only when they differ from
                // the planet's default, so a missing attribute leaves the default in place.
                var planet = spatialObject as PlanetInfo;
                if (planet != null)
                {
                    //Fill infos only for planet
                    planet.InitialRotation = GetVector2(nodeSpatialObject.Attributes["InitialRotation"].Value);
                    planet.IndexRendering = int.Parse(nodeSpatialObject.Attributes["IndexRendering"].Value);

                    // Flag attributes hold "1" when written. Only their presence is checked here,
                    // never their value.
                    if (nodeSpatialObject.HasAttribute("IsOccupiedByEnemy"))
                    {
                        planet.IsOccupiedByEnemy = true;
                    }

                    if (nodeSpatialObject.HasAttribute("HasArtifact"))
                    {
                        planet.HasArtifact = true;
                    }

                    // CanEncounterLife works the other way round: a missing attribute clears the
                    // flag. SaveGame writes it only for garden planets that can encounter life, so
                    // every other planet loads with false.
                    if (!nodeSpatialObject.HasAttribute("CanEncounterLife"))
                    {
                        planet.CanEncounterLife = false;
                    }

                    if (nodeSpatialObject.HasAttribute("DiplomacyType"))
                    {
                        // DiplomacyType is stored as the enum's integer value and cast back
                        // directly.
                        planet.DiplomacyType = (AlienDiplomacyType)int.Parse(nodeSpatialObject.Attributes["DiplomacyType"].Value);
                    }

                    if (nodeSpatialObject.HasAttribute("AlienId"))
                    {
                        planet.AlienId = int.Parse(nodeSpatialObject.Attributes["AlienId"].Value);
                    }

                    if (nodeSpatialObject.HasAttribute("RingId"))
                    {
                        planet.RingId = int.Parse(nodeSpatialObject.Attributes["RingId"].Value);
                    }

                    if (nodeSpatialObject.HasAttribute("Size"))
                    {
                        planet.Size = float.Parse(nodeSpatialObject.Attributes["Size"].Value);
                    }
                }


                //Resources quantity 
                var listQuantityResource = spatialObject as IHasResources;
                // Every child of a resource-holding object is read as a resource with Type and
                // Tons attributes.
                if (listQuantityResource != null)
                {
                    //Looking for the main resource of the planet
                    float bestResourceQuantity = float.MinValue;

                    // The list is replaced rather than appended to, so generated quantities do not
                    // mix with the saved ones.
                    listQuantityResource.ListResourceQuantity = new List<ResourceQuantity>();
                    for (int k = 0; k < nodeSpatialObject.ChildNodes.Count; k++)
                    {
                        var nodeQuantityResource = nodeSpatialObject.ChildNodes.Item(k);
                        var quantityResource = new ResourceQuantity();
                        quantityResource.ResourceType = (ResourceType)Enum.Parse(typeof(ResourceType), nodeQuantityResource.Attributes["Type"].Value);
                        quantityResource.Tons = int.Parse(nodeQuantityResource.Attributes["Tons"].Value);
                        // SaveGame writes each resource's InitialTons as Tons, so after a load
                        // both fields hold that saved value.
                        quantityResource.InitialTons = quantityResource.Tons;

                        listQuantityResource.ListResourceQuantity.Add(quantityResource);

                        // For planets the main resource is the one with the most tons. The
                        // comparison is strict, so a tie keeps the earlier entry. For example,
                        // tons 5, 12, 12 pick the first 12.
                        if (spatialObject is PlanetInfo && quantityResource.Tons > bestResourceQuantity)
                        {
                            bestResourceQuantity = quantityResource.Tons;
                            ((PlanetInfo)spatialObject).MainResource = Data.Instance.Resources.Find(r => r.Type == quantityResource.ResourceType);
                        }
                    }
                }

                // The object is added in file order, which is the order SaveGame walked
                // ListSpatialObjectInfos.
                star.AddSpatialObjectInfo(spatialObject);
            }
        }

        // We load information about supaceship
        XmlElement nodeSpaceShip = (XmlElement)docSave.DocumentElement.SelectSingleNode("/Root/SpaceShip");
        // Only the player's ship is read here. It is the Root/SpaceShip element, not the SpaceShip
        // elements nested inside abandoned ships.
        SpaceShipType spaceShipType = (SpaceShipType)Enum.Parse(typeof(SpaceShipType), nodeSpaceShip.Attributes["TypeSpaceShip"].Value);

        // Create spaceship
        SpaceShip miniSpaceShip = null;
        // CreateSpaceShip also returns the small galaxy-map ship through the out parameter. The
        // view uses its sprite renderer next.
        GameplayManager.Instance.Player.SpaceShip = View.Instance.SpaceShipView.CreateSpaceShip(spaceShipType, out miniSpaceShip);
        GameplayManager.Instance.Player.SpaceShip.Init(View.Instance.SpaceShipView.ui.Specs);

        View.Instance.CurrentMiniSpaceShip = miniSpaceShip.ui.SpaceShipImage.GetComponent<SpriteRenderer>();
        // Fuel, oxygen and hull are restored after Init.
        GameplayManager.Instance.Player.Fuel = int.Parse(nodeSpaceShip.Attributes["Fuel"].Value);
        GameplayManager.Instance.Player.Oxygen = int.Parse(nodeSpaceShip.Attributes["Oxygen"].Value);
        GameplayManager.Instance.Player.Hull = int.Parse(nodeSpaceShip.Attributes["Hull"].Value);

        //Update all slot for the main space ship
        LoadGameSpaceship(GameplayManager.Instance.Player.SpaceShip, nodeSpaceShip);

        //Set the current star
        int indexCurrentStar = int.Parse(nodePlayer.Attributes["IndexCurrentStar"].Value);
        // The current star is looked up among the regenerated stars by index, and the selection is
        // set to the same star.
        GameplayManager.Instance.Player.CurrentStar = listStars.Find(s => s.Index == indexCurrentStar);
        GameplayManager.Instance.Player.SelectedStar = GameplayManager.Instance.Player.CurrentStar;

        //Set position of the camera to our star
        var newPosition = GameplayManager.Instance.Player.CurrentStar.transform.position;
        // The camera takes the star's x and y. Its existing z is added to the star's z, which
        // keeps the camera's depth offset.
        View.Instance.CameraStars.transform.position = newPosition + new Vector3(0, 0, View.Instance.CameraStars.transform.position.z);
        // The galaxy input anchor, moveable root, range display and inverted-colour layer are all
        // moved to the star. The inverted-colour layer sits 50 units further along z.
        View.Instance.GalaxyInput.anchoredPosition = View.Instance.CameraStars.transform.position;

        View.Instance.GalaxyMoveable.position = newPosition;
        View.Instance.GalaxyRange.position = View.Instance.GalaxyMoveable.position;
        View.Instance.GalaxyInvertColor.position = View.Instance.GalaxyMoveable.position + new Vector3(0, 0, 50);

        // InitGame runs only after the player, ship, stars and camera are restored, just as the
        // new-game path calls it after CreateGalaxy.
        View.Instance.GalaxyView.InitGame();

        //SetActive green cylinder
        if (GameplayManager.Instance.Player.IsNightBeaconGreenViewed)
        {
            // Each objective the player has already viewed gets its Show call with false after
            // InitGame.
            View.Instance.GalaxyView.ShowGreenObjective(false);
        }

        //SetActive Blue cylinder
        if (GameplayManager.Instance.Player.IsFirstContactBlueViewed)
        {
            View.Instance.GalaxyView.ShowBlueObjective(false);
        }

        //SetActive yellow cylinder
        if (GameplayManager.Instance.Player.IsSOSYellowViewed)
        {
            View.Instance.GalaxyView.ShowYellowObjective(false);
        }
    }

    /// <summary>
    /// Loads the abandonned space ship.
    /// </summary>
    /// <param name="nodeAbSpaceShip">The node space ship.</param>
    public static AbandonnedSpaceShipInfo LoadAbandonnedSpaceShip(XmlElement nodeAbSpaceShip)
    {
        // Reads the layout that SaveGameSpaceship writes. It is static and public, so
        // abandoned-ship XML can be parsed without an instance.
        AbandonnedSpaceShipInfo abSpaceShip = new AbandonnedSpaceShipInfo();

        // TypeSpaceShip, Fuel, Oxygen and Hull are required, and parsing throws if any of them is
        // missing.
        abSpaceShip.SpaceShipType = (SpaceShipType)Enum.Parse(typeof(SpaceShipType), nodeAbSpaceShip.Attributes["TypeSpaceShip"].Value);
        abSpaceShip.ListSlotItem = new List<SlotItem>();
        abSpaceShip.Fuel = int.Parse(nodeAbSpaceShip.Attributes["Fuel"].Value);
        abSpaceShip.Oxygen = int.Parse(nodeAbSpaceShip.Attributes["Oxygen"].Value);
        abSpaceShip.Hull = int.Parse(nodeAbSpaceShip.Attributes["Hull"].Value);

        // IsUsed, IsViewed and IsUserGenerated are presence-only flags, matching the "1" markers
        // SaveGameSpaceship writes when a flag is true.
        if (nodeAbSpaceShip.HasAttribute("IsUsed"))
        {
            abSpaceShip.IsUsed = true;
        }

        if (nodeAbSpaceShip.HasAttribute("IsViewed"))
        {
            abSpaceShip.IsViewed = true;
        }

        if (nodeAbSpaceShip.HasAttribute("IsUserGenerated"))
        {
            abSpaceShip.IsUserGenerated = true;
        }

        // Each child is one slot item, named BrokenSlot, Resource or Technology. Elements with any
        // other name are skipped.
        for (int i = 0; i < nodeAbSpaceShip.ChildNodes.Count; i++)
        {
            var nodeSlotItem = nodeAbSpaceShip.ChildNodes[i] as XmlElement;

            if (nodeSlotItem.Name == "BrokenSlot")
            {
                var slotItem = new BrokenSlotItem();

                slotItem.IndexSlot = int.Parse(nodeSlotItem.Attributes["IndexSlot"].Value);

                abSpaceShip.ListSlotItem.Add(slotItem);
            }
            else if (nodeSlotItem.Name == "Resource")
            {
                var type = (ResourceType)Enum.Parse(typeof(ResourceType), nodeSlotItem.Attributes["Type"].Value);
                var slotItem = new ResourceItem();

                slotItem.IndexSlot = int.Parse(nodeSlotItem.Attributes["IndexSlot"].Value);
                // The resource definition is looked up in Data by type, so the saved type name
                // must match a loaded resource.
                slotItem.Resource = Data.Instance.Resources.Find(r => r.Type == type);
                slotItem.Tons = int.Parse(nodeSlotItem.Attributes["Tons"].Value);

                abSpaceShip.ListSlotItem.Add(slotItem);
            }
            else if (nodeSlotItem.Name == "Technology")
            {
                var type = (TechnologyType)Enum.Parse(typeof(TechnologyType), nodeSlotItem.Attributes["Type"].Value);
                var slotItem = new TechnologyItem();

                slotItem.IndexSlot = int.Parse(nodeSlotItem.Attributes["IndexSlot"].Value);
                slotItem.Technology = Data.Instance.Technologies.Find(r => r.Type == type);

                // IsBreaked marks a technology that was not working when saved.
                if (nodeSlotItem.HasAttribute("IsBreaked"))
                {
                    slotItem.IsWorking = false;
                }

                abSpaceShip.ListSlotItem.Add(slotItem);
            }
        }

        return abSpaceShip;
    }

    /// <summary>
    /// Loads the game spaceship.
    /// </summary>
    /// <param name="spaceShip">The space ship.</param>
    /// <param name="nodeSpaceShip">The node space ship.</param>
    private void LoadGameSpaceship(SpaceShip spaceShip, XmlElement nodeSpaceShip)
    {
        // Unlike LoadAbandonnedSpaceShip, which builds plain data objects, this places live slot
        // items into the ship's existing slot UI.
        for (int i = 0; i < nodeSpaceShip.ChildNodes.Count; i++)
        {
            var nodeSlotItem = nodeSpaceShip.ChildNodes[i] as XmlElement;
            var indexSlot = int.Parse(nodeSlotItem.Attributes["IndexSlot"].Value);
            // The slot is found by its Index among the ship's slots, so IndexSlot values must
            // match the slots of the ship type just created.
            var slot = spaceShip.ui.ListEmptySlot.Find(es => es.Index == indexSlot);

            if (nodeSlotItem.Name == "BrokenSlot")
            {
                //Create broken slot item
                slot.IsBroken = true;

                // Broken-slot and resource items are instantiated from prefabs at the slot's
                // position and then parented under the slot.
                var prefab = Instantiate(RenderingReference.Instance.RenderingData.PrefabBrokenSlotItem.Reference, slot.transform.position, Quaternion.identity) as Transform;
                BrokenSlotItem slotItem = prefab.GetComponent<BrokenSlotItem>();
                prefab.SetParent(slot.transform);
                // The local scale is reset after SetParent because reparenting with the world
                // position kept can change the local scale.
                slotItem.transform.localScale = Vector3.one;
                slotItem.Init(slot);
            }
            else if (nodeSlotItem.Name == "Resource")
            {
                //Create resource slot item
                var type = (ResourceType)Enum.Parse(typeof(ResourceType), nodeSlotItem.Attributes["Type"].Value);
                var tons = int.Parse(nodeSlotItem.Attributes["Tons"].Value);

                var prefab = Instantiate(RenderingReference.Instance.RenderingData.PrefabResourceItem.Reference, slot.transform.position, Quaternion.identity) as Transform;
                ResourceItem slotItem = prefab.GetComponent<ResourceItem>();
                prefab.SetParent(slot.transform);
                slotItem.transform.localScale = Vector3.one;
                slotItem.Init(slot, type, tons);
            }
            else if (nodeSlotItem.Name == "Technology")
            {
                //Create technology slot item
                var type = (TechnologyType)Enum.Parse(typeof(TechnologyType), nodeSlotItem.Attributes["Type"].Value);
                var technology = Data.Instance.Technologies.Find(r => r.Type == type);
                // Technology items are created through the ship itself rather than from a prefab
                // here.
                var slotItem = spaceShip.CreateTechnologyItem(technology, slot);

                if (nodeSlotItem.HasAttribute("IsBreaked"))
                {
                    // A broken technology is restored by switching the created item out of
                    // service.
                    slotItem.SetOutOfService();
                }
            }
        }
    }

    /// <summary>
    /// Gets the vector3.
    /// </summary>
    /// <param name="value">The value.</param>
    private Vector3 GetVector3(string value)
    {
        // Parses text in the "(x, y, z)" form that Vector3.ToString writes.
        Vector3 result = Vector3.zero;
        value = value.Replace("(", string.Empty).Replace(")", string.Empty);
        // For example, "(1.5, -2, 3)" loses its parentheses, then splits on ", " into "1.5", "-2"
        // and "3", giving x=1.5, y=-2, z=3.
        var info = value.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries);
        result.x = float.Parse(info[0]);
        result.y = float.Parse(info[1]);
        result.z = float.Parse(info[2]);

        return result;
    }

    /// <summary>
    /// Gets the vector2.
    /// </summary>
    /// <param name="value">The value.</param>
    private Vector2 GetVector2(string value)
    {
        // Same approach as GetVector3 for the "(x, y)" form. For example, "(0.5, 90)" gives x=0.5,
        // y=90.
        Vector2 result = Vector2.zero;
        value = value.Replace("(", string.Empty).Replace(")", string.Empty);
        var info = value.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries);
        result.x = float.Parse(info[0]);
        result.y = float.Parse(info[1]);

        return result;
    }

    #endregion

    #region Save

    /// <summary>
    /// Saves the game during adventure mode.
    /// </summary>
    public void SaveGame()
    {
        // Builds the whole document in memory first. The file is written only at the end, through
        // EncryptFile.
        XmlDocument docSave = new XmlDocument();
        XmlNode root = docSave.CreateElement("Root");
        docSave.AppendChild(root);

        XmlElement nodePlayer = docSave.CreateElement("Player");
        XmlElement nodeStars = docSave.CreateElement("Stars");
        XmlElement nodeSpaceShip = docSave.CreateElement("SpaceShip");
        // The order of the three children is not relied on, because loading finds each one by tag
        // name or path.
        root.AppendChild(nodePlayer);
        root.AppendChild(nodeStars);
        root.AppendChild(nodeSpaceShip);

        // Every attribute is written with ToString, and LoadSavedGame parses it back with the
        // matching Parse method. Version is written here, but LoadSavedGame does not read it.
        nodePlayer.SetAttribute("Seed", GameplayManager.Instance.Player.Seed.ToString());
        nodePlayer.SetAttribute("Version", GameplayManager.Instance.Parameters.Version.ToString());
        // CurrentStar must be set here, because its Index is read without a check.
        nodePlayer.SetAttribute("IndexCurrentStar", GameplayManager.Instance.Player.CurrentStar.Index.ToString());
        nodePlayer.SetAttribute("TelescopeRange", GameplayManager.Instance.Player.TelescopeRange.ToString());
        nodePlayer.SetAttribute("SpaceFolderRange", GameplayManager.Instance.Player.SpaceFolderRange.ToString());
        nodePlayer.SetAttribute("InterplanetaryRange", GameplayManager.Instance.Player.InterplanetaryRange.ToString());
        nodePlayer.SetAttribute("DrillCapacity", GameplayManager.Instance.Player.DrillCapacity.ToString());
        nodePlayer.SetAttribute("CurrentStarPosition", GameplayManager.Instance.Player.CurrentStarPosition.ToString());
        nodePlayer.SetAttribute("LastChanceUsed", GameplayManager.Instance.Player.LastChanceUsed.ToString());
        nodePlayer.SetAttribute("CountVisitedStars", GameplayManager.Instance.Player.CountVisitedStars.ToString());
        nodePlayer.SetAttribute("CountSpaceShipUsed", GameplayManager.Instance.Player.CountSpaceShipUsed.ToString());
        nodePlayer.SetAttribute("CountSpaceShipViewed", GameplayManager.Instance.Player.CountSpaceShipViewed.ToString());
        nodePlayer.SetAttribute("CountStarsDestroyed", GameplayManager.Instance.Player.CountStarsDestroyed.ToString());
        nodePlayer.SetAttribute("CountPlanetsTerraformed", GameplayManager.Instance.Player.CountPlanetsTerraformed.ToString());
        nodePlayer.SetAttribute("CountWormholeJumps", GameplayManager.Instance.Player.CountWormholeJumps.ToString());
        nodePlayer.SetAttribute("IsFirstContactBlueViewed", GameplayManager.Instance.Player.IsFirstContactBlueViewed.ToString());
        nodePlayer.SetAttribute("IsNightBeaconGreenViewed", GameplayManager.Instance.Player.IsNightBeaconGreenViewed.ToString());
        nodePlayer.SetAttribute("IsLegacyRedViewed", GameplayManager.Instance.Player.IsLegacyRedViewed.ToString());
        nodePlayer.SetAttribute("IsSOSYellowViewed", GameplayManager.Instance.Player.IsSOSYellowViewed.ToString());
        // Each list becomes an element with one Node child per entry, which LoadGameList reads
        // back.
        SaveGameList<TechnologyType>(nodePlayer, "ListLearnTechnologies", GameplayManager.Instance.Player.ListLearnTechnologies);
        SaveGameList<int>(nodePlayer, "AlienRacesIdDiscovered", GameplayManager.Instance.Player.AlienRacesIdDiscovered);
        SaveGameList<TechnologyType>(nodePlayer, "ListKnownTechnologies", GameplayManager.Instance.Player.ListKnownTechnologies);
        SaveGameList<string>(nodePlayer, "ListKnownWords", GameplayManager.Instance.Player.ListKnownWords);
        SaveGameList<int>(nodePlayer, "ListUnknownArtifacts", GameplayManager.Instance.Player.ListUnknownArtifacts);

        //Save all stars
        foreach (var star in View.Instance.GalaxyView.Stars)
        {
            // Only stars that finished initialization are written. On load, every other star keeps
            // what CreateGalaxy generated from the seed.
            if (star.IsInitializationFinished)
            {
                XmlElement nodeStar = docSave.CreateElement("Star");
                nodeStars.AppendChild(nodeStar);
                nodeStar.SetAttribute("Index", star.Index.ToString());
                nodeStar.SetAttribute("StarSize", star.StarSize.ToString());
                // The star type is written as its integer value. All the other enums in this
                // method are written by name.
                nodeStar.SetAttribute("StarType", ((int)star.Type).ToString());
                nodeStar.SetAttribute("IsVisited", star.IsVisited.ToString());
                nodeStar.SetAttribute("IsExplored", star.IsExplored.ToString());

                //Planet, comet, planetoid, spacestation, spaceship, star....
                foreach (var spatialObjectInfo in star.ListSpatialObjectInfos)
                {
                    var planet = spatialObjectInfo as PlanetInfo;
                    var spaceStation = spatialObjectInfo as SpaceStationInfo;
                    var spaceShip = spatialObjectInfo as AbandonnedSpaceShipInfo;
                    var listQuantityResource = spatialObjectInfo as IHasResources;

                    // One SO element per spatial object, in list order. Type holds the
                    // SpatialObjectType name that LoadSavedGame switches on.
                    XmlElement nodeSpatialObject = docSave.CreateElement("SO");
                    nodeStar.AppendChild(nodeSpatialObject);
                    nodeSpatialObject.SetAttribute("Type", spatialObjectInfo.Type.ToString());

                    //Resources
                    if (listQuantityResource != null)
                    {
                        // Resource children go directly under the SO element, and LoadSavedGame
                        // reads every child of a resource holder as one resource.
                        foreach (var quantityResource in listQuantityResource.ListResourceQuantity)
                        {
                            XmlElement nodeQuantityResource = docSave.CreateElement("Resource");
                            nodeSpatialObject.AppendChild(nodeQuantityResource);
                            nodeQuantityResource.SetAttribute("Type", quantityResource.ResourceType.ToString());
                            // InitialTons is written in the Tons attribute.
                            nodeQuantityResource.SetAttribute("Tons", quantityResource.InitialTons.ToString());
                        }
                    }

                    if (spatialObjectInfo is PlanetInfo)
                    {
                        //Planet
                        nodeSpatialObject.SetAttribute("InitialRotation", planet.InitialRotation.ToString());
                        nodeSpatialObject.SetAttribute("IndexRendering", planet.IndexRendering.ToString());
                        // Optional planet data is written only when it differs from the default,
                        // as presence flags or values. LoadSavedGame treats a missing attribute as
                        // the default.
                        if (planet.IsOccupiedByEnemy)
                        {
                            nodeSpatialObject.SetAttribute("IsOccupiedByEnemy", "1");
                        }

                        if (planet.HasArtifact)
                        {
                            nodeSpatialObject.SetAttribute("HasArtifact", "1");
                        }

                        // Life, alien and diplomacy data are written only for garden planets, and
                        // AlienId and DiplomacyType only when life can be encountered.
                        if (planet.Type == SpatialObjectType.GardenPlanet)
                        {
                            if (planet.CanEncounterLife)
                            {
                                nodeSpatialObject.SetAttribute("CanEncounterLife", "1");
                            }

                            // An AlienId of -1 means no alien and is left out. A Neutral diplomacy
                            // type is left out the same way.
                            if (planet.AlienId != -1 && planet.CanEncounterLife)
                            {
                                nodeSpatialObject.SetAttribute("AlienId", planet.AlienId.ToString());
                            }

                            if (planet.DiplomacyType != AlienDiplomacyType.Neutral && planet.CanEncounterLife)
                            {
                                nodeSpatialObject.SetAttribute("DiplomacyType", ((int)planet.DiplomacyType).ToString());
                            }
                        }

                        // A RingId of -1 or less is left out.
                        if (planet.RingId > -1)
                        {
                            nodeSpatialObject.SetAttribute("RingId", planet.RingId.ToString());
                        }

                        nodeSpatialObject.SetAttribute("Size", planet.Size.ToString());
                    }

                    //Space station
                    if (spatialObjectInfo is SpaceStationInfo)
                    {
                        // The station's gauge type is written by name and parsed back with
                        // Enum.Parse.
                        nodeSpatialObject.SetAttribute("TypeJauge", spaceStation.TypeJauge.ToString());
                    }

                    //Abandonned spaceship
                    if (spatialObjectInfo is AbandonnedSpaceShipInfo)
                    {
                        // A nested SpaceShip element holds the abandoned ship. It is the first
                        // child that LoadSavedGame hands to LoadAbandonnedSpaceShip.
                        XmlElement nodeSpaceShipInfo = docSave.CreateElement("SpaceShip");
                        nodeSpatialObject.AppendChild(nodeSpaceShipInfo);

                        SaveGameSpaceship(spaceShip.Fuel, spaceShip.Oxygen, spaceShip.Hull, spaceShip.SpaceShipType, spaceShip.IsUsed, spaceShip.IsViewed, spaceShip.IsUserGenerated, spaceShip.ListSlotItem, nodeSpaceShipInfo);
                    }
                }
            }
        }

        //Save main space ship
        SaveGameSpaceship(
            GameplayManager.Instance.Player.Fuel,
            GameplayManager.Instance.Player.Oxygen,
            GameplayManager.Instance.Player.Hull,
            GameplayManager.Instance.Player.SpaceShip.Type,
            null,
            null,
            null,
            GameplayManager.Instance.Player.SpaceShip.GetSlotItems(),
            nodeSpaceShip);

        // This creates the save folder, which may not exist yet on desktop.
        // Directory.CreateDirectory does nothing when the folder already exists.
        Directory.CreateDirectory(Path.GetDirectoryName(SaveFilePath));

        MemoryStream memoryStream = new MemoryStream();
        docSave.Save(memoryStream);
        // docSave.Save leaves the stream at its end, so it is rewound for EncryptFile's read loop.
        memoryStream.Position = 0;
        // The saved-progress message shows only once the file is written.
        if (EncryptFile(memoryStream, SaveFilePath, EncryptionKey))
        {
            MainView.Instance.ShowProgressSaved();
        }
    }

    /// <summary>
    /// Reads a list that SaveGameList wrote. The nodeName path starts from the document root, for
    /// example "/Root/Player/ListKnownWords".
    /// </summary>
    private List<T> LoadGameList<T>(XmlDocument doc, string nodeName)
    {
        var result = new List<T>();
        var node = doc.DocumentElement.SelectSingleNode(nodeName) as XmlElement;

        // An element with no Node children yields an empty list.
        foreach (XmlElement child in node.ChildNodes)
        {
            var value = child.GetAttribute("Value");

            // Enums go through Enum.Parse because Convert.ChangeType cannot turn a string into an
            // enum. The enum path accepts both names and numeric text.
            if (typeof(T).IsEnum)
            {
                result.Add((T)Enum.Parse(typeof(T), value));
            }
            else
            {
                // Other types, such as int and string, are converted from the Value text. For
                // example, "7" becomes 7 for a List<int>.
                result.Add((T)Convert.ChangeType(value, typeof(T)));
            }
        }

        return result;
    }

    /// <summary>
    /// Writes a list as a child element named childName, with one Node element per entry whose
    /// Value is the entry's ToString. For example, [3, 7] gives Node Value="3" and Node Value="7".
    /// </summary>
    private void SaveGameList<T>(XmlNode parent, string childName, List<T> list)
    {
        var nodeRoot = parent.OwnerDocument.CreateElement(childName);
        parent.AppendChild(nodeRoot);

        // An empty list still writes its element, so LoadGameList finds it and returns an empty
        // list.
        foreach (var data in list)
        {
            var nodeData = parent.OwnerDocument.CreateElement("Node");
            nodeData.SetAttribute("Value", data.ToString());
            nodeRoot.AppendChild(nodeData);
        }
    }

    /// <summary>
    /// Saves the game spaceship.
    /// </summary>
    /// <param name="fuel">The fuel.</param>
    /// <param name="oxygen">The oxygen.</param>
    /// <param name="hull">The hull.</param>
    /// <param name="spaceShipType">Type of the space ship.</param>
    /// <param name="isUsed">The is used.</param>
    /// <param name="isViewed">The is viewed.</param>
    /// <param name="isUserGen">The is user generated.</param>
    /// <param name="listSlotItems">The list slot items.</param>
    /// <param name="parent">The parent.</param>
    public static void SaveGameSpaceship(int fuel, int oxygen, int hull, SpaceShipType spaceShipType, bool? isUsed, bool? isViewed, bool? isUserGen, List<SlotItem> listSlotItems, XmlElement parent)
    {
        // Shared layout for the player's ship and abandoned ships: four required attributes,
        // optional flags, then one child per slot item. LoadAbandonnedSpaceShip and
        // LoadGameSpaceship read it back.
        parent.SetAttribute("TypeSpaceShip", spaceShipType.ToString());
        parent.SetAttribute("Fuel", fuel.ToString());
        parent.SetAttribute("Oxygen", oxygen.ToString());
        parent.SetAttribute("Hull", hull.ToString());

        // A null flag and a false flag both write nothing, so on load either one reads as false.
        if (isUsed != null && isUsed.Value)
        {
            parent.SetAttribute("IsUsed", "1");
        }

        if (isViewed != null && isViewed.Value)
        {
            parent.SetAttribute("IsViewed", "1");
        }

        if (isUserGen != null && isUserGen.Value)
        {
            parent.SetAttribute("IsUserGenerated", "1");
        }

        // Each slot item becomes a BrokenSlot, Resource or Technology child with its IndexSlot.
        foreach (var item in listSlotItems)
        {
            // Broken slot
            if (item is BrokenSlotItem)
            {
                XmlElement nodeBroken = parent.OwnerDocument.CreateElement("BrokenSlot");
                parent.AppendChild(nodeBroken);
                nodeBroken.SetAttribute("IndexSlot", item.IndexSlot.ToString());
            }
            else if (item is ResourceItem)
            {
                // Slot fill by resource
                ResourceItem res = item as ResourceItem;
                XmlElement node = parent.OwnerDocument.CreateElement("Resource");
                parent.AppendChild(node);
                node.SetAttribute("IndexSlot", res.IndexSlot.ToString());
                node.SetAttribute("Type", res.Resource.Type.ToString());
                node.SetAttribute("Tons", res.Tons.ToString());
            }

            // Slot fill by technology
            if (item is TechnologyItem)
            {
                // Technology items are checked with a separate if, not an else-if on the previous
                // checks.
                TechnologyItem tech = item as TechnologyItem;
                XmlElement node = parent.OwnerDocument.CreateElement("Technology");
                parent.AppendChild(node);
                node.SetAttribute("IndexSlot", tech.IndexSlot.ToString());

                // A non-working technology gets the IsBreaked flag, which loading turns back into
                // a broken or out-of-service item.
                if (!tech.IsWorking)
                {
                    node.SetAttribute("IsBreaked", "1");
                }

                node.SetAttribute("Type", tech.Technology.Type.ToString());
            }
        }
    }

    #endregion

    /// <summary>
    /// Deletes the saved game.
    /// </summary>
    public void DeleteSavedGame()
    {
        // File.Delete does not fail when the file is missing, though it does throw when the folder
        // is missing.
        File.Delete(SaveFilePath);
    }

    #region Cipher Method

    /// <summary>
    /// A failure is logged and returns false; FileMode.Create truncates the old file first, so a
    /// failure mid-write can leave a partial save.
    /// </summary>
    private bool EncryptFile(MemoryStream stream, string outputFile, string skey)
    {
        // The save is encrypted with Rijndael at its default settings. The UTF-8 bytes of the key
        // and IV strings must have lengths it accepts, which for the IV is 16 bytes at the default
        // 128-bit block.
        try
        {
            // Create instance of Rijndael for
            // symetric encryption of the data.
            using (RijndaelManaged rm = new RijndaelManaged())
            {
                var key = Encoding.UTF8.GetBytes(skey);
                var iv = Encoding.UTF8.GetBytes(EncryptionIV);

                // Create FileStream for creating files.
                using (FileStream fileStreamOutput = new FileStream(outputFile, FileMode.Create))
                {
                    // Create CryptoStream for encryption.
                    using (ICryptoTransform sse = rm.CreateEncryptor(key, iv))
                    {
                        // CryptoStream is the innermost using, so it is disposed first. That
                        // writes the final padded block before the file stream closes.
                        using (CryptoStream cryptostream = new CryptoStream(fileStreamOutput, sse, CryptoStreamMode.Write))
                        {
                            // Create variable to help with read and write.
                            int data;

                            // Read from the input files, then encrypt and
                            // write to the output file.
                            while ((data = stream.ReadByte()) != -1)
                            {
                                // Copies one byte at a time from the XML stream's current
                                // position, which is why SaveGame rewinds it first.
                                cryptostream.WriteByte((byte)data);
                            }
                        }
                    }
                }
            }
            // Reached only after every using block has disposed, so the file is complete when true
            // is returned.
            return true;
        }
        catch (Exception exp)
        {
            UnityEngine.Debug.LogError(exp.Message);
            return false;
        }
    }

    /// <summary>
    /// Static because it touches only its arguments and constants; the key and IV must match
    /// EncryptFile exactly or decryption fails with a padding error, which is logged and thrown on.
    /// </summary>
    private static void DecryptFile(string inputFile, MemoryStream stream, string skey)
    {
        // Reverses EncryptFile with the same settings and writes the plaintext into the caller's
        // stream from its current position.
        try
        {
            // Create instance of Rijndael for
            // symetric decryption of the data.
            using (RijndaelManaged rm = new RijndaelManaged())
            {
                var key = Encoding.UTF8.GetBytes(skey);
                var iv = Encoding.UTF8.GetBytes(EncryptionIV);

                // Create FileStream for opening files.
                using (FileStream fileStreamInput = new FileStream(inputFile, FileMode.Open))
                {
                    // Create CryptoStream for decryption.
                    using (ICryptoTransform sdd = rm.CreateDecryptor(key, iv))
                    {
                        // Reading through the CryptoStream decrypts as it goes, and the padding of
                        // the last block is checked when the end is reached.
                        using (CryptoStream cryptostreamDecr = new CryptoStream(fileStreamInput, sdd, CryptoStreamMode.Read))
                        {
                            // Create variable to help with read and write.
                            int data;

                            // Read from the input files, then decrypt and
                            // write to the output file.
                            while ((data = cryptostreamDecr.ReadByte()) != -1)
                            {
                                // Each decrypted byte is appended to the caller's MemoryStream,
                                // leaving its position at the end.
                                stream.WriteByte((byte)data);
                            }
                        }
                    }
                }
            }
        }
        catch (Exception exp)
        {
            UnityEngine.Debug.LogError(exp.Message);
            // The exception is rethrown after logging, so LoadSavedGame stops before parsing
            // anything.
            throw;
        }
    }

    #endregion
    #endregion
    #endregion
}
