/*
 * A puzzle tile that shows one rectangle of a screen-sized texture. Init places the tile at cell
 * (i, j) of the template, sets its UV rectangle to the matching region and leaves it unselectable.
 * Select turns selection on or off, and a click is forwarded to GameController only while it is
 * on.
 */
using UnityEngine;

public class PicturePiece : MonoBehaviour {
	
	private int m_depth;
	
	private	UITexture	m_tex;
	public  UISprite	m_selectedSprite;
	public  TweenPosition		m_tweener;
	public  Animation			m_anim;
	public	bool		m_selectable;
	
	public int X;
	public int Y;
	
	void Awake () {
		m_tex = gameObject.GetComponent<UITexture>();
		m_selectable = true;
	}
	
	internal void Init(Texture t, float i, float j, TemplatePuzzle template) {

		m_selectable = false;

		// Cell center, e.g. offsetLeft 10, widthPiece 100, i 2 gives 10 + 200 + 50 = 260. Y is
		// negated because rows grow downward.
		float localX = template.offsetLeft + i*template.widthPiece + template.widthPiece/2f;
		float localY = -(template.offsetTop + j*template.heightPiece + template.heightPiece/2f);

		float uv_X = template.offsetLeft + i*template.widthPiece;
		// Uses the bottom edge because UV origin is at the bottom. With SCREEN_HEIGHT 1000,
		// offsetTop 0, heightPiece 100 and j 0, uv_Y is -100, so REC_Y is 1 - 0.1 = 0.9.
		float uv_Y = -(template.offsetTop + j*template.heightPiece + template.heightPiece);
		float REC_X = uv_X / Constants.SCREEN_WIDTH;
		float REC_Y = 1f + uv_Y / Constants.SCREEN_HEIGHT;
		float REC_W = template.widthPiece / Constants.SCREEN_WIDTH;
		float REC_H = template.heightPiece / Constants.SCREEN_HEIGHT;
		
		m_tex.mainTexture = t;
		m_tex.MakePixelPerfect();
		m_tex.width = (int)template.widthPiece;
		m_tex.height = (int)template.heightPiece;
		m_tex.uvRect = new Rect (REC_X, REC_Y, REC_W, REC_H);
		m_tex.name = i.ToString() +"_"+ j.ToString();
		gameObject.transform.localPosition = new Vector3 (localX, localY);
		gameObject.transform.localScale = Vector3.one;
		
		m_selectedSprite.width = (int)template.widthPiece;
		m_selectedSprite.height = (int)template.heightPiece;
		
		// Resets the effect animation to its start so a reused piece does not show a half-played
		// effect.
		m_anim.Rewind();
		m_anim.Stop();
	}
	
	internal void Select(bool value) {
		m_selectable = value;
	}
	
	void OnClick () {
		if (m_selectable) {
			GameController.Instance.ObjectClicked(this);
		}
	}


	public void ShowFx(){
		m_anim.Play();
	}

	public  UITexture Tex { get { return m_tex; } }
}
