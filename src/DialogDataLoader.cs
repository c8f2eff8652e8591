/*
 * Reads the dialog JSON resource once and turns it into two in-memory lists: dialogs, each with
 * its quotes, and characters. Init loads the text through ResourceDataController, and
 * LoadDialogFile walks the "data" root into LoadDialogData and LoadCharacterData. Each quote is
 * built by LoadQuote, with an optional character reference from LoadCharacterRef. The static
 * GetDialog and GetCharacter search the singleton's lists by id, so Init has to run first or the
 * lists are still unassigned.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// Loads the dialogs file
/// </summary>
public class DialogDataLoader : Singleton<DialogDataLoader>
{

    #region Constants
    public const string PATH_DIALS = "resource.master.resource.dialog.dialogs";

    #endregion

    private List<DialogData> m_listDialogData;
    private List<CharacterData> m_listCharacterData;

    protected DialogDataLoader() { }

    /// <summary>
    /// Static flag: after one successful load, later Init calls do nothing.
    /// </summary>
    static bool mStarted = false;

    public void Init()
    {
        if (!mStarted)
        {
            TextFile file = Singleton<ResourceDataController>.Instance.Load<TextFile>(PATH_DIALS);
            LoadDialogFile(file.text);
            mStarted = true;
        }
    }


    private void LoadDialogFile(string file)
    {
        Dictionary<string, object> jsonData = Json.Deserialize(file) as Dictionary<string, object>;
        if (jsonData == null)
        {
            DebugExt.Log("Tutorial file issue");
        }

        // Fresh lists are created on every load, so a second load replaces earlier data rather
        // than appending to it.
        m_listDialogData = new List<DialogData>();
        m_listCharacterData = new List<CharacterData>();

        // The expected layout is data.dialogs.dialog for the dialog array and
        // data.characters.character for the character array.
        Dictionary<string, object> jsonRoot = JsonUtil.GetDictionary(jsonData, "data");
        LoadDialogData(JsonUtil.GetList(JsonUtil.GetDictionary(jsonRoot, "dialogs"), "dialog"));
        LoadCharacterData(JsonUtil.GetList(JsonUtil.GetDictionary(jsonRoot, "characters"), "character"));
    }


    private void LoadDialogData(List<object> jsonDialogList)
    {
        for (int i = 0; i < jsonDialogList.Count; i++)
        {
            Dictionary<string, object> jsonDialog = jsonDialogList[i] as Dictionary<string, object>;
            DialogData data = new DialogData();
            data.id = JsonUtil.GetString(jsonDialog, "id");
            data.background = JsonUtil.GetString(jsonDialog, "background");

            // Collection Quote
            List<object> quoteList = JsonUtil.GetList(JsonUtil.GetDictionary(jsonDialog, "quotes"), "quote"); 
            // The "quote" entry may be a JSON array or a single object. A null from GetList is
            // taken to mean the single-object form, which is wrapped in a one-item list. If
            // neither form is present, data.quotes keeps whatever DialogData gives it.
            if (quoteList != null) // Si collection
            {
                data.quotes = LoadQuoteList(quoteList);
            }
            else // Non collection
            {
                Dictionary<string, object> quote = JsonUtil.GetDictionary(JsonUtil.GetDictionary(jsonDialog, "quotes"), "quote");
                if (quote != null)
                {
                    data.quotes = new List<QuoteData>();
                    QuoteData quoteData = LoadQuote(quote);
                    data.quotes.Add(quoteData);
                }
            }

            m_listDialogData.Add(data);
        }
    }

    private List<QuoteData> LoadQuoteList(List<object> jsonQuoteList)
    {
        List<QuoteData> quoteList = new List<QuoteData>();
        for (int i = 0; i < jsonQuoteList.Count; i++)
        {
            Dictionary<string, object> jsonQuote = jsonQuoteList[i] as Dictionary<string, object>;
            QuoteData quoteData = LoadQuote(jsonQuote);
            quoteList.Add(quoteData);
        }
        return quoteList;
    }

    private QuoteData LoadQuote(Dictionary<string, object> jsonData)
    {
        QuoteData quoteData = new QuoteData();
        quoteData.idText = JsonUtil.GetString(jsonData, "idText");
        quoteData.position = JsonUtil.GetString(jsonData, "position");
        quoteData.popupSize = JsonUtil.GetInt(jsonData, "popupSize");
        quoteData.stateImg = JsonUtil.GetString(jsonData, "stateImg");

        // The character reference is read only when a "characters" object exists, and only its
        // single "character" object is used, not a list. Without it, characters is set to null so
        // callers can test for a quote with no speaker.
        if (JsonUtil.GetDictionary(jsonData, "characters") != null)
        {
            Dictionary<string, object> jsonCharacter = JsonUtil.GetDictionary(JsonUtil.GetDictionary(jsonData, "characters"), "character");
            quoteData.characters = LoadCharacterRef(jsonCharacter);
        } else
        {
            quoteData.characters = null;
        }
        return quoteData;
    }

    private CharacterRefData LoadCharacterRef(Dictionary<string, object> jsonData)
    {
        return new CharacterRefData()
        {
            id = JsonUtil.GetInt(jsonData, "id"),
            position = JsonUtil.GetString(jsonData, "position")
        };
    }

    private void LoadCharacterData(List<object> jsonCharacterList)
    {
        for (int i = 0; i < jsonCharacterList.Count; i++)
        {
            Dictionary<string, object> jsonCharacter = jsonCharacterList[i] as Dictionary<string, object>;
            CharacterData data = new CharacterData();
            data.id = JsonUtil.GetInt(jsonCharacter, "id");
            data.img = JsonUtil.GetString(jsonCharacter, "img");
            data.name = JsonUtil.GetString(jsonCharacter, "name");
            data.job = JsonUtil.GetString(jsonCharacter, "job");
            data.urlOG = JsonUtil.GetString(jsonCharacter, "urlOpenGraph");
            m_listCharacterData.Add(data);
        }
    }

    public static DialogData GetDialog(string idDial)
    {
        // List.Find returns the first dialog whose id matches, so with duplicate ids the earliest
        // in the file wins. It returns null when nothing matches.
        return Singleton<DialogDataLoader>.Instance.m_listDialogData.Find(e => e.id == idDial);
    }

    public static CharacterData GetCharacter(int idCharacter)
    {
        // Characters are matched by integer id; this returns null when none matches and the first
        // one when ids repeat.
        return Singleton<DialogDataLoader>.Instance.m_listCharacterData.Find(e => e.id == idCharacter);
    }
}
