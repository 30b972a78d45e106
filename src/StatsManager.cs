/*
 * Exposes the most recently enabled StatsManager through Instance and defines stat-name constants
 * to pass to SetStat.
 */
using UnityEngine;

public class StatsManager : MonoBehaviour
{

    public static StatsManager Instance;

    public const string CONNECTION = "connection";
    public const string STAR_VISITED = "starVisited";

    void OnEnable()
    {
        Instance = this;
    }

    public void SetStat(string statName)
    {

    }

}
