/*
 * Builds a statistics screen by cloning three template text objects as children of this object,
 * giving each clone a localization ID and keeping the clones in list in creation order. Start
 * either lays out a fixed set of stat rows or reads the text asset line by line. It then hides the
 * templates and passes the ordered clones to the alignment component. Stat rows and blanks add two
 * clones each, a plain text line adds one, and a banner adds one or two.
 */
using UnityEngine;
using System.Collections.Generic;

public class StatsList : MonoBehaviour
{
    public GameObject normalTextObject;
    public GameObject valueTextObject;
    public GameObject headerTextObject;
    public TextAsset textasset;
    public AutoAlign alignment;

    /// <summary>
    /// Clones in the order they were created. This order is what reaches the alignment, so the
    /// order of helper calls decides the layout.
    /// </summary>
    public List<GameObject> list = new List<GameObject>();

    private void AddText(string name)
    {
        Debug.Log(name);

        GameObject obj = Utils.InstantiateAsChild(normalTextObject, Vector3.zero, gameObject, false);

        obj.GetComponent<LocalizeText>().SetTextID(name, null);

        list.Add(obj);
    }

    /// <summary>
    /// Adds a label clone and a value clone whose ID is the name with "value" appended, so
    /// "StatsHighScore" also yields "StatsHighScorevalue".
    /// </summary>
    private void AddStat(string name)
    {
        GameObject obj = Utils.InstantiateAsChild(normalTextObject, Vector3.zero, gameObject, false);

        obj.GetComponent<LocalizeText>().SetTextID(name, null);

        list.Add(obj);

        obj = Utils.InstantiateAsChild(valueTextObject, Vector3.zero, gameObject, false);

        obj.GetComponent<LocalizeText>().SetTextID(name + "value", null);

        list.Add(obj);
    }

    /// <summary>
    /// When forceSpace is true, a hidden normal-text clone follows the header, so the header takes
    /// two slots like a stat row. Banners read from the text asset pass false and take one slot.
    /// </summary>
    private void AddBanner(string name, bool forceSpace = true)
    {
        Debug.Log(name);

        GameObject obj = Utils.InstantiateAsChild(headerTextObject, Vector3.zero, gameObject, false);

        obj.GetComponent<LocalizeText>().SetTextID(name, null);

        list.Add(obj);

        if (forceSpace == true)
        {
            obj = Utils.InstantiateAsChild(normalTextObject, Vector3.zero, gameObject, false);

            obj.GetComponent<LocalizeText>().SetTextID("XYZ", null);

            // Turning off the renderer keeps the placeholder's slot in the layout while drawing
            // nothing.
            obj.GetComponent<Renderer>().enabled = false;

            list.Add(obj);
        }
    }

    /// <summary>
    /// Adds two hidden placeholders, which take as many slots as one label/value row.
    /// </summary>
    private void AddBlank()
    {
        Debug.Log(string.Empty);

        GameObject obj = Utils.InstantiateAsChild(normalTextObject, Vector3.zero, gameObject, false);

        obj.GetComponent<LocalizeText>().SetTextID("XYZ", null);

        obj.GetComponent<Renderer>().enabled = false;

        list.Add(obj);

        obj = Utils.InstantiateAsChild(normalTextObject, Vector3.zero, gameObject, false);

        obj.GetComponent<LocalizeText>().SetTextID("XYZ", null);

        obj.GetComponent<Renderer>().enabled = false;

        list.Add(obj);
    }

    // Use this for initialization
    void Start()
    {
        if (textasset == null)
        {
            AddBanner("Statistics");
            AddBlank();
            AddStat("StatsTimePlayed");
            AddStat("StatsGamesPlayed");
            AddStat("StatsPuzzlesSolved");
            AddStat("StatsMissionsComplete");
            AddStat("StatsAchievement");
            // The provisions row is added only when ApplicationState.IsFreeToPlay is true.
            if(ApplicationState.IsFreeToPlay == true)
            {
                AddStat("StatsProvisionsUsed");
            }
            AddStat("StatsCoinsEarned");
            AddStat("StatsCoinsSpent");
            AddBlank();

            AddBanner("StatsBest");
            AddBlank();
            AddStat("StatsFastestGame");
            AddStat("StatsHighScore");
            AddStat("StatsMostDrops");
            AddStat("StatsLeastDrops");
            AddStat("StatsBestPowerDestroy");
            AddStat("StatsMostLocksBroken");
            AddStat("StatsMostThaw");
            AddStat("StatsMostElectro");
            AddStat("StatsCoinsEarnedOneGame");
            AddBlank();

            AddBanner("StatsGameTotals");
            AddBlank();
            AddStat("StatsMarblesDropped");
            AddStat("StatsMatch3");
            AddStat("StatsMatch4");
            AddStat("StatsMatch5");
            AddStat("StatsMatch6");
            AddStat("StatsPowerCharge");
            AddStat("StatsPowerUsed");
            AddStat("StatsWildUsed");
            AddStat("StatsBombsUsed");
            AddStat("StatsFireUsed");
            AddStat("StatsLightningUsed");
            AddStat("StatsLockedBroken");
            AddStat("StatsMarbleThaw");
            AddStat("StatsLightningDestroy");
            AddStat("StatsOutOfJar");
        }
        else
        {
            // Turns CRLF and lone LF into CR, so lines can be split on one character.
            string str = textasset.text.Replace("\r\n", "\r").Replace("\n", "\r");
            bool useBanner = false;
            while (str.Length > 0)
            {
                
                int lineBreak = str.IndexOf("\r");
                string substring = (lineBreak >= 0 ? str.Substring(0, lineBreak) : str);

                // A "<banner>" line adds nothing itself. It makes the next non-empty line a
                // banner, and blank lines in between don't clear that flag.
                if (substring == "<banner>")
                {
                    useBanner = true;
                }
                else if (substring.Length == 0)
                {
                    // An empty line adds a blank, so "A\r\rB" gives text A, a blank, then text B.
                    AddBlank();
                }
                else if (useBanner == true)
                {                    
                    AddBanner(substring,false);
                    useBanner = false;
                }
                else
                {
                    AddText(substring);
                }

                if (lineBreak >= 0)
                {
                    // Moves past the consumed line. A trailing break leaves an empty string, which
                    // ends the loop without adding a blank.
                    str = str.Substring(lineBreak + 1);
                    lineBreak = str.IndexOf("\n");
                    if (lineBreak == 0)
                    {
                        str = str.Substring(lineBreak + 1);
                    }
                }
                else
                {
                    // The last line had no break, so clearing the string ends the loop.
                    str = string.Empty;
                }
            }
        }

        // The templates are hidden only after all cloning is done, so the clones were made from
        // active templates and stay visible.
        headerTextObject.SetActive(false);
        normalTextObject.SetActive(false);
        valueTextObject.SetActive(false);

        GameObject[] objs = list.ToArray() ;

        // The clones are handed over in list order for positioning.
        alignment.AlignDyanmicObjects(ref objs);

    }
	
}
