/*
 * Plays a dialogue popup for the current level, whose dialog id selects the dialog data. That
 * data's background and first speaker's portrait are loaded as textures, and its quotes are shown
 * one at a time. Continue fades the text out, advances the quote index and fades the new text in.
 * After the last quote, or when no dialog data was found, Continue fires the animator's transition
 * trigger instead. Quote text gets the player's first name in place of a placeholder.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Dial : MonoBehaviour
{
    public UITexture 	m_bg;
	public UITexture 	bgLeft;
	public UITexture 	bgRight;
    public UITexture 	m_perso;
    public UILabel 		m_namePerso;
	public UILabel 		m_titlePerso;
    public UILabel 		m_dialTxt;
	public GameObject 	m_btnContinue;
	public GameObject 	m_btnEndDial;

    /// <summary>
    /// Keeps its previous value when the level gives an empty dialog id.
    /// </summary>
    string m_idDialog;
    private DialogData     m_dialogData;
    private CharacterData  m_charData;
    private int 		   m_currentQuote;
	private TweenAlpha 	   m_tweenQuote;
	private TweenAlpha 	   m_tweenPerso;
	private Animator	   m_anim;
	/// <summary>
	/// Seconds for each half of a quote change; NextQuote waits this long after the fade-out and
	/// again after the fade-in, 0.5 seconds in all.
	/// </summary>
	private float 		   TransitionDuration = 0.25f;

    // Use this for initialization
	void Start ()
	{
		Populate();
		m_tweenQuote = m_dialTxt.GetComponent<TweenAlpha>();
		m_tweenPerso = m_perso.GetComponent<TweenAlpha>();
		m_anim = GetComponent<Animator> ();
    }

	void Populate()
	{
		LevelDesc desc = Singleton<GameController>.Instance.levelDesc;
		if(desc.dialogId != string.Empty)
			m_idDialog = desc.dialogId;
		
		m_dialogData = DialogDataLoader.GetDialog(m_idDialog);

		// check cas tableau de données vide (dial bug)
		if(m_dialogData == null)
		{
			m_dialTxt.text = "NO DIAL FOUND";

			// The buttons are still wired so the player can leave; with no data OnContinue goes
			// straight to OnEndDial.
			UIEventListener.Get(m_btnContinue).onClick = OnContinue;
			UIEventListener.Get(m_btnEndDial).onClick = OnEndDial;
			return;
		}

		// Needs a name of at least four characters; for example bg01.jpg yields the key
		// resource.master.resource.dialog.img.bg01.
		string pathbg = m_dialogData.background.Substring(0,m_dialogData.background.Length-4);//On enlève l'extension du nom du fichier
		DebugExt.Log("path bg dial : resource.master.resource.dialog.img." + pathbg);
		Texture bg = Singleton<ResourceDataController>.Instance.Load<Texture>("resource.master.resource.dialog.img." + pathbg);
		SetBG(bg);

		// Only the first quote's speaker sets the name, title and portrait, which then stay for
		// the whole dialog.
		if(m_dialogData.quotes != null && m_dialogData.quotes.Count > 0 && m_dialogData.quotes[0].characters != null)
		{
			m_charData = DialogDataLoader.GetCharacter(m_dialogData.quotes[0].characters.id);
	
			pathbg = m_charData.img.Substring(0,m_charData.img.Length - 4);//On enlève l'extension du nom du fichier
			DebugExt.Log("path char dial : resource.master.resource.dialog.img." + pathbg);
			bg = Singleton<ResourceDataController>.Instance.Load<Texture>("resource.master.resource.dialog.img." + pathbg);
			if(bg != null)
			{
				m_perso.mainTexture = bg;
			}
		}

		m_currentQuote = 0;
		OnLocalize();

		UIEventListener.Get(m_btnContinue).onClick = OnContinue;
		UIEventListener.Get(m_btnEndDial).onClick = OnEndDial;
	}

	void SetBG(Texture t)
	{
		// The main background keeps its texture when t is null, while the side panels receive t
		// even when it is null.
		if(t!=null)
			m_bg.mainTexture = t;
		if(bgLeft!=null)
			bgLeft.mainTexture = t;
		if(bgRight!=null)
			bgRight.mainTexture = t;
	}

    void OnLocalize()
    {
        if (m_charData != null)
        {
            m_namePerso.text = Localization.Get(m_charData.name);            
			m_titlePerso.text = Localization.Get(m_charData.job);
        }

        if (m_dialogData != null && m_dialogData.quotes != null && m_dialogData.quotes.Count > 0)
        {
            ChangeQuoteText();            
        }
    }

	void ChangeQuoteText()
	{
        if (m_dialogData.quotes[m_currentQuote].idText == null || m_dialogData.quotes[m_currentQuote].idText == string.Empty)
        {
            m_dialTxt.text = string.Empty;
        }
        else
        {
			string firstname = Singleton<PlayerDataController>.Instance.Player.first_name;
			if(string.IsNullOrEmpty(firstname))
				firstname = Localization.Get("MOBILE_DEFAULT_NAME");

            // Each row of the array pairs a placeholder with its replacement, so
            // [FIRST_NAME_PLAYER] in the text becomes the player's first name or the localized
            // default.
            m_dialTxt.text = TextUtil.GetLocalization(m_dialogData.quotes[m_currentQuote].idText, new string[,] { { "[FIRST_NAME_PLAYER]", firstname } });
        }
	}

    private void OnEndDial(GameObject o = null)
    {	
		m_anim.SetTrigger("transition");
    }
	void Quit()
	{
		PopupManager.ClosePopup();
		Singleton<GameController>.Instance.NextStep();
	}

    private void OnContinue(GameObject o = null)
    {
        if (m_dialogData == null || m_dialogData.quotes == null || m_dialogData.quotes.Count == 0)
        {            
            OnEndDial(null);
            return;
        }
        else
        {
			// With three quotes, pressing at index 2 gives 3 >= 3 and ends the dialog; at index 0
			// or 1 the next quote is shown.
			if( (m_currentQuote+1) >= m_dialogData.quotes.Count)
			{				
				OnEndDial(null);
			} 
			else
			{
				StartCoroutine( NextQuote()  ); 
			}
		}
    }
	
	public void ShowPerso()
	{
		m_perso.gameObject.SetActive(true);
		if(m_tweenPerso != null)
		{
			// Sets the fade-in range again, as HidePerso overwrote it.
			m_tweenPerso.from = 0f;
			m_tweenPerso.to = 1f;
			m_tweenPerso.ResetToBeginning();
			m_tweenPerso.PlayForward();
		}
		else
		{
			DebugExt.LogError("no tween perso found");
		}
	}
	
	/// <summary>
	/// Fades the portrait from opaque to transparent but leaves its GameObject active.
	/// </summary>
	public void HidePerso()
	{
		if(m_tweenPerso != null)
		{
			m_tweenPerso.from = 1f;
			m_tweenPerso.to = 0f;
			m_tweenPerso.ResetToBeginning();
			m_tweenPerso.PlayForward ();
		}
		else
		{
			DebugExt.LogError("no tween perso found");
		}
	}

	IEnumerator NextQuote()
	{	
		// Disabling the collider blocks taps until the new quote has faded in, so overlapping
		// coroutines cannot advance the index twice or past the last quote.
		m_btnContinue.GetComponent<Collider>().enabled = false;
		m_tweenQuote.PlayReverse ();
        yield return new WaitForSeconds(TransitionDuration);

		m_currentQuote += 1;
		ChangeQuoteText ();
		m_tweenQuote.PlayForward ();
		yield return new WaitForSeconds(TransitionDuration);
		m_btnContinue.GetComponent<Collider>().enabled = true;
	}
}
