/*
 * Draws a ship's power, ecosystem and resistance as three rows of ten bar images. Each bar is
 * coloured by comparing its position with a base count and a bonus-adjusted count.
 * SpaceShip.ComputeBonus calls InitSpecs once the bonus multipliers are set, and for the player's
 * ship it also unlocks full-bar achievements.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

//Description des specs sous forme de barres
public class Specs : MonoBehaviour
{
    private SpaceShip _spaceShip;

    public void InitSpecs(SpaceShip spaceShip)
    {
        this._spaceShip = spaceShip;

        Transform trPower = transform.Find("Power");
        Transform trEcosystem = transform.Find("Ecosystem");
        Transform trResistance = transform.Find("Resistance");

        int powerBase = ComputePowerValue(_spaceShip.GetPower());
        int powerFull = ComputePowerValue(_spaceShip.GetPower() * _spaceShip.BonusPower);

        int ecoBase = ComputeEcosystemValue(_spaceShip.GetEcosystem());
        int ecoFull = ComputeEcosystemValue(_spaceShip.GetEcosystem() * _spaceShip.BonusEcosystem);

        int resBase = ComputeResistanceValue(_spaceShip.GetResistance());
        int resFull = ComputeResistanceValue(_spaceShip.GetResistance() * _spaceShip.BonusResistance);

        // Children 1 to 10 of each row are the bars; child 0 is not recoloured. Bars up to the
        // base count use ColorNoProblem, bars between base and full use ColorWarning, and the rest
        // ColorDeactivate. Counts below 1 or above 10 simply clip.
        for (int i = 1; i < 11; i++)
        {
            Image imagePower = trPower.GetChild(i).GetComponent<Image>();
            Image imageEcosystem = trEcosystem.GetChild(i).GetComponent<Image>();
            Image imageResistance = trResistance.GetChild(i).GetComponent<Image>();

            imagePower.color = RenderingReference.Instance.RenderingData.ColorDeactivate;
            imageEcosystem.color = RenderingReference.Instance.RenderingData.ColorDeactivate;
            imageResistance.color = RenderingReference.Instance.RenderingData.ColorDeactivate;

            if (i <= powerBase)
            {
                imagePower.color = RenderingReference.Instance.RenderingData.ColorNoProblem;
            }
            else if (i <= powerFull)
            {
                imagePower.color = RenderingReference.Instance.RenderingData.ColorWarning;
            }

            if (i <= ecoBase)
            {
                imageEcosystem.color = RenderingReference.Instance.RenderingData.ColorNoProblem;
            }
            else if (i <= ecoFull)
            {
                imageEcosystem.color = RenderingReference.Instance.RenderingData.ColorWarning;
            }

            if (i <= resBase)
            {
                imageResistance.color = RenderingReference.Instance.RenderingData.ColorNoProblem;
            }
            else if (i <= resFull)
            {
                imageResistance.color = RenderingReference.Instance.RenderingData.ColorWarning;
            }
        }

        // Full-bar achievements use the bonus-adjusted counts and apply only to the player's
        // current ship.
        if (spaceShip == GameplayManager.Instance.Player.SpaceShip)
        {
            //Achievement si full perfo
            if (powerFull >= 10)
            {
                AchievementManager.Instance.UnlockAchievement(AchievementType.FullPerformance);
            }

            if (ecoFull >= 10)
            {
                AchievementManager.Instance.UnlockAchievement(AchievementType.FullEcosystem);
            }

            if (resFull >= 10)
            {
                AchievementManager.Instance.UnlockAchievement(AchievementType.FullResistance);
            }
        }
    }

    /// <summary>
    /// Quadratic with its lowest point at an input of 3: an input of 3 gives 1 bar, 2.4 gives 2 and
    /// 0.5 gives 10. Ties round to even.
    /// </summary>
    public int ComputePowerValue(float value)
    {
        return (int)Math.Round(1.44f * value * value - 8.64f * value + 13.96f, MidpointRounding.ToEven);
    }

    /// <summary>
    /// Falls as the input grows, with half-up rounding: 1.35 gives 10 bars and 2 gives 9 (8.83 +
    /// 0.5, floored). A warning band therefore appears only when BonusEcosystem is below 1.
    /// </summary>
    public int ComputeEcosystemValue(float value)
    {
        return (int)Math.Floor(((100f - (value - 1.35f) * 18f) / 10f) + 0.5f);
    }

    /// <summary>
    /// Rises with the input, with half-up rounding: 8 gives 5 bars and 15 gives 10.
    /// </summary>
    public int ComputeResistanceValue(float value)
    {
        return (int)Math.Floor((((value - 1f) * 100f / 14f) / 10f) + 0.5f);
    }
}
