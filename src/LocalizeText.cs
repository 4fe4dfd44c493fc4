using UnityEngine;
using System;

/// <summary>
/// MonoBehavior meant to be placed directly on GameObjects with Text components.
/// </summary>
public class LocalizeText : CCText
{
    /// <summary>
    /// Defines possibility of auto scaling based on the ratio of width:height...
    /// </summary>
    public enum AutoScale
    {
        None,
        Horizontal,
        Vertical
    }

    /// <summary>
    /// The text identifier.
    /// </summary>
    public string textID;
    /// <summary>
    /// The context identifier.
    /// </summary>
    public string contextID;
    /// <summary>
    /// The font identifier to look for.
    /// </summary>
    public Localize.FontID fontID;
    /// <summary>
    /// The type of initial automatic scaling to perform on this object based
    /// on differences in world scale between objects above and this object in
    /// the hierarchy.
    /// </summary>
    public AutoScale autoScalar;
    public bool automaticSetWidth = true;

    private Vector3 localScale;
    private Vector3 localPosition;
    private Quaternion localRotation;
    private bool init = false;
    private StringFormatter.ParseString customFormatter;

    /// <summary>
    /// Initialize this instance.  Rather than using Awake (which
    /// wasn't getting called properly anyway) this function will be called on
    /// Start and OnEnable to ensure localization.
    /// </summary>
    public override void Initialize()
    {
        // Bail if we've been initialized already
        if (init)
            return;
        init = true;

        // Store local data about this particular text object
        this.localScale = transform.localScale;
        this.localPosition = transform.localPosition;
        this.localRotation = transform.localRotation;

        // We have to change system language on start
        if (Localize.Instance != null)
            ChangeSystemLanguage(Localize.Instance.CurrentLanguage);

        // Unity seems to blend the last frame being rendered or
        // something... a seldom but existent occurance...  To fix this and prevent
        // hard to duplicate bugs, we delay by one frame then rebuild the text.
        Invoke("InvokeUpdate", 0.01f);
    }

    void InvokeUpdate()
    {
        ChangeSystemLanguage(Localize.Instance.CurrentLanguage);
    }

    /// <summary>
    /// Gets or sets the custom parser.
    /// </summary>
    /// <value>The custom parser.</value>
    public StringFormatter.ParseString CustomParser
    {
        get
        {
            return this.customFormatter;
        }
        set
        {
            this.customFormatter = value;
            RebuildText();
        }
    }

    /// <summary>
    /// Monos the behavior enable.
    /// </summary>
    public override void OnMonoBehaviorEnable()
    {
        if (Localize.Instance == null)
            return;
        Localize.Instance.eventLanguageChange += ChangeSystemLanguage;
        base.OnMonoBehaviorEnable ();
    }

    /// <summary>
    /// Ons the mono behavior disable.
    /// </summary>
    public override void OnMonoBehaviorDisable()
    {
        if (Localize.Instance == null)
            return;
        Localize.Instance.eventLanguageChange -= ChangeSystemLanguage;
        base.OnMonoBehaviorDisable ();
    }


    /// <summary>
    /// Sets the text for this LocalizeText instance.  Can be used for simple text placement or
    /// for direct text changes.  Automatically localizes the text if it's found in the current
    /// language database.
    /// </summary>
    /// <param name="ID">ID.</param>
    /// <param name="newContextID">New context identifier.</param>
    public void SetTextID(string ID, string newContextID = null)
    {
        this.textID = ID;
        this.contextID = newContextID;
        if (!this.init)
            Initialize();
        ChangeSystemLanguage(Localize.Instance.CurrentLanguage);
    }

    /// <summary>
    /// Rebuilds the text.  Useful should you need to do a secondary language change
    /// after this instantiated object receives the first ChangeSystemLanguage event.
    /// </summary>
    public void RebuildText()
    {
        try
        {
            ChangeSystemLanguage(Localize.Instance.CurrentLanguage);
        }
        catch
        {
            Utils.LogError("Game Object " + gameObject.name + " thew an exception trying to localize text");
        }
    }

    /// <summary>
    /// Changes the system language.
    /// </summary>
    /// <param name="language">Language.</param>
    public void ChangeSystemLanguage(Localize.SupportedLanguages language)
    {
        if (!this.init)
            Initialize();
        if (Localize.Instance == null || Localize.Instance.currentDB == null)
            return;

        // Get the text for language
        string resultword = textID;
        if (Localize.Instance.currentDB.HasString (textID))
            resultword = Localize.GetString (textID,contextID);

        // If we have any formatting arguments, format text first.
        resultword = StringFormatter.Instance.FormatString(resultword, customFormatter);

        this.Text = resultword;

        // Reset scale before localizing
        transform.localPosition = this.localPosition;
        transform.localScale = localScale;
        transform.localRotation = localRotation;
        Localize.Instance.LocalizeTransforms (fontID, gameObject, textID, contextID);
        if (this.autoScalar != AutoScale.None)
        {
            Vector3 counterParentScale = Vector3.one;
            for (Transform t = gameObject.transform; t!= null; t=t.parent)
            {
                counterParentScale.x *= t.localScale.x;
                counterParentScale.y *= t.localScale.y;
                counterParentScale.z *= t.localScale.z;
            }
            if (this.autoScalar == AutoScale.Horizontal)
                localScale.x *= counterParentScale.y / counterParentScale.x;
            if (this.autoScalar == AutoScale.Vertical)
                localScale.y *= counterParentScale.x / counterParentScale.y;
            transform.localScale = localScale;
        }
    }
}
