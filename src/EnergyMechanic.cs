/*
 * Gives a per-level cost in four tiers, chosen by the absolute level index read from GameDB,
 * through one lazily created shared instance.
 */
using UnityEngine;

public class EnergyMechanic
{
    static public EnergyMechanic s_Mgr = null;

    static public EnergyMechanic Instance
    {
        get
        {
            // Created on first access and reused on every later access.
            if (null == s_Mgr)
                s_Mgr = new EnergyMechanic();

            return s_Mgr;
        }
    }

    public int ProvisionCost()
    {
        int level = GameDB.Instance.CurrentLevelIndexAbsolute;
        int nGames = Statistics.Instance.GetIntStat("Games");

        int cost = 0;

        // Levels up to 11 cost 10, levels 12 to 22 cost 15, levels 23 to 35 cost 20, and anything
        // higher costs 25. For example, level 22 gives 15 and level 23 gives 20.
        if (level <= 11)
            return 10 + cost;
        else if(level <= 22)
            return 15 + cost;
        else if(level <= 35)
            return 20 + cost;
        return 25 + cost;
    }

    public float WaitTime()
    {
        int level = GameDB.Instance.CurrentLevelIndexAbsolute;
        // Scales with the level and its tier cost. For example, level 12 gives 12 * 15 = 180.
        float baseTime = level * ProvisionCost();

        // recurring failure compensation driminishing returns
        int nGames = Statistics.Instance.GetIntStat("Games");
        if (nGames > 18) baseTime = Mathf.Max(baseTime, level * 18 / 60);
        if (nGames > 36) baseTime = Mathf.Max(baseTime, level * 36 / 60);
        if (nGames > 72) baseTime = Mathf.Max(baseTime, level * 72 / 60);

        return 0;
    }

}
