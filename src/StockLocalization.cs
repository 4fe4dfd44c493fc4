/*
 * Builds a stock table of interface strings once, on demand, and hands it out through a static
 * property. The first read of DB creates the single cached instance. Its constructor fills an
 * English sub-database with common menu, store, settings and score texts plus number-formatting
 * symbols, then registers more sub-databases under other language codes. Later reads return the
 * same Database without rebuilding it.
 */
using UnityEngine;
using System;

/// <summary>
/// Has no access modifier, so it is internal to its assembly; other code reaches its strings
/// through the static DB property.
/// </summary>
class StockLocalization
{
    /// <summary>
    /// Holds the one instance created by the DB getter; it stays null until the first read of DB.
    /// </summary>
    static StockLocalization inst;

    /// <summary>
    /// The constructor is public, so a caller can also build a separate instance with its own
    /// Database, which DB would not return.
    /// </summary>
    public StockLocalization ()
    {
        // "en" is the only sub-database that receives entries in this constructor; every
        // AddStringEntry call below goes into it.
        Database fullDB = db.CreateSubDB ("en");

        // Add stock strings
        fullDB.AddStringEntry ("play", "Play");
        // Each entry pairs a lookup key with its English text, and lookups use the key. A key need
        // not match its text, as with "hard" mapping to "Difficult" further down.
        fullDB.AddStringEntry ("options", "Options");
        fullDB.AddStringEntry ("exit", "Exit");
        fullDB.AddStringEntry ("redeem", "Redeem Code");
        fullDB.AddStringEntry ("quit", "Quit");
        fullDB.AddStringEntry ("continue", "Continue");
        fullDB.AddStringEntry ("mainmenu", "Main Menu");
        fullDB.AddStringEntry ("menu", "Menu");
        fullDB.AddStringEntry ("sound", "Sound");
        fullDB.AddStringEntry ("music", "Music");
        fullDB.AddStringEntry ("about", "About");
        fullDB.AddStringEntry ("tellafriend", "Tell a friend");
        fullDB.AddStringEntry ("checkpayment", "Payment cannot be performed. Please check you payment settings.");
        fullDB.AddStringEntry ("unlocktocontinue", "Unlock the full version to continue your journey!");
        fullDB.AddStringEntry ("version", "Version");
        fullDB.AddStringEntry ("alreadypurchased", "Already purchased");
        fullDB.AddStringEntry ("alreadypaid", "Already paid");
        fullDB.AddStringEntry ("extras", "Extras");
        fullDB.AddStringEntry ("later", "Later");
        fullDB.AddStringEntry ("achievements", "Achievements");
        fullDB.AddStringEntry ("support", "Support");
        fullDB.AddStringEntry ("privacy", "Privacy policy");
        fullDB.AddStringEntry ("terms", "Terms of use");
        fullDB.AddStringEntry ("ok", "OK");
        fullDB.AddStringEntry ("back", "Back");
        fullDB.AddStringEntry ("done", "Done");
        fullDB.AddStringEntry ("apply", "Apply");
        fullDB.AddStringEntry ("default", "Default");
        fullDB.AddStringEntry ("cancel", "Cancel");
        fullDB.AddStringEntry ("contents", "Contents");
        fullDB.AddStringEntry ("help", "Help");
        fullDB.AddStringEntry ("musicvolume", "Music volume");
        fullDB.AddStringEntry ("effectvolume", "Effects volume");
        fullDB.AddStringEntry ("ambientvolume", "Environment volume");
        fullDB.AddStringEntry ("normal", "Normal");
        fullDB.AddStringEntry ("reset", "Reset all");
        fullDB.AddStringEntry ("resetgame", "Reset game");
        fullDB.AddStringEntry ("yes", "Yes");
        fullDB.AddStringEntry ("no", "No");
        fullDB.AddStringEntry ("erasewarning", "This will erase all saved game data. Are you sure you want to continue?");
        fullDB.AddStringEntry ("gamedatalost", "All game data will be lost!");
        fullDB.AddStringEntry ("resetwarning", "Are you sure you want to reset your progress?");
        fullDB.AddStringEntry ("pleasewait", "Please wait...");
        fullDB.AddStringEntry ("buynow", "Buy now");
        fullDB.AddStringEntry ("unlocknow", "Unlock now");
        fullDB.AddStringEntry ("nointernet", "No Internet connection");
        fullDB.AddStringEntry ("score", "Score");
        fullDB.AddStringEntry ("purchasefailed", "Purchase failed");
        fullDB.AddStringEntry ("purchasecancelled", "Purchase cancelled");
        fullDB.AddStringEntry ("gamecenter", "Game Center");
        fullDB.AddStringEntry ("nothankyou", "No thank you");
        fullDB.AddStringEntry ("remindme", "Remind me later");
        fullDB.AddStringEntry ("ratenow", "Rate it now");
        fullDB.AddStringEntry ("authenticating", "Authenticating");
        fullDB.AddStringEntry ("restart", "Restart");
        fullDB.AddStringEntry ("restore", "Restore");
        fullDB.AddStringEntry ("restorepurchase", "Restore purchases");
        fullDB.AddStringEntry ("player", "Player");
        fullDB.AddStringEntry ("youwon", "You won!");
        fullDB.AddStringEntry ("youlost", "You lost!");
        fullDB.AddStringEntry ("englishonly", "English only");
        fullDB.AddStringEntry ("featureenglishonly", "This feature is only available in English.");
        fullDB.AddStringEntry ("availableenglish", "Available only in English");
        fullDB.AddStringEntry ("moreinfo", "More info");
        fullDB.AddStringEntry ("touchtocontinue", "Touch anywhere to continue");
        fullDB.AddStringEntry ("language", "Language");
        fullDB.AddStringEntry ("socialnetworking", "Social Networking");
        fullDB.AddStringEntry ("leaderboards", "Leaderboards");
        fullDB.AddStringEntry ("achievementsleaders", "Achievements & Leaderboards");
        fullDB.AddStringEntry ("fullscreen", "Fullscreen");
        fullDB.AddStringEntry ("beginner", "Beginner");
        fullDB.AddStringEntry ("easy", "Easy");
        fullDB.AddStringEntry ("medium", "Medium");
        fullDB.AddStringEntry ("hard", "Difficult");
        fullDB.AddStringEntry ("free", "Free");
        fullDB.AddStringEntry ("next", "Next");
        fullDB.AddStringEntry ("previous", "Previous");
        fullDB.AddStringEntry ("instructions", "Instructions");
        fullDB.AddStringEntry ("highscore", "High Score");
        fullDB.AddStringEntry ("bestscore", "Best Score");
        fullDB.AddStringEntry ("time", "Time");

        // Preset language names
        fullDB.AddStringEntry ("english", "English");
        // Language names are stored under English-word keys, and each value is the text a language
        // menu shows, such as "french" giving "Français".
        fullDB.AddStringEntry ("french", "Français");
        fullDB.AddStringEntry ("spanish", "Español");
        fullDB.AddStringEntry ("portuguese", "Portuguese");
        fullDB.AddStringEntry ("german", "Deutsch");
        fullDB.AddStringEntry ("congratulations", "Congratulations");
        fullDB.AddStringEntry ("resolution", "Resolution");
        fullDB.AddStringEntry ("screenresolution", "Screen Resolution");
        fullDB.AddStringEntry ("tryagain", "Try Again");
        fullDB.AddStringEntry ("scores", "Scores");

        fullDB.AddStringEntry ("awesome", "Awesome");
        fullDB.AddStringEntry ("amazing", "Amazing");
        fullDB.AddStringEntry ("fantastic", "Fantastic");
        fullDB.AddStringEntry ("incredible", "Incredible");
        fullDB.AddStringEntry ("unbelievable", "Unbelievable");
        fullDB.AddStringEntry ("excellent", "Excellent");

        fullDB.AddStringEntry ("godmode", "God Mode");

        // Formatting types for languages
        fullDB.AddStringEntry ("percent", "%percent%%");
        // English number formatting is kept as plain strings: "." before decimals and "," between
        // thousands, so a value would read like 1,234.5 with these symbols.
        fullDB.AddStringEntry ("percentsymbol", "%");
        fullDB.AddStringEntry ("decimal", ".");
        fullDB.AddStringEntry ("thousands", ",");

        // The other language codes get sub-databases, but this constructor adds no strings to
        // them, and the returned sub-databases are not kept here.
        db.CreateSubDB ("fr");
        db.CreateSubDB ("it");
		db.CreateSubDB ("es");
		db.CreateSubDB ("sv");
        db.CreateSubDB ("jp");
		db.CreateSubDB ("kr");
		db.CreateSubDB ("zh");
        db.CreateSubDB ("de");
        db.CreateSubDB ("nl");
        db.CreateSubDB ("pt");
    }

    /// <summary>
    /// Returns the shared instance's Database. Every read after the first returns that same object,
    /// so strings added to it later are visible to all callers.
    /// </summary>
    public static Database DB 
    {
        get 
        {
            // Construction happens inside the getter, so the English table is built at the first
            // read of DB and never before.
            if (inst == null)
                inst = new StockLocalization();
            return inst.db; 
        }
    }
    /// <summary>
    /// Initialized at declaration, which runs before the constructor body, so db is already a new
    /// Database when the constructor calls CreateSubDB on it.
    /// </summary>
    Database db = new Database();
}
