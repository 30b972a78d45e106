using UnityEngine;

public static class Dice
{
    /// <summary>
    /// Return true if the result of the dice is not above the value.
    /// </summary>
    /// <param name="faces">Number of faces on the dice</param>
    /// <param name="valueSuccess">Value required to be successful</param>
    public static bool Roll(float faces, float valueSuccess)
    {
        // The int overload excludes its max, and faces is truncated. Six faces roll 0 to 5.
        float result = Dice.Range(0, (int)faces);
        // A valueSuccess of 0 still succeeds on a roll of 0. With 6 faces and a value of 2, three
        // of the six results succeed.
        return (valueSuccess >= result);
    }

    /// <summary>
    /// Returns a random float number between and min [inclusive] and max [inclusive]
    /// </summary>
    public static float Range(float min, float max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    /// <summary>
    /// Returns a random integer between min [inclusive] and max [exclusive]
    /// </summary>
    public static int Range(int min, int max)
    {
        return UnityEngine.Random.Range(min, max);
    }

    /// <summary>
    /// Returns a random float number between 0 [inclusive] and 1 [inclusive]
    /// </summary>
    public static float value
    {
        get
        {
            return UnityEngine.Random.value;
        }
    }
}
