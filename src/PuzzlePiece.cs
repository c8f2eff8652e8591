/*
 * Drives one tile of a sliced-image puzzle. Init crops a shared texture to the tile's cell through
 * uvRect, places the tile on the grid and records its home cell; after that the owning
 * PuzzleGameplay moves it with SetCoord and SetTweenTarget. Clicks and drag ends are passed to
 * that gameplay object, and a finished tween hands control back through TweenEnd. AdjustDepth
 * keeps the texture and both frame sprites stacked together, lifting a moving piece and returning
 * it to its start depth when motion ends. CheckCoords compares the current cell with the home
 * cell.
 */
using UnityEngine;

public class PuzzlePiece : MonoBehaviour
{
	private bool m_isDragging = false;
	private UITexture m_tex = null;
	public UISprite m_selectedSprite = null;
	public UISprite m_idleSprite = null;
	public TweenPosition m_tweener = null;
	private UIDragObject m_drag = null;

	public bool IsAtGoodPlace = false;
	public bool Selectable = true;

	public int X = 0;
	public int Y = 0;

	private int m_initX = 0;
	private int m_initY = 0;
	
	private int m_width = 0;
	private int m_height = 0;

	private PuzzleGameplay m_gp = null;

	private int m_initDepth = 0;

	void Awake()
	{
		m_tex = GetComponent<UITexture>();
		m_drag = GetComponent<UIDragObject>();
		Selectable = true;
	}

	/// <summary>
	/// Builds the tile for grid cell (i, j). UV values are fractions of the screen size, and V is
	/// flipped because texture coordinates start at the bottom. With offsetTop 100, heightPiece
	/// 200, j 0 and SCREEN_HEIGHT 1000, _y = 1 - 300/1000 = 0.7, so the cell spans V 0.7 to 0.9.
	/// </summary>
	internal void Init(PuzzleGameplay puzzleGameplay, Texture t, float i, float j, TemplatePuzzle template)
	{
		m_gp = puzzleGameplay;
		IsAtGoodPlace = false;
		Select(false);

		float _x = (template.offsetLeft + i * template.widthPiece) / Constants.SCREEN_WIDTH;
		float _y = 1-((template.offsetTop + (j+1) * template.heightPiece) / Constants.SCREEN_HEIGHT);
		float _w =  template.widthPiece / Constants.SCREEN_WIDTH;
		float _h = template.heightPiece / Constants.SCREEN_HEIGHT;
		
		m_tex = this.GetComponent<UITexture>();
		m_tex.mainTexture = t;

		m_tex.MakePixelPerfect();
		m_tex.width = (int)template.widthPiece;
		m_tex.height = (int)template.heightPiece;

		m_tex.uvRect = new Rect(_x, _y, _w, _h);
		
		m_tex.name = i.ToString()+"_"+j.ToString();

		// Local Y is negated so rows go downward from offsetTop.
		this.gameObject.transform.localPosition = new Vector3(template.offsetLeft + (i) * template.widthPiece, -(template.offsetTop + j * template.heightPiece));
		this.gameObject.transform.localScale = Vector3.one;

		
		X = (int)i;
		Y = (int)j;
		m_initX = (int)i;
		m_initY = (int)j;

		m_selectedSprite.width = (int)template.widthPiece;
		m_selectedSprite.height = (int)template.heightPiece;
		
		m_idleSprite.width = (int)template.widthPiece;
		m_idleSprite.height = (int)template.heightPiece;

		// The start depth is i + j, so pieces further right or lower draw over earlier ones, and
		// the sprites sit one above the texture.
		m_initDepth = m_initX + m_initY;
		AdjustDepth(m_initDepth);

		m_tex.ParentHasChanged();

		// The cached size is used to centre the effect in OnTweenFinished.
		m_width = m_tex.width;
		m_height = m_tex.height;
	}

	private void AdjustDepth(int _depth)
	{
		m_tex.depth = _depth;
		m_selectedSprite.depth = _depth + 1;
		m_idleSprite.depth = _depth + 1;
	}

	/// <summary>
	/// Builds a piece that is already placed, from a pixel rectangle instead of grid indices, with
	/// the same V flip: y 0, h 200 and SCREEN_HEIGHT 1000 give _y = 0.8.
	/// </summary>
	internal void Init(PuzzleGameplay puzzleGameplay, Texture t, int x, int y, int w, int h)
	{
		m_gp = puzzleGameplay;
		IsAtGoodPlace = true;

		float _x = (float)x / (float)Constants.SCREEN_WIDTH;
		float _y = 1-(((float)h+(float)y) / Constants.SCREEN_HEIGHT);
		float _w = (float)w / (float)Constants.SCREEN_WIDTH;
		float _h = (float)h / (float)Constants.SCREEN_HEIGHT;

		UITexture tex = this.GetComponent<UITexture>();
		tex.mainTexture = t;

		tex.MakePixelPerfect();
		tex.width = w;
		tex.height = h;

		tex.uvRect = new Rect(_x, _y, _w, _h);

		this.gameObject.transform.localPosition = new Vector3((float)x, -(float)y);

		
		m_initDepth = m_initX + m_initY;
		AdjustDepth(m_initDepth);

		m_tex.ParentHasChanged();

		m_width = m_tex.width;
		m_height = m_tex.height;
	}

	internal void Select(bool value)
	{
		m_selectedSprite.enabled = value;
		m_idleSprite.enabled = !value;
	}

	void OnClick()
	{
		if (Selectable)
		{
			m_gp.ClickPiece(this);
		}
	}

	public void AbleDrag(bool enable)
	{
	}

	/// <summary>
	/// Does nothing while the drag component is disabled. Otherwise the piece drops back to its
	/// start depth, reports where it was released, and becomes clickable again.
	/// </summary>
	void OnDragEnd()
	{
		if (!m_drag.enabled) return;
		AdjustDepth(m_initDepth);
		m_gp.DragEnd(this.gameObject.transform.localPosition);
		m_isDragging = false;
		Selectable = true;
	}

	internal void SetCoord(int _x, int _y)
	{
		X = _x;
		Y = _y;
	}

	internal bool CheckCoords()
	{
		// True only when the current cell equals the one set in Init.
		return (X == m_initX && Y == m_initY);
	}

	/// <summary>
	/// Hides both frame sprites once the piece is home, so a placed piece shows no frame.
	/// </summary>
	internal bool CheckCoordsAndClearSprites()
	{
		if (CheckCoords())
		{
			IsAtGoodPlace = true;
			m_selectedSprite.enabled = false;
			m_idleSprite.enabled = false;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Restores the start depth and notifies the gameplay. If the piece is placed and the puzzle is
	/// not finished, it plays a click effect at the piece's centre: half the width right and half
	/// the height down from its origin.
	/// </summary>
	public void OnTweenFinished()
	{
		m_tweener.enabled = false;
		AdjustDepth(m_initDepth);

		m_gp.TweenEnd();

		if (IsAtGoodPlace && !m_gp.IsPuzzleFinished())
		{
			Singleton<FXManager>.Instance.AddFXClickObject(this.transform, m_width / 2, -m_height / 2);
		}
	}

	public int InitX
	{
		get { return m_initX; }
	}

	public int InitY
	{
		get { return m_initY; }
	}

	/// <summary>
	/// Lifts the piece to depth 500 after a drag, or 499 otherwise, and blocks clicks. The tween
	/// then restarts from the current position at factor 0, so an earlier tween's progress is
	/// discarded.
	/// </summary>
	internal void SetTweenTarget(Vector3 target, bool wasDrag = false)
	{
		if (wasDrag)
			AdjustDepth(500);
		else
			AdjustDepth(499);
		Selectable = false;

		m_tweener.from = this.gameObject.transform.localPosition;
		m_tweener.to = target;
		m_tweener.tweenFactor = 0;

		m_tweener.enabled = true;
		m_tweener.PlayForward();
	}

	/// <summary>
	/// Turns the piece into a non-clickable, frameless part of the background.
	/// </summary>
	internal void SetAsBG()
	{
		Selectable = false;

		m_selectedSprite.enabled = false;
		m_idleSprite.enabled = false;
	}
}
