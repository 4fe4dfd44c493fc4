/*
 * Fills an achievement panel on the scoresheet. SetAchievement picks an image material from the
 * item's lower-cased name, then sets the localized title and body text. Names in the fixed list
 * count as decor achievements and keep the menu button. Any other item uses its progressive Normal
 * image, if it has one, and the menu button is destroyed. ParseString supplies the award name for
 * a placeholder in the body text.
 */
using UnityEngine;

public class ScoresheetAchievements : MonoBehaviour
{
    public GameObject image;
    
    public Material materialMatch4;
    public Material materialMatch5;
    public Material materialBombadier;
    public Material materialPeach;
    public Material materialFire;
    public Material materialLightning;
    public Material materialZen;
    public Material materialPowerUser;
    public Material materialTimeShifter;
    public Material materialGrabber;
    public Material materialScore5k;
    public Material materialCharger;
    public Material award;
	
    public LocalizeText title;
    public LocalizeText text;
    public GameObject menuButton;

    private AchievementItem achievement;

    /// <summary>
    /// Only the %achievementname% key is replaced, with the localized AwardText of the stored item;
    /// any other key returns null.
    /// </summary>
    private string ParseString(ref string key)
    {
        if (key == "%achievementname%")
        {
            return Localize.GetString(achievement.AwardText);
        }
        return null;
    }

    public void SetAchievement(AchievementItem item)
    {
        // The item is stored first because ParseString reads it when the body text resolves its
        // placeholder.
        achievement = item;
        bool isNewAchievement = true;
        // For example, a Name of "Match4" lower-cases to "match4" and gets materialMatch4.
        switch (item.Name.ToLower())
        {
    	    case "match4": image.GetComponent<Renderer>().material = materialMatch4; break;
		    case "match5": image.GetComponent<Renderer>().material = materialMatch5; break;
		    case "zenmarbles": image.GetComponent<Renderer>().material = materialZen; break;
		    case "bombadier": image.GetComponent<Renderer>().material = materialBombadier; break;
		    case "poweruser": image.GetComponent<Renderer>().material = materialPowerUser; break;
		    case "score5k": image.GetComponent<Renderer>().material = materialScore5k; break;
		    case "timeshifter": image.GetComponent<Renderer>().material = materialTimeShifter; break;
		    case "fireball": image.GetComponent<Renderer>().material = materialFire; break;
		    case "grabber": image.GetComponent<Renderer>().material = materialGrabber; break;
		    case "lightningblaster": image.GetComponent<Renderer>().material = materialLightning; break;
		    case "peachtree": image.GetComponent<Renderer>().material = materialPeach; break;
		    case "charger": image.GetComponent<Renderer>().material = materialCharger; break;
		    default:
                isNewAchievement = false;
                AchievementItemProgressive progressive = item as AchievementItemProgressive;
                // A non-progressive item, or one without a Normal image, leaves the image's
                // material unchanged.
                if (progressive != null && progressive.GetAchievementImage(AchievementItemProgressive.ImageType.Normal) != null)
                    image.GetComponent<Renderer>().material = progressive.GetAchievementImage(AchievementItemProgressive.ImageType.Normal);
                break;
        }
        Utils.Log("Displaying award text: " + achievement.AwardText);
        // The parser is set before either SetTextID call, so the text ID is applied with the
        // parser already attached.
        text.CustomParser = new StringFormatter.ParseString(ParseString);
        if (isNewAchievement)
        {
            title.SetTextID("DecorAchievement");
            text.SetTextID("DecorAchievementText");
        }
        else
        {
            Object.DestroyObject(menuButton);
            title.SetTextID("AchievementAward");
            text.SetTextID("AchievementAwardText");
        }
    }

}
