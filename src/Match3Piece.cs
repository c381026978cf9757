/*
 * A single board cell that turns a mouse drag into a swap with a neighbor, animates it with
 * DOTween and asks Match3Board whether the swap is valid. OnMouseDown arms the drag, the first
 * OnMouseDrag frame records the start position, and later frames compare the world-space drag
 * distance with half the collider size to pick one of four directions. DoMove swaps the two
 * positions, then either tweens back when the board rejects the swap or passes both board
 * coordinates to DoSwap and counts a move on Match3GameHandler. The static Moving flag is shared
 * by every piece and the game handler, blocking new drags and game over while it is set. InitPiece
 * sets sprites and Movable from PieceType and SpecialType each time the piece is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Match3Piece : MonoBehaviour
{	
	/// <summary>
	/// Board coordinates, changed only through SetXY; used to find the drag neighbor and passed to
	/// DoSwap.
	/// </summary>
	public int X { get; private set; }
	public int Y { get; private set; }

	public Match3PieceType PieceType;
	public Match3SpecialType SpecialType;

	/// <summary>
	/// InitPiece sets it true for the five colors; for MONSTER it keeps its previous value.
	/// </summary>
	public bool Movable;

	public SpriteRenderer ItemImage;

	private const float _movingDuration = 0.3f;

	/// <summary>
	/// Shared by all pieces. It is set when a swap starts, and this class clears it only when a
	/// swap is rejected, so an accepted swap leaves it set after DoSwap returns.
	/// </summary>
	public static bool Moving;

	/// <summary>
	/// True when the next drag frame should record a start position instead of measuring a delta.
	/// </summary>
	private bool _first;
	/// <summary>
	/// Screen position where the current drag started, stored on the first drag frame.
	/// </summary>
	private float x;
	private float y;

    public UnityEngine.UI.Text DebugIndex;

    public SpriteRenderer GelyColor;
	public GameObject Meteor;

	private Collider2D _collider;

	// Ok, c'est une hérésie mais même en passant par l'input manager
	// on a le pb que lorsqu'on s'attarde sur une case le gameobject sort la tete de la case...
	private bool m_isclicked = false;

	/// <summary>
	/// Drag handling runs only between this press and OnMouseUp or the start of a swap; OnMouseUp
	/// also sets _first so the next drag starts fresh.
	/// </summary>
	void OnMouseDown() {
		m_isclicked = true;

		return;
	}

	void OnMouseUp() {
		m_isclicked = false;
		_first = true;
		return;
	}

	void OnMouseDrag()
	{
        // Checks in order: the shared game is running, the piece is movable, no swap is in
        // progress, and the press began on this piece.
        if (!CommonMiniGameHandler.Instance.GameStarted || CommonMiniGameHandler.Instance.IsGameOver())
			return;
		
		if (!Movable)
			return;

		if (Moving)
			return;

		// Prob de la détection du onclick sur les monstre...
		if(!m_isclicked)
			return;

		Vector3 direction = Vector3.zero;

        // The first drag frame only stores the start position, so nothing can move on the frame
        // the drag begins.
        if (_first)
        {
            _first = false;
            x = Input.mousePosition.x;
            y = Input.mousePosition.y;
        }
        else
        {
            // Compute delta
            float deltaX = Input.mousePosition.x - x;
			float deltaY = Input.mousePosition.y - y;

			Bounds b = _collider.bounds;
			Vector3 boundsSize = b.size;

			// The sign of the screen delta picks the side, while the world-space distance is
			// compared with the collider bounds, so the cursor must travel more than half a piece
			// in world units.
			Vector3 worldDiff =Camera.main.ScreenToWorldPoint(new Vector2(x, y)) - Camera.main.ScreenToWorldPoint(Input.mousePosition);

			float deltaXScreen = Mathf.Abs(worldDiff.x);
			float deltaYScreen = Mathf.Abs(worldDiff.y);

			// Test pour savoir si il y a un mouvement horizontal
			if (deltaXScreen > Mathf.Abs(boundsSize.x) / 2f && deltaXScreen > deltaYScreen)
            {
				direction = (deltaX > 0) ? Vector3.right : Vector3.left;
			}

			// Test pour savoir si il y a un mouvement vertical
			if (deltaYScreen > Mathf.Abs(boundsSize.y) / 2f && deltaYScreen > deltaXScreen)
            {
				direction = (deltaY > 0) ? Vector3.up : Vector3.down;
			}
        }

		if (direction == Vector3.zero)
            return;

		// Compute on which piece we are
		int deltaBoardX = (direction == Vector3.left) ? -1 : (direction == Vector3.right) ? 1 : 0;
		int deltaBoardY = (direction == Vector3.down) ? -1 : (direction == Vector3.up) ? 1 : 0;

		Match3Piece piece = Match3Board.Instance.Get(X + deltaBoardX, Y + deltaBoardY);

		// A neighbor off the board or not movable ends this frame only; the start position is
		// kept, so further dragging can still trigger a swap.
		if (piece == null || !piece.Movable)
        {
			return;
		}

		StartCoroutine(DoMove(piece));
	}

	// Do the Move
	// coroutine
	private IEnumerator DoMove(Match3Piece piece)
	{
		// A swap involving a MONSTER is dropped with no animation and without setting Moving.
		if (PieceType == Match3PieceType.MONSTER || piece.PieceType == Match3PieceType.MONSTER)
		{
			yield break;
		}
        // Clearing the pressed flag stops later drag frames from starting another swap on this
        // piece.
        m_isclicked = false;
		Vector3 endValue = transform.position;
		// Move
		Moving = true;

        // Z-Order
		foreach (SpriteRenderer spriteRenderer in piece.GetComponentsInChildren<SpriteRenderer>()) {
			spriteRenderer.sortingOrder += 10;
		}

		// endValue was read before the tweens start, so the two pieces trade their starting
		// positions over 0.3 s.
		transform.DOMove(piece.transform.position, _movingDuration);
		piece.transform.DOMove(endValue, _movingDuration);

		yield return new WaitForSeconds(_movingDuration);

		// Z-Order
		foreach (SpriteRenderer spriteRenderer in piece.GetComponentsInChildren<SpriteRenderer>()) {
			spriteRenderer.sortingOrder -= 10;
		}

		// Reajust
		Match3Board.PossibleSwap possibleSwap = new Match3Board.PossibleSwap()
        {
			From = this,
			To = piece
		};

		// Validity is checked only after the forward animation, so a rejected swap plays forward
		// and then back in 0.15 s.
		if (!Match3Board.Instance.IsPossibleSwap(possibleSwap))
        {
			// Backwards && we should be in colors...
			Match3Piece from = possibleSwap.From;
			Match3Piece to = possibleSwap.To;

			// After the forward tween, the neighbor sits on this piece's old spot and this piece
			// on the neighbor's, so these tweens put both back.
			transform.DOMove(to.transform.position, 0.15f);
			to.transform.DOMove(from.transform.position, 0.15f);

            yield return new WaitForSeconds(0.15f);
			
			Moving = false;
		}
        else
        {
			// Do Update board
			Match3Board.Instance.DoSwap(X, Y, piece.X, piece.Y);
			Match3GameHandler.Instance.OnMove();
		}
        
        // bugfix 
        _first = true;
    }

    private void Start()
	{
		_first = true;
        RefreshDebugText();
	}

	/// <summary>
	/// The collider and visuals are refreshed on every enable, so a re-enabled piece shows sprites
	/// matching its current PieceType and SpecialType.
	/// </summary>
	void OnEnable() {
		_collider = GetComponent<Collider2D>();
		InitPiece();
	}

    private void RefreshDebugText()
    {
    }

    public string GetTextIndex()
    {
        // Gives "X/Y", e.g. "3/5" for X = 3 and Y = 5.
        return "" + X + "/" + Y;
    }

    private void InitPiece()
    {
		// Each color case picks a texture name and tint and marks the piece movable; MONSTER picks
		// only a name and later shows the Meteor object.
		string color = null;
		string special = null;
		Color colorTint = Color.white;
        switch (PieceType)
        {
            case Match3PieceType.BLUE:
				color = "bleu";
				colorTint = new Color(110.0f/255.0f, 255.0f/255.0f, 253.0f/255.0f);
                Movable = true;
                break;
            case Match3PieceType.GREEN:
				color = "vert";
				colorTint = new Color(152.0f/255.0f, 255.0f/255.0f, 0.0f/255.0f);
                Movable = true;
                break;
            case Match3PieceType.PURPLE:
				color = "rose";
				colorTint = new Color(255.0f/255.0f, 169.0f/255.0f, 249.0f/255.0f);
                Movable = true;
                break;
            case Match3PieceType.RED:
				color = "rouge";
				colorTint = new Color(219.0f/255.0f, 29.0f/255.0f, 29.0f/255.0f);
                Movable = true;
                break;
            case Match3PieceType.YELLOW:
				color = "jaune";
				colorTint = new Color(255.0f/255.0f, 221.0f/255.0f, 101.0f/255.0f);
                Movable = true;
                break;
            case Match3PieceType.MONSTER:
                color = "noir";
                break;
        }

		// Special pieces use one shared texture tinted with their color, while plain pieces reset
		// the tint to white and get their color from the texture.
		if (SpecialType != Match3SpecialType.NONE) {
			color = "blanc";
			switch (SpecialType)
			{
				case Match3SpecialType.STAR_CELL:
					special = "coeur_bonus";
					break;
				case Match3SpecialType.DYNAMITE_CELL:
					special = "bomb_bonus";
					break;
				case Match3SpecialType.SPEED_CELL:
					special = "speed_bonus";
					break;
				default:
					break;
			}
		} else {
			colorTint= Color.white;
		}

		if (PieceType != Match3PieceType.MONSTER) {
			// Loads the texture from Resources by name on each call and wraps it in a new sprite
			// pivoted at its center.
			Texture2D texture = Resources.Load("textures/miniGames/Common/Gelee/"+color) as Texture2D;
			Sprite colorTexture = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			GelyColor.sprite = colorTexture;
			GelyColor.color = colorTint;
		}
		GelyColor.gameObject.SetActive(PieceType != Match3PieceType.MONSTER);
		Meteor.gameObject.SetActive(PieceType == Match3PieceType.MONSTER);


		// The special sprite goes on ItemImage, which is hidden when SpecialType is NONE.
		if (SpecialType != Match3SpecialType.NONE) {
			Texture2D specialTexture = Resources.Load("textures/miniGames/Common/"+special) as Texture2D;
			Sprite specialSprite = Sprite.Create(specialTexture, new Rect(0.0f, 0.0f, specialTexture.width, specialTexture.height), new Vector2(0.5f, 0.5f));
			ItemImage.sprite = specialSprite;
		} 

		ItemImage.gameObject.SetActive(SpecialType != Match3SpecialType.NONE);
    }

	public bool IsMatchingType(Match3PieceType pieceType)
	{
		// MONSTER never matches, not even another MONSTER.
		return pieceType == PieceType && pieceType != Match3PieceType.MONSTER;
	}

	public void SetXY(int x, int y)
	{
		// X and Y change only here, so a piece's coordinates stay at the last cell given through
		// this method.
		X = x;
		Y = y;
		RefreshDebugText();
	}

	public override string ToString()
	{
		return "Piece " + X + " / " + Y + " : " + PieceType;
	}
}
