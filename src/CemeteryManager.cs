/*
 * Keeps a saved list of lost player ships, each tied to the star index where it was lost, for
 * later lookup as abandoned ships. OnEnable sets the static Instance and reloads the list from the
 * "Cemetery" PlayerPrefs string. AddShipToCemetery filters by star index and game-over cause,
 * replaces any entry for the same star, appends the new one, trims the oldest past the cap and
 * writes the list back. The stored form is XML built and parsed here, with each ship element
 * handed to SaveManager.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml;

public class CemeteryManager : MonoBehaviour
{
	public static CemeteryManager Instance;
	[Header("Game Design")]
	public int maxDerivingSpaceShips = 10;
	/// <summary>
	/// Ships lost at a star index below this are not recorded.
	/// </summary>
	public int minRecordStarIndex = 1;
	public bool saveOnGiveUp = true;
	public bool saveOnOutOfFuel = true;
	public bool saveOnOutOfOxygen = true;
	public bool saveOnOutOfHull = true;
	
	[Header("Debug")]
	public bool dontPurge = true;
	
	/// <summary>
	/// Ordered oldest first, because entries are appended and trimming removes index 0. It is null
	/// until LoadCemetery runs, so the other methods depend on OnEnable having run first.
	/// </summary>
	private List<UserDerivingSpaceShipInfo> userDerivingShips;
	
	/// <summary>
	/// Pairs a recorded ship with the star index where it was lost.
	/// </summary>
	public class UserDerivingSpaceShipInfo
	{
		public int starIndex;
		public Assets.Code.Model.SolarSystem.AbandonnedSpaceShipInfo spaceShipInfo;
	}

	void OnEnable()
	{
		Instance = this;
		
		LoadCemetery();
	}

	public void AddShipToCemetery(SpaceShip currentShip, int starIndex)
	{
		if (starIndex < minRecordStarIndex)
		{
			return;
		}
		
		// Each flag can skip one game-over cause; any other GameOver value falls through and the
		// ship is recorded.
		switch(GameplayManager.Instance.Player.GameOver)
		{
		case GameOverType.GiveUp:
			if (!saveOnGiveUp)
			{
				return;
			}
			break;
		case GameOverType.OutOfFuel :
			if (!saveOnOutOfFuel)
			{
				return;
			}
			break;
		case GameOverType.OutOfOxygen :
			if (!saveOnOutOfOxygen)
			{
				return;
			}
			break;
		case GameOverType.OutOfHull :
			if (!saveOnOutOfHull)
			{
				return;
			}
			break;
		}
		
		// Clears any entry for this star first, so each star index holds at most one ship and the
		// newest loss replaces the older one.
		RemoveDerivingSpaceShip(starIndex);
		
		UserDerivingSpaceShipInfo userDerivingShip = new UserDerivingSpaceShipInfo();
		userDerivingShip.starIndex = starIndex;
		userDerivingShip.spaceShipInfo = new Assets.Code.Model.SolarSystem.AbandonnedSpaceShipInfo();
		userDerivingShip.spaceShipInfo.SpaceShipType = currentShip.Type;
		
		// Giving up keeps the player's real resources. Any other cause stores 0 for the resource
		// that ran out and 100 for the rest. For example, OutOfOxygen gives Fuel 100, Oxygen 0 and
		// Hull 100.
		if (GameplayManager.Instance.Player.GameOver == GameOverType.GiveUp)
		{
			userDerivingShip.spaceShipInfo.Fuel = GameplayManager.Instance.Player.Fuel;
			userDerivingShip.spaceShipInfo.Oxygen = GameplayManager.Instance.Player.Oxygen;
			userDerivingShip.spaceShipInfo.Hull = GameplayManager.Instance.Player.Hull;
		}
		else
		{
			userDerivingShip.spaceShipInfo.Fuel = (GameplayManager.Instance.Player.GameOver == GameOverType.OutOfFuel)? 0 : 100;
			userDerivingShip.spaceShipInfo.Oxygen = (GameplayManager.Instance.Player.GameOver == GameOverType.OutOfOxygen)? 0 : 100;
			userDerivingShip.spaceShipInfo.Hull = (GameplayManager.Instance.Player.GameOver == GameOverType.OutOfHull)? 0 : 100;
		}
		userDerivingShip.spaceShipInfo.ListSlotItem = currentShip.GetSlotItems();
		
		userDerivingShips.Add(userDerivingShip);
		
		// Each call adds a single entry, so removing index 0 once keeps the count at the cap.
		if (userDerivingShips.Count > maxDerivingSpaceShips)
		{
			userDerivingShips.RemoveAt(0);
		}
		
		SaveCemetery();
	}

	public bool HasDerivingSpaceShip(int starIndex)
	{
		// Returns false whenever the CemeteryGates option is off, even if entries exist;
		// GetDerivingSpaceShip does not check this option.
		if(GameplayManager.Instance.Parameters.CemeteryGates == true)
		{
			foreach (UserDerivingSpaceShipInfo userDerivingShip in userDerivingShips)
			{
				if (userDerivingShip.starIndex == starIndex)
				{
					return true;
				}
			}
		}

		return false;
	}

	public Assets.Code.Model.SolarSystem.AbandonnedSpaceShipInfo GetDerivingSpaceShip(int starIndex)
	{
		foreach (UserDerivingSpaceShipInfo userDerivingShip in userDerivingShips)
		{
			if (userDerivingShip.starIndex == starIndex)
			{
				return userDerivingShip.spaceShipInfo;
			}
		}
		
		return null;
	}

	public void RemoveDerivingSpaceShip(int starIndex)
	{
		foreach (UserDerivingSpaceShipInfo userDerivingShip in userDerivingShips)
		{
			if (userDerivingShip.starIndex == starIndex)
			{
				// Returning straight after Remove stops the foreach before it can step over the
				// changed list.
				userDerivingShips.Remove(userDerivingShip);
				
				if (!dontPurge)
				{
					SaveCemetery();
				}
				
				return;
			}
		}
	}

	public void LoadCemetery()
	{
		// Starts from an empty list on every call, so a missing key gives no ships and any entries
		// already in memory are dropped.
		userDerivingShips = new List<UserDerivingSpaceShipInfo>();
		if (PlayerPrefs.HasKey("Cemetery"))
		{
			DecodeFromXML(PlayerPrefs.GetString("Cemetery"));
		}
	}

	private void SaveCemetery()
	{
		// PlayerPrefs.Save is not called here, so this only updates the in-memory PlayerPrefs
		// value.
		PlayerPrefs.SetString("Cemetery", XMLEncode());
	}

	/// <summary>
	/// Builds a Cemetery root with one DerivingItem per entry, each carrying a StarIdx attribute
	/// and a SpaceShip child that SaveManager fills.
	/// </summary>
	private string XMLEncode()
	{
		XmlDocument xmlDoc = new XmlDocument();
		
		XmlNode xmlNode = xmlDoc.CreateElement("Cemetery");
		xmlDoc.AppendChild(xmlNode);
		
		foreach (UserDerivingSpaceShipInfo userDerivingShip in userDerivingShips)
		{
			XmlElement xmlElement = xmlDoc.CreateElement("DerivingItem");
			
			xmlNode.AppendChild(xmlElement);
			xmlElement.SetAttribute("StarIdx", userDerivingShip.starIndex.ToString());
			
			XmlElement spaceShipElement = xmlDoc.CreateElement("SpaceShip");
			xmlElement.AppendChild(spaceShipElement);
			// Each entry is written as a user-generated ship, neither used nor viewed.
			SaveManager.SaveGameSpaceship(userDerivingShip.spaceShipInfo.Fuel, 
			                              userDerivingShip.spaceShipInfo.Oxygen,
			                              userDerivingShip.spaceShipInfo.Hull,
			                              userDerivingShip.spaceShipInfo.SpaceShipType,
			                              isUsed : false,
			                              isViewed : false,
			                              isUserGen : true,
			                              listSlotItems : userDerivingShip.spaceShipInfo.ListSlotItem, 
			                              parent : spaceShipElement);
		}
		
		return xmlDoc.InnerXml;
	}

	private void DecodeFromXML(string xml)
	{
		XmlDocument xmlDoc = new XmlDocument();
		// Stops the parser from resolving external resources while it reads the stored string.
		xmlDoc.XmlResolver = null;
		xmlDoc.InnerXml = xml;
		
		XmlNode xmlNodeCemetery = xmlDoc.GetElementsByTagName("Cemetery")[0];
		
		// Expects every child to be a DerivingItem with a StarIdx attribute and the ship as its
		// first child; Int32.Parse throws if the index is not a number.
		for (int i = 0; i < xmlNodeCemetery.ChildNodes.Count; i++)
		{
			XmlNode xmlNode = xmlNodeCemetery.ChildNodes.Item(i);
			
			UserDerivingSpaceShipInfo userDerivingShip = new UserDerivingSpaceShipInfo();
			userDerivingShip.starIndex = Int32.Parse(xmlNode.Attributes["StarIdx"].Value);
			userDerivingShip.spaceShipInfo = SaveManager.LoadAbandonnedSpaceShip(xmlNode.ChildNodes[0] as XmlElement);
			
			// Entries are appended in document order, which keeps the oldest-first order that
			// XMLEncode wrote.
			userDerivingShips.Add(userDerivingShip);
		}
	}
}
