/*
 * Runs a picture puzzle: the level background is cut into grid pieces placed at randomly chosen
 * cells. Awake loads and parses the puzzle templates once. Init picks the level's template and
 * works out how many whole pieces fit across and down the screen inside the template offsets.
 * CreateScene rebuilds the pieces from objectToFound random cells and hands them to the gellule
 * manager. PieceFound counts progress, and GetPieceUnderPosition maps a position back to a grid
 * cell.
 */
using UnityEngine;
using System.Collections.Generic;

public class PictureGameplay : Gameplay  {
    /////////////////////////////////////////////////////////////////////
    // variables
    /////////////////////////////////////////////////////////////////////
    private List<PicturePiece> m_listPieces;        // all the object puzzle in the right position
    private List<Vector2> m_listRandom;             // used to randomize objects for gameplay
    private int m_numberPiecesX;
    private int m_numberPiecesY;

    private TemplatesPuzzle m_templates;
    private TemplatePuzzle m_template;
    
    /////////////////////////////////////////////////////////////////////
    // lifecycle
    /////////////////////////////////////////////////////////////////////
    void Awake() {
        m_gameplayBase = GetComponent<GameplayBase>();    
        TextFile tmpText = Singleton<ResourceDataController>.Instance.Load<TextFile>("resource.master.resource.config.templatePuzzle");
        m_templates = new TemplatesPuzzle();
        m_templates.Parse(tmpText.text);
    }
    
    public override void Init() {
		base.Init();
		Singleton<SceneManager>.Instance.ShowBG();
        m_template = m_templates.GetTemplate(m_levelDesc.template.ToString());
        // The int cast truncates: a usable width of 1050 with widthPiece 200 gives 5.25, so there
        // are 5 columns and the partial strip is dropped.
        m_numberPiecesX = (int)((Constants.SCREEN_WIDTH - m_template.offsetLeft - m_template.offsetRight) / m_template.widthPiece);
        m_numberPiecesY = (int)((Constants.SCREEN_HEIGHT - m_template.offsetTop - m_template.offsetBottom) / m_template.heightPiece);
    }
    
    /////////////////////////////////////////////////////////////////////
    // override
    /////////////////////////////////////////////////////////////////////    
    /* ### build structure ###
            <banner_width>
        <x>  1 |  2 |  3 |  4 |  5
             6 |  7 |  8 |  9 | 10
            11 | 12 | 13 | 14 | 15
            16 | 17 | 18 | 19 | 20
            21 | 22 | 23 | 24 | 25
    */
    public override void CreateScene() {
        // Pieces from an earlier CreateScene are destroyed before rebuilding, so no stale piece
        // stays in the list.
        if(m_listPieces != null) {
            for (int i = 0; i < m_listPieces.Count; i++) {
                Destroy(m_listPieces[i].gameObject);
            }
            m_listPieces.Clear();
        } else {
            m_listPieces = new List<PicturePiece>();
        }

        CreateListRandomPieces(m_levelDesc.objectToFound);
        CreatePieces();
        
        // gellule
        m_gc.GelluleManager.AddObjectsToFind(m_listPieces);
        m_gc.GelluleManager.ActivateObjects();

        if (m_levelDesc.flipX)  {
            Singleton<SceneManager>.Instance.FlipX();
        }

        if (m_levelDesc.flipY) {
            Singleton<SceneManager>.Instance.FlipY();
        }
    }
    
    private void CreateListRandomPieces(int nbPics) {
        m_template = m_templates.GetTemplate(m_levelDesc.template.ToString());
        m_listRandom = new List<Vector2>();
        Vector2 tmpRandom = new Vector2();
        for (int i = 0; i < (m_numberPiecesX * m_numberPiecesY); i++) {
            // Cell index i maps to column i % X and row i / X, using integer division. With X = 5,
            // i = 12 gives column 2, row 2.
            int column = i % m_numberPiecesX;
            float temp = i / m_numberPiecesX;
            int row = Mathf.FloorToInt(temp);
            tmpRandom = new Vector2(column, row);
            m_listRandom.Add(tmpRandom);
        }

        m_listRandom = GameplayBase.Randomize(m_listRandom);
        // Only the first nbPics shuffled cells are kept. If nbPics is larger than the number of
        // cells, the count passed to RemoveRange is negative and the call throws.
        m_listRandom.RemoveRange(nbPics, m_listRandom.Count - nbPics);
    }
    
    private void CreatePieces() {
        Transform parent = Singleton<SceneManager>.Instance.propsParent;

        for (int i = 0; i < m_listRandom.Count; i++) {
            GameObject picObj = Instantiate(Singleton<SceneManager>.Instance.picturePrefab);

            picObj.transform.parent = parent;
            PicturePiece pic = picObj.GetComponent<PicturePiece>();

            int x = (int) m_listRandom[i].x;
            int y = (int) m_listRandom[i].y;

            // Each piece gets the level background, its grid cell and the template.
            pic.Init(m_gc.LevelLoader.BG, x, y, m_template);
            
            m_listPieces.Add(pic);
        }
    }

    public void PieceFound(PicturePiece p) {
        // No specific object is passed: GameplayBase only counts the find, and its result decides
        // the end.
        bool hasWon = m_gameplayBase.ObjectFound(null, true);
        if (hasWon) {
			EndGame(string.Empty);
        }
    }

    public PicturePiece GetPieceUnderPosition(Vector3 pos) {
        // This reverses the grid layout, flipping y so rows grow downward. With offsetLeft 100 and
        // widthPiece 200, x = 500 gives 2.0, so column 2. With offsetTop 50, heightPiece 100 and y
        // = -230, the row value is 2.8, which rounds to 3 and becomes row 2 after the minus one.
        float xTemp =  (pos.x - m_template.offsetLeft) / m_template.widthPiece;
        float yTemp =  (-pos.y + m_template.offsetTop) / m_template.heightPiece;
        int x = Mathf.RoundToInt(xTemp);
        int y = Mathf.RoundToInt(yTemp);

        return GetPieceAt(x, y - 1);
    }

    private PicturePiece GetPieceAt(int _x, int _y) {
        // Returns null when no piece sits at that cell, such as a cell that was not picked.
        return m_listPieces.Find(element => element.X == _x && element.Y == _y);
    }

    public override object GetRandomObject() {
        return m_gc.guiHaut.gelluleManager.GetRandomObject();
    }
}
