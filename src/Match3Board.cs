/*
 * Runs a 9 by 9 match-three board as a Unity singleton: it fills the grid with random pieces,
 * finds every swap that would create a match, and resolves the player's swaps as a chain of
 * coroutines. A swap goes through DoSwap into HandleMatches, which collects horizontal, vertical,
 * T and bottom-row monster chains, deletes their pieces, turns chains of four or more into special
 * pieces, and waits until every DeletePiece coroutine has finished. FillHoles then drops pieces
 * down, CreateTopUpPieces refills the empty cells, and the falling animation calls HandleMatches
 * again until no match is left. BeginNextTurn then recomputes the possible swaps and ends the game
 * when none remain. All of these steps read and write the shared _board grid and the Deleting
 * counter.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pelnerix.OMG.Audio;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class Match3Board : MonoBehaviour
{
    /// <summary>
    /// Kind of chain. T comes from merging a horizontal and a vertical chain that share a piece.
    /// NONE marks bottom-row monster chains and deletions set off by a special piece rather than by
    /// a chain.
    /// </summary>
    public enum PieceChainType
    {
        T = 0,
        Horizontal = 1,
        Vertical = 2,
        NONE = 3
    }

    #region Sizes/prefab definitions

    /// <summary>
    /// Set by the first Awake; any later copy of the component destroys its own GameObject.
    /// </summary>
    public static Match3Board Instance;

    public int BoardHeight;
    public int BoardWidth;

    /// <summary>
    /// Indexed [column, row], with row 0 at the bottom. A null cell is a hole waiting to be filled.
    /// </summary>
    private Match3Piece[,] _board;

    private GameObjectPooler _piecesPooler;

    #endregion

    /// <summary>
    /// Score recorded on the first pass of a cascade, so the final pass can measure the points the
    /// whole move earned. It is reset to 0 once the cascade ends.
    /// </summary>
    private float _previousSore;

    /// <summary>
    /// Rebuilt by DetectPossibleSwaps. IsPossibleSwap compares against this list, and BeginNextTurn
    /// ends the game when it is empty.
    /// </summary>
    private readonly List<PossibleSwap> _possibleSwaps = new List<PossibleSwap>();

    /// <summary>
    /// Scale of the first spawned piece; refilled pieces are reset to it before they fall.
    /// </summary>
    private Vector3 _pieceInitScale;

    /// <summary>
    /// -1 means not yet measured. InitBoard sets it from the first piece's collider width, and it
    /// becomes the spacing between grid cells.
    /// </summary>
    private float _spriteSize = -1;

    public GameObject Pet;

    #region Special Pieces FX GameObject

    [Header("FX")] public GameObject HLineDestroy;
    public GameObject VLineDestroy;
    public GameObject BombDestroy;

    public GameObject PurpleGelyDestroy;
    public GameObject RedGelyDestroy;
    public GameObject YellowGelyDestroy;
    public GameObject GreenGelyDestroy;
    public GameObject BlueGelyDestroy;
    public GameObject AllBlue;
    public GameObject AllRed;
    public GameObject AllYellow;
    public GameObject AllGreen;
    public GameObject AllPurple;
    private int _XMove;
    private int _YMove;

    /// <summary>
    /// Number of DeletePiece coroutines still running; HandleMatches waits for it to reach 0 before
    /// filling holes.
    /// </summary>
    private int Deleting;

    #endregion

    #region Coin and prefab

    [Header("Reward")] public GameObject CoinPrefab;

    public GameObject EpicChaine;

    /// <summary>
    /// Pieces cleared over the whole cascade; when the cascade ends, each piece beyond 14 awards
    /// one coin.
    /// </summary>
    private int PieceCount;

    /// <summary>
    /// Last direction a line-clearing piece used when no chain direction was given, so those
    /// triggers alternate between column and row.
    /// </summary>
    private PieceChainType m_previousChaineDirection;

    #endregion

    private float m_fallingSpeed = .3f;
    /// <summary>
    /// Pieces between two monster spawns, derived from the level in SetWallsRate.
    /// </summary>
    private int m_monsterSpawnRate;
    /// <summary>
    /// Countdown of normal refill pieces left until the next monster; CreateTopUpPieces decrements
    /// it.
    /// </summary>
    private int m_nextMonsterIn = 3;

    private void Awake()
    {
        // Keeps a single board alive: any later instance removes itself before it can overwrite
        // Instance.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }

    // Use this for initialization
    private void Start()
    {
        _piecesPooler = GetComponent<GameObjectPooler>();
        // The size is fixed here, overriding any inspector value, before the grid is allocated and
        // filled.
        BoardHeight = 9;
        BoardWidth = 9;
        _board = new Match3Piece[BoardHeight, BoardWidth];
        InitBoard();

        EpicChaine.SetActive(false);
    }

    public void SetWallsRate(int level)
    {
        // Higher levels spawn monsters more often: level 4 gives 40 - 6 = 34, level 10 gives 25.
        // The cast truncates, so level 3 gives (int)35.5 = 35.
        m_monsterSpawnRate = (int)(40 - level * 1.5f);
        // At level 1 or below the countdown starts at int.MaxValue, so in practice it never
        // reaches a monster.
        m_nextMonsterIn = level <= 1 ? int.MaxValue : m_monsterSpawnRate;
    }

    #region Initialization

    private void InitBoard()
    {
        _possibleSwaps.Clear();

        // Keeps generating whole boards until at least one legal swap exists, so the game never
        // starts in a dead position.
        do
        {
            // On a retry, hides the pieces of the rejected attempt before new ones are spawned
            // over them.
            foreach (var match3Piece in _board)
            {
                if (match3Piece == null) continue;
                match3Piece.gameObject.SetActive(false);
            }

            for (var i = 0; i < BoardWidth; ++i)
            for (var j = 0; j < BoardHeight; ++j)
            {
                var pieceGO = SpawnRandomPiece(i, j);
                var collider = pieceGO.GetComponentInChildren<Collider2D>();
                var match3Piece = pieceGO.GetComponent<Match3Piece>();

                // Measured only once, from the first spawned piece, so every cell uses the same
                // size.
                if (_spriteSize == -1)
                {
                    _spriteSize = collider.bounds.size.x;
                    _pieceInitScale = match3Piece.transform.localScale;
                }

                PlacePiece(pieceGO, i, j);
            }

            DetectPossibleSwaps();
        } while (_possibleSwaps.Count == 0);
    }

    private void PlacePiece(GameObject piece, int i, int j)
    {
        var match3Piece = piece.GetComponent<Match3Piece>();
        // Records the piece in the grid and sets the piece's own X and Y, so both stay consistent.
        _board[i, j] = match3Piece;

        // Get world position and place piece
        var x = GetPieceWorldX(i);
        var y = GetPieceWorldY(j);

        piece.transform.SetParent(transform);
        // Keeps the piece's current z and only moves it within the plane.
        piece.transform.localPosition = new Vector3(x, y, piece.transform.position.z);

        match3Piece.SetXY(i, j);
    }

    /// <summary>
    ///     Gets actual world position by index for all rows
    /// </summary>
    /// <param name="i">index</param>
    /// <returns>world position</returns>
    private float GetPieceWorldY(int i)
    {
        var localScale = _spriteSize;
        // Row 0 sits at local y 0 and each row is one sprite size higher; with a size of 1, row 3
        // is at y 3.
        var posY = i * localScale;
        return posY;
    }

    /// <summary>
    ///     Gets actual world position by index for all columns
    /// </summary>
    /// <param name="j">index</param>
    /// <returns></returns>
    private float GetPieceWorldX(int j)
    {
        var localScale = _spriteSize;
        // BoardHeight / 2 is integer division, so for 9 it is 4. Column 0 lands at -4 sizes and
        // column 8 at +4, which centres the grid horizontally on the board's origin.
        var posX = j * localScale - BoardHeight / 2 * localScale;
        return posX;
    }

    #endregion

    #region Swap Detection

    /// <summary>
    ///     Calculates possible swaps that can be made after each falling piece turn have been finished
    /// </summary>
    private void DetectPossibleSwaps()
    {
        // Tests each piece against its right and upper neighbours only; the left and lower pairs
        // are covered when the neighbour itself is visited.
        _possibleSwaps.Clear();
        for (var i = 0; i < BoardWidth; ++i)
        for (var j = 0; j < BoardHeight; ++j)
        {
            var currentPiece = _board[i, j];
            if (currentPiece == null) continue;

            //can i go right? => test if a chain will occur, with a horizontal or vertical chain
            if (i < BoardWidth - 1)
            {
                // Get right piece
                var rightPiece = _board[i + 1, j];
                if (rightPiece != null)
                {
                    // Swap them
                    _board[i, j] = rightPiece;
                    _board[i + 1, j] = currentPiece;

                    // is there a chain?
                    if (HasChainAtColumn(i + 1, j) || HasChainAtColumn(i, j))
                        _possibleSwaps.Add(new PossibleSwap
                        {
                            From = currentPiece,
                            To = rightPiece
                        });

                    // Swap them back
                    _board[i, j] = currentPiece;
                    _board[i + 1, j] = rightPiece;
                }
            }

            //can i go up?
            if (j < BoardHeight - 1)
            {
                var upPiece = _board[i, j + 1];
                // This continue only skips the rest of the current cell, which ends with this
                // block anyway.
                if (upPiece == null) continue;

                _board[i, j] = upPiece;
                _board[i, j + 1] = currentPiece;

                if (HasChainAtColumn(i, j + 1) || HasChainAtColumn(i, j))
                    _possibleSwaps.Add(new PossibleSwap
                    {
                        From = currentPiece,
                        To = upPiece
                    });

                _board[i, j] = currentPiece;
                _board[i, j + 1] = upPiece;
            }
        }

    }

    private bool HasChainAtColumn(int x, int y)
    {
        // Checks whether the piece now in this cell forms a run of at least 3, first along the row
        // and then along the column, stopping each direction at the first non-matching piece.
        // Example: R R _ with an R moved into the gap gives a row length of 3 and returns true.
        var type = _board[x, y].PieceType;

        //LEFT
        var chainLength = 1;
        for (var i = x - 1; i >= 0; --i)
        {
            if (!_board[i, y].IsMatchingType(type)) break;

            // While the running type ranks below SILVER in the enum, it takes the type of each
            // matched neighbour, so the type used for matching can change along the run.
            if (type < Match3PieceType.SILVER) type = _board[i, y].PieceType;

            chainLength++;
        }

        //RIGHT
        for (var i = x + 1; i < BoardWidth; ++i)
        {
            if (!_board[i, y].IsMatchingType(type)) break;

            if (type < Match3PieceType.SILVER) type = _board[i, y].PieceType;

            chainLength++;
        }

        // The row check alone is enough, so the column is only checked when no row match is found.
        if (chainLength >= 3) return true;

        // The type is not reset here, so the column scan starts from the type the row scan ended
        // with.
        chainLength = 1;
        //DOWN
        for (var i = y - 1; i >= 0; --i)
        {
            if (!_board[x, i].IsMatchingType(type)) break;

            if (type < Match3PieceType.SILVER) type = _board[x, i].PieceType;

            chainLength++;
        }

        //UP
        for (var i = y + 1; i < BoardHeight; ++i)
        {
            if (!_board[x, i].IsMatchingType(type)) break;

            if (type < Match3PieceType.SILVER) type = _board[x, i].PieceType;

            chainLength++;
        }

        return chainLength >= 3;
    }

    #endregion

    #region Spawn Methods

    /// <summary>
    ///     Spawn a piece on board
    /// </summary>
    /// <param name="match3PieceType"></param>
    /// <param name="specialType"></param>
    /// <returns></returns>
    private GameObject SpawnPiece(Match3PieceType match3PieceType,
        Match3SpecialType specialType = Match3SpecialType.NONE)
    {
        var refRatio = 0.75f;
        var refH = 0.5625f;
        var ratio = (float)Screen.width / Screen.height;
        // 0.5625 / 0.75 = 0.75, a fixed scale that does not depend on the screen size.
        var calculatedScale = refH / refRatio;
        // Reuses an object from the pooler and sets its type before activating it.
        var pieceGO = _piecesPooler.GetPooledObject();

        // Setup piece properties basing on level info
        var piece = pieceGO.GetComponent<Match3Piece>();
        piece.PieceType = match3PieceType;
        piece.SpecialType = specialType;
        pieceGO.transform.localScale = calculatedScale * Vector3.one;

        // Activate gameObject
        pieceGO.SetActive(true);

        return pieceGO;
    }

    /// <summary>
    ///     Spawns a random piece on board and avoid chains
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    private GameObject SpawnRandomPiece(int x, int y)
    {
        Match3PieceType type;
        do
        {
            // The integer Random.Range excludes the upper bound, so only the first five enum
            // values (0 to 4) are drawn.
            type = (Match3PieceType)Random.Range(0, 5);

            // Rejects a type that would make three in a row with the two pieces below. Those cells
            // are already filled because each column is filled bottom-up, and columns are filled
            // left to right.
            if (y >= 2 && Get(x, y - 1).GetComponent<Match3Piece>().PieceType == type
                       && Get(x, y - 2).GetComponent<Match3Piece>().PieceType == type) continue;

            if (x >= 2 && Get(x - 1, y).GetComponent<Match3Piece>().PieceType == type
                       && Get(x - 2, y).GetComponent<Match3Piece>().PieceType == type) continue;

            break;
        } while (true);

        return SpawnPiece(type);
    }

    /// <summary>
    ///     Returns piece at column x and row y
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    /// <returns></returns>
    public Match3Piece Get(int x, int y)
    {
        // Out-of-range coordinates give null instead of throwing.
        if (x < 0 || y < 0 || y >= BoardHeight || x >= BoardWidth) return null;
        return _board[x, y];
    }

    #endregion

    public bool IsPossibleSwap(PossibleSwap swap)
    {
        // Contains uses the overridden Equals, so From and To may be given in either order.
        return _possibleSwaps.Contains(swap);
    }

    public void DoSwap(int xFrom, int yFrom, int xTo, int yTo)
    {
        // Swaps the two pieces in the grid and updates their coordinates; no animation is done
        // here.
        var pieceFrom = _board[xFrom, yFrom];
        var pieceTo = _board[xTo, yTo];

        _XMove = xTo;
        _YMove = yTo;

        _board[xTo, yTo] = pieceFrom;
        _board[xFrom, yFrom] = pieceTo;

        pieceFrom.SetXY(xTo, yTo);
        pieceTo.SetXY(xFrom, yFrom);

        // Passes both cells to HandleMatches, so a special piece created by this move appears at
        // one of them.
        StartCoroutine(HandleMatches(xTo, yTo, xFrom, yFrom));
    }

    /// <summary>
    /// Same test as DetectPossibleSwaps, but for one piece and only with Movable neighbours. It
    /// appends to _possibleSwaps without clearing it, so a pair can appear in the list more than
    /// once.
    /// </summary>
    public void TestIsSwappable(Match3Piece match3Piece)
    {
        // Test adjacent pieces
        int x = match3Piece.X;
        int y = match3Piece.Y;
        //can i go right? => test if a chain will occur, with a horizontal or vertical chain

        if (x < BoardWidth - 1)
        {
            // Get right piece
            var rightPiece = _board[x + 1, y];
            if (rightPiece != null && rightPiece.Movable)
            {
                // Swap them
                _board[x, y] = rightPiece;
                _board[x + 1, y] = match3Piece;

                // is there a chain?
                if ((HasChainAtColumn(x + 1, y) || HasChainAtColumn(x, y)))
                    _possibleSwaps.Add(new PossibleSwap
                    {
                        From = match3Piece,
                        To = rightPiece
                    });

                // Swap them back
                _board[x, y] = match3Piece;
                _board[x + 1, y] = rightPiece;
            }
        }

        //can i go up?
        if (y < BoardHeight - 1)
        {
            var upPiece = _board[x, y + 1];
            if (upPiece != null && upPiece.Movable)
            {
                _board[x, y] = upPiece;
                _board[x, y + 1] = match3Piece;

                if (HasChainAtColumn(x, y + 1) || HasChainAtColumn(x, y))
                    _possibleSwaps.Add(new PossibleSwap
                    {
                        From = match3Piece,
                        To = upPiece
                    });

                _board[x, y] = match3Piece;
                _board[x, y + 1] = upPiece;
            }
        }
    }

    public List<PieceChain> DetectHorizontalMatches()
    {
        var ret = new List<PieceChain>();
        for (var j = 0; j < BoardHeight; ++j)
        {
            //can't cause a line with less than three pieces
            for (var i = 0; i < BoardWidth - 2;)
            {
                //only Check pieces
                if (_board[i, j] == null)
                {
                    i++;
                    continue;
                }

                var type = _board[i, j].PieceType;
                // Monsters never start a run; DetectMeteor handles them instead.
                if (type == Match3PieceType.MONSTER)
                {
                    i++;
                    continue;
                }

                var chain = new PieceChain(PieceChainType.Horizontal);
                do
                {
                    // The do-while always takes the starting piece, then extends while the next
                    // piece matches, leaving i on the first piece that does not match. Example: R
                    // R R G gives a chain of 3, and the scan resumes at G.
                    chain.AddPiece(_board[i, j]);
                    if (_board[i, j].PieceType < Match3PieceType.SILVER) type = _board[i, j].PieceType;
                    i++;
                } while (i < BoardWidth && _board[i, j].IsMatchingType(type));

                // Runs of 1 or 2 are dropped, but their cells have already been passed over.
                if (chain.GetPieces().Count > 2) ret.Add(chain);
            }
        }

        return ret;
    }

    public List<PieceChain> DetectMeteor()
    {
        var ret = new List<PieceChain>();

        for (var i = 0; i < BoardWidth; i++)
        {
            // A monster in the bottom row becomes its own one-piece chain, so HandleMatches
            // removes it like a match.
            var type = _board[i, 0].PieceType;
            if (type == Match3PieceType.MONSTER)
            {
                var chain = new PieceChain(PieceChainType.NONE);
                chain.AddPiece(_board[i, 0]);
                ret.Add(chain);
            }
        }

        return ret;
    }

    public List<PieceChain> DetectVerticalMatches()
    {
        var ret = new List<PieceChain>();
        for (var i = 0; i < BoardWidth; ++i)
        for (var j = 0; j < BoardHeight - 2;)
        {
            if (_board[i, j] == null)
            {
                j++;
                continue;
            }

            var type = _board[i, j].PieceType;
            if (type == Match3PieceType.MONSTER)
            {
                j++;
                continue;
            }

            //can't cause a line with less than three pieces
            var chain = new PieceChain(PieceChainType.Vertical);
            do
            {
                chain.AddPiece(_board[i, j]);
                if (_board[i, j].PieceType < Match3PieceType.SILVER) type = _board[i, j].PieceType;
                j++;
            } while (j < BoardHeight && _board[i, j].IsMatchingType(type));

            if (chain.GetPieces().Count > 2) ret.Add(chain);
        }

        return ret;
    }

    public List<PieceChain> DetectTMatches(List<PieceChain> horizontalChains, List<PieceChain> verticalChains)
    {
        var formedT = new List<PieceChain>();

        //to remove
        var hToRemove = new List<PieceChain>();
        var vToRemove = new List<PieceChain>();

        // Every horizontal and vertical chain that share at least one piece form a T chain. One
        // horizontal chain crossing two vertical ones yields two T chains.
        foreach (var hchain in horizontalChains)
        foreach (var vchain in verticalChains)
        {
            //check if they match
            if (!hchain.IsMatchingChain(vchain)) continue;

            var newChain = new PieceChain(PieceChainType.T);
            // The T chain holds the union of both chains; for two chains of 3 sharing a corner
            // that gives 5 pieces.
            newChain.FillWith(hchain, vchain);

            formedT.Add(newChain);
            hToRemove.Add(hchain);
            vToRemove.Add(vchain);
        }

        //delete chains made T
        foreach (var chain in hToRemove)
            horizontalChains.Remove(chain);

        foreach (var chain in vToRemove)
            verticalChains.Remove(chain);

        return formedT;
    }

    private IEnumerator HandleMatches(int x = -1, int y = -1, int xfrom = -1, int yfrom = -1,
        bool firstPass = true)
    {
        HashSet<PieceChain> matches;

        // Each call is one pass: detect chains, clear them, drop pieces, and then re-enter through
        // the falling animation. The cascade ends on the first pass that finds nothing.
        matches = RemoveMatches();
        if (matches.Count == 0)
        {
            // Cascade over: a move worth at least 100 points since the first pass counts toward
            // the achievement.
            if (AchievementManager.Instance != null
                && CommonMiniGameHandler.Instance.Score - _previousSore >= 100)
                AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.MatchGreatMove);
            Match3GameHandler.Instance.Combo = 1;
            _previousSore = 0;
            // Extra coins for big cascades; 17 cleared pieces give 17 - 14 = 3 coins.
            for (var i = 0; i < PieceCount - 14; i++)
                OnCoinGain(Pet.transform.position);

            PieceCount = 0;
            CommonMiniGameHandler.Instance.Coins =
                (int)Mathf.Clamp(CommonMiniGameHandler.Instance.Coins, 0f, 75f);
            BeginNextTurn();
            yield break;
        }

        // The first pass stores the starting score; each later pass of the same move raises the
        // combo instead.
        if (firstPass)
        {
            _previousSore = CommonMiniGameHandler.Instance.Score;
        }
        else
        { 
            Match3GameHandler.Instance.Combo++;
        }

        
        foreach (var chain in matches)
        {
            var avgPos = Vector3.zero;

            var count = chain.GetPieces().Count;
            foreach (var piece in chain.GetPieces())
            {
                // A piece can belong to two chains or already be gone through a special effect;
                // DeletePiece empties its cell synchronously, so a mismatch here means the piece
                // was already removed.
                if (_board[piece.X, piece.Y] == piece)
                    StartCoroutine(DeletePiece(piece, chain.PieceChainType));
                avgPos += piece.transform.position;
            }

            // Centre of the chain, where its coins appear.
            avgPos /= count;

            PieceCount = PieceCount + count;
            // One coin per piece beyond 3, so a chain of 5 gives 2 coins.
            for (var i = 0; i < (count - 3); i++)
                OnCoinGain(avgPos);

            if (count >= 4)
            {
                // The first piece is an arbitrary pick from the hash set, used when the cascade
                // passes no swap cells.
                var pieceToReplace = chain.GetPieces().First();
                // Prefers the cell the player swapped into or from; if both are in the chain, the
                // one met later in the iteration wins.
                if ((x >= 0 && y >= 0) || (xfrom >= 0 && yfrom >= 0))
                    foreach (var piece in chain.GetPieces())
                    {
                        if (piece.X == x && piece.Y == y) pieceToReplace = piece;
                        if (piece.X == xfrom && piece.Y == yfrom) pieceToReplace = piece;
                    }

                if (AchievementManager.Instance != null)
                    AchievementManager.Instance.UpdateAchievementValue(AchievementEvent.MatchGreatPattern);
                // A line of 4 becomes SPEED_CELL and a line of 5 or more becomes DYNAMITE_CELL; a
                // T of 6 or more becomes STAR_CELL, otherwise DYNAMITE_CELL. Monster chains have
                // no case and create nothing.
                switch (chain.PieceChainType)
                {
                    case PieceChainType.Horizontal:
                        CreateSpecialPiece(pieceToReplace,
                            count > 4 ? Match3SpecialType.DYNAMITE_CELL : Match3SpecialType.SPEED_CELL);
                        break;
                    case PieceChainType.Vertical:
                        CreateSpecialPiece(pieceToReplace,
                            count > 4 ? Match3SpecialType.DYNAMITE_CELL : Match3SpecialType.SPEED_CELL);
                        break;
                    case PieceChainType.T:
                        if (count >= 6)
                            CreateSpecialPiece(pieceToReplace, Match3SpecialType.STAR_CELL);
                        else
                            CreateSpecialPiece(pieceToReplace, Match3SpecialType.DYNAMITE_CELL);
                        break;
                }
            }
        }

        while (Deleting > 0) yield return new WaitForEndOfFrame();

        // Reached only after the wait loop above sees Deleting at 0, so every hole, including
        // those made by chain-reaction bonuses, exists before the fall is computed.
        Debug.LogWarning("Fill holes");
        var holes = FillHoles();
        StartCoroutine(AnimateFallingPieces(holes));
    }

    private void OnCoinGain(Vector3 position)
    {
        // In versus mode, no coin is awarded or shown.
        if (Match3GameHandler.Instance.VersusMode) return;
    
        // An empty GameObject at z 1 serves as a parent for the coin effect.
        var gainPopup = new GameObject();
        gainPopup.transform.localPosition = new Vector3(position.x, position.y, 1);
        CommonMiniGameHandler.Instance.Coins = CommonMiniGameHandler.Instance.Coins + 1;
        AudioManager.Play("event:/GAME/CCC-Combo/GAM_CCCCombo_Coin");
        
        var obj = Instantiate(CoinPrefab, position, Quaternion.identity);
        obj.transform.SetParent(gainPopup.transform);
    }

    private void CreateSpecialPiece(Match3Piece match3Piece, Match3SpecialType specialType)
    {
        // Runs after DeletePiece has emptied this cell, so the new special piece of the same
        // colour takes the cell instead of being cleared.
        var newPiece = SpawnPiece(match3Piece.PieceType, specialType);
        PlacePiece(newPiece, match3Piece.X, match3Piece.Y);
    }

    /// <summary>
    /// Triggers the effect of a special piece as it is deleted and returns true if it had one. Each
    /// deletion it starts may trigger further specials, with chain type NONE.
    /// </summary>
    private bool DetectBonus(Match3Piece match3Piece, int x, int y, PieceChainType chaineType = PieceChainType.NONE)
    {
        //Horizontal bombs test
        if (match3Piece.SpecialType == Match3SpecialType.SPEED_CELL)
        {
            AudioManager.Play("event:/GAME/CCC-Combo/GAM_CCCCombo_ElectricalBomb");
            // Without a chain direction, alternates from the previous trigger: Vertical unless the
            // last one was Vertical.
            if (chaineType == PieceChainType.NONE)
                chaineType = m_previousChaineDirection != PieceChainType.Vertical
                    ? PieceChainType.Vertical
                    : PieceChainType.Horizontal;
            if (chaineType == PieceChainType.Vertical)
            {
                m_previousChaineDirection = PieceChainType.Vertical;
                for (var i = 0; i < BoardHeight; ++i)
                {
                    var other = _board[x, i];
                    // The triggering piece's own cell is already null, so it is skipped; Unity's
                    // bool conversion also skips null cells.
                    if (other)
                        StartCoroutine(DeletePiece(other));
                }

                Instantiate(VLineDestroy, match3Piece.transform.position, Quaternion.identity);
            }
            else
            {
                m_previousChaineDirection = PieceChainType.Horizontal;
                for (var i = 0; i < BoardWidth; ++i)
                {
                    var other = _board[i, y];
                    if (other)
                        StartCoroutine(DeletePiece(other));
                }

                Instantiate(HLineDestroy, match3Piece.transform.position, Quaternion.identity);
            }

            return true;
        }

        //dynamités
        if (match3Piece.SpecialType == Match3SpecialType.DYNAMITE_CELL)
        {
            AudioManager.Play("event:/GAME/CCC-Combo/GAM_CCCCombo_HeartBomb");
            // Clears a 3x3 block around the piece, clamped to the board with an exclusive upper
            // bound: at x 0 the columns are 0 and 1, and at x 8 they are 7 and 8.
            for (var i = Mathf.Clamp(x - 1, 0, BoardWidth); i < Mathf.Clamp(x + 2, 0, BoardWidth); ++i)
            for (var j = Mathf.Clamp(y - 1, 0, BoardHeight); j < Mathf.Clamp(y + 2, 0, BoardHeight); ++j)
            {
                var other = _board[i, j];
                if (other)
                    StartCoroutine(DeletePiece(other));
            }

            Instantiate(BombDestroy, match3Piece.transform.position, Quaternion.identity);
            return true;
        }

        if (match3Piece.SpecialType == Match3SpecialType.STAR_CELL)
        {
            AudioManager.Play("event:/GAME/CCC-Combo/GAM_CCCCombo_HeartBomb");
            // Deletes every piece on the board of the same colour as the star.
            for (var i = 0; i < BoardWidth; ++i)
            for (var j = 0; j < BoardHeight; ++j)
            {
                var other = _board[i, j];
                if (other && other.PieceType == match3Piece.PieceType)
                    StartCoroutine(DeletePiece(other));
            }

            switch (match3Piece.PieceType)
            {
                case Match3PieceType.BLUE:
                    Instantiate(AllBlue, match3Piece.transform.position, Quaternion.identity);
                    break;
                case Match3PieceType.RED:
                    Instantiate(AllRed, match3Piece.transform.position, Quaternion.identity);
                    break;
                case Match3PieceType.YELLOW:
                    Instantiate(AllYellow, match3Piece.transform.position, Quaternion.identity);
                    break;
                case Match3PieceType.GREEN:
                    Instantiate(AllGreen, match3Piece.transform.position, Quaternion.identity);
                    break;
                case Match3PieceType.PURPLE:
                    Instantiate(AllPurple, match3Piece.transform.position, Quaternion.identity);
                    break;
            }

            return true;
        }

        // A piece with no special type has no effect.
        return false;
    }

    private void CreateStarCell(Match3Piece match3Piece)
    {
    }

    /// <summary>
    /// Called once a cascade settles.
    /// </summary>
    private void BeginNextTurn()
    {
        DetectPossibleSwaps();

        //If there are no possible moves you lose
        if (_possibleSwaps.Count == 0)
            CommonMiniGameHandler.Instance.OnGameOver(false);

        // Clears the shared Moving flag after the board has settled.
        Match3Piece.Moving = false;
    }

    /// <summary>
    /// Removes one piece over about half a second, or 0.3 s more when it carries a special effect,
    /// and keeps Deleting raised until it finishes.
    /// </summary>
    private IEnumerator DeletePiece(Match3Piece match3Piece, PieceChainType chaineType = PieceChainType.NONE)
    {
        Deleting++;
        // Get position
        var x = match3Piece.X;
        var y = match3Piece.Y;
        var position = new Vector3(GetPieceWorldX(x), GetPieceWorldY(y));
        // Emptied before the first yield, so calls made in the same frame see the hole and skip
        // this piece.
        _board[x, y] = null;
        AudioManager.Play("event:/GAME/CCC-Combo/GAM_CCCCombo_CubeDeath");
        // The special effect fires before the scoring and scale animation.
        if (DetectBonus(match3Piece, x, y, chaineType)) yield return new WaitForSeconds(.3f);

        if (match3Piece.PieceType == Match3PieceType.MONSTER)
        {
            Match3GameHandler.Instance.AddTime(1);
            Match3GameHandler.Instance.AddScore(position, 50);
            Match3GameHandler.Instance.OnCoinGain(position);
        }
        else
        {
            Match3GameHandler.Instance.AddTime(.1f);
            Match3GameHandler.Instance.AddScore(position, 10);
            Match3GameHandler.Instance.UIRoot.DestroyColor(match3Piece.PieceType);
        }

        // Grows the piece to 1.3 times its size, then shrinks it to zero; the burst effect spawns
        // 0.2 s into the 0.3 s shrink.
        match3Piece.transform.DOScale(match3Piece.transform.localScale * 1.3f, .2f);
        yield return new WaitForSeconds(.2f);
        match3Piece.transform.DOScale(Vector3.zero, .3f);

        yield return new WaitForSeconds(.2f);
        switch (match3Piece.PieceType)
        {
            case Match3PieceType.BLUE:
                Instantiate(BlueGelyDestroy, match3Piece.transform.position, Quaternion.identity);
                break;
            case Match3PieceType.RED:
                Instantiate(RedGelyDestroy, match3Piece.transform.position, Quaternion.identity);
                break;
            case Match3PieceType.YELLOW:
                Instantiate(YellowGelyDestroy, match3Piece.transform.position, Quaternion.identity);
                break;
            case Match3PieceType.PURPLE:
                Instantiate(PurpleGelyDestroy, match3Piece.transform.position, Quaternion.identity);
                break;
            case Match3PieceType.GREEN:
                Instantiate(GreenGelyDestroy, match3Piece.transform.position, Quaternion.identity);
                break;
        }

        yield return new WaitForSeconds(.1f);
        // Deactivation happens only at the end, so the object stays hidden until the pooler reuses
        // it.
        match3Piece.gameObject.SetActive(false);
        Deleting--;
    }

    public void OnPieceDeleted(Match3Piece match3Piece)
    {
    }

    /// <summary>
    /// Only detects chains; HandleMatches does the removal. T detection runs before the lists are
    /// joined, so the merged line chains are already gone.
    /// </summary>
    private HashSet<PieceChain> RemoveMatches()
    {
        var horizontalChains = DetectHorizontalMatches();
        var verticalChains = DetectVerticalMatches();
        var tchains = DetectTMatches(horizontalChains, verticalChains);
        var Meteor = DetectMeteor();

        horizontalChains.AddRange(verticalChains);
        horizontalChains.AddRange(tchains);
        horizontalChains.AddRange(Meteor);

        // PieceChain has no Equals override, so the set drops only repeated chain objects.
        var matching = new HashSet<PieceChain>(horizontalChains);

        return matching;
    }

    /// <summary>
    /// Moves pieces down each column into the nearest hole below them, working from the bottom.
    /// With holes at rows 1 and 2 and pieces at rows 3 and 4, the pieces move to rows 1 and 2,
    /// leaving 3 and 4 empty. Only the moved pieces are returned, grouped by column.
    /// </summary>
    private List<List<Match3Piece>> FillHoles()
    {
        var columns = new List<List<Match3Piece>>();
        for (var i = 0; i < BoardWidth; ++i)
        {
            List<Match3Piece> holes = null;
            for (var j = 0; j < BoardHeight; ++j)
                if (_board[i, j] == null)
                {
                    for (var k = j + 1; k < BoardHeight; ++k)
                    {
                        var piece = _board[i, k];
                        if (piece != null)
                        {
                            _board[i, k] = null;
                            _board[i, j] = piece;

                            piece.SetXY(i, j);

                            if (holes == null) holes = new List<Match3Piece>();
                            holes.Add(piece);
                            break;
                        }
                    }
                }

            // Columns where nothing moved are left out.
            if (holes != null) columns.Add(holes);
        }

        return columns;
    }

    private IEnumerator AnimateFallingPieces(List<List<Match3Piece>> columns)
    {
        // Grid positions are already updated; this only tweens each piece to its new row.
        foreach (var column in columns)
        foreach (var piece in column)
            piece.transform.DOLocalMoveY(GetPieceWorldY(piece.Y), m_fallingSpeed);
        yield return new WaitForSeconds(m_fallingSpeed);

        AudioManager.Play("event:/GAME/CCC-Combo/GAM_CCCCombo_CubeFall");

        // Refill starts only after the drop animation has had m_fallingSpeed to finish.
        var topUpPieces = CreateTopUpPieces();
        StartCoroutine(AnimateFallingNewPieces(topUpPieces));
    }

    private List<List<Match3Piece>> CreateTopUpPieces()
    {
        var columns = new List<List<Match3Piece>>();
        var modif = Match3GameHandler.Instance.GetMonsterDropFactor();
        // Seeded at random and carried across cells and columns, so two refill pieces in a row
        // never share a colour; monsters are exempt.
        var typeBefore = (Match3PieceType)Random.Range(0, 5);

        for (var i = 0; i < BoardWidth; ++i)
        {
            List<Match3Piece> pieces = null;
            // Scans from the top, so each column's list runs from the highest empty cell to the
            // lowest.
            for (var j = BoardHeight - 1; j >= 0; --j)
                if (_board[i, j] == null)
                {
                    // Spawn piece above up border and fall
                    var pieceGO = _piecesPooler.GetPooledObject();
                    Match3PieceType rType;
                    do
                    {
                        // When the countdown is used up, this cell gets a monster and the
                        // countdown restarts at the spawn rate.
                        if (m_nextMonsterIn <= 0)
                        {
                            rType = Match3PieceType.MONSTER;
                            m_nextMonsterIn = m_monsterSpawnRate;
                        }
                        else
                        {
                            rType = (Match3PieceType)Random.Range(0, 5);
                        }
                    } while (rType != Match3PieceType.MONSTER && rType == typeBefore);

                    typeBefore = rType;

                    var piece = pieceGO.GetComponent<Match3Piece>();
                    // Only normal pieces advance the monster countdown.
                    if (rType != Match3PieceType.MONSTER) m_nextMonsterIn--;
                    piece.SpecialType = Match3SpecialType.NONE;
                    piece.PieceType = rType;

                    pieceGO.SetActive(true);

                    piece.SetXY(i, j);
                    _board[i, j] = piece;

                    if (pieces == null) pieces = new List<Match3Piece>();

                    pieces.Add(piece);
                }

            if (pieces != null) columns.Add(pieces);
        }

        return columns;
    }

    private IEnumerator AnimateFallingNewPieces(List<List<Match3Piece>> columns)
    {
        foreach (var column in columns)
        {
            var Yoffset = 0;
            // Walks the list in reverse, so the lowest new piece falls first, with 0.05 s between
            // pieces.
            for (var i = column.Count - 1; i >= 0; i--)
            {
                var piece = column[i];
                // Start falling pieces from above boards
                var fallStartX = GetPieceWorldX(piece.X);
                // Every new piece starts one row above the top of the grid in its own column.
                var fallStartY = GetPieceWorldY(BoardHeight);
                Yoffset += 1;

                piece.transform.SetParent(transform);
                // Restores the first piece's scale, since a reused piece may still be at zero
                // scale from its deletion.
                piece.transform.localScale = _pieceInitScale;
                piece.transform.localPosition = new Vector3(fallStartX, fallStartY, piece.transform.position.z);

                //new falling animation
                var distance = Mathf.Abs(piece.Y - BoardHeight);
                // Drop in 0.1 s with a bounce ease, whatever the distance.
                piece.transform.DOLocalMoveY(GetPieceWorldY(piece.Y), .1f).SetEase(Ease.OutBounce, 1.5f, 1f);
                yield return new WaitForSeconds(.05f);
            }
        }

        yield return new WaitForSeconds(m_fallingSpeed);
        // Starts the next pass of the cascade; with no swap cells given, any special piece it
        // creates goes to a chain's first piece.
        yield return HandleMatches(firstPass: false);
    }

    #region Struct/Class Definitions

    /// <summary>
    /// A candidate move between two pieces; it compares equal when either order is given.
    /// </summary>
    public struct PossibleSwap
    {
        public Match3Piece From;
        public Match3Piece To;

        public override bool Equals(object obj)
        {
            return obj is PossibleSwap && this == (PossibleSwap)obj;
        }

        public override int GetHashCode()
        {
            // XOR does not depend on order, so swapped From and To give the same hash, which keeps
            // hashing consistent with ==.
            return From.GetHashCode() ^ To.GetHashCode();
        }

        public static bool operator ==(PossibleSwap x, PossibleSwap y)
        {
            return x.From == y.From && x.To == y.To || x.From == y.To && x.To == y.From;
        }

        public static bool operator !=(PossibleSwap x, PossibleSwap y)
        {
            return !(x == y);
        }
    }

    /// <summary>
    /// A set of pieces cleared together, tagged with the shape of the chain.
    /// </summary>
    public class PieceChain
    {
        private readonly HashSet<Match3Piece> _pieces = new HashSet<Match3Piece>();

        public PieceChain(PieceChainType pieceChainType)
        {
            PieceChainType = pieceChainType;
        }

        public PieceChainType PieceChainType { get; private set; }

        public void AddPiece(Match3Piece piece)
        {
            _pieces.Add(piece);
        }

        /// <summary>
        /// Returns the live set, so callers that change it change the chain.
        /// </summary>
        public HashSet<Match3Piece> GetPieces()
        {
            return _pieces;
        }

        /// <summary>
        /// Builds the union of the given chains. The symmetric-except steps drop the pieces shared
        /// between chains, and the second loop adds them back.
        /// </summary>
        public void FillWith(params PieceChain[] chains)
        {
            foreach (var chain in chains)
                _pieces.SymmetricExceptWith(chain.GetPieces());

            foreach (var chain in chains)
            foreach (var piece in chain.GetPieces())
                if (!_pieces.Contains(piece))
                    _pieces.Add(piece);
        }

        /// <summary>
        /// Two chains match when they share at least one piece.
        /// </summary>
        public bool IsMatchingChain(PieceChain chain)
        {
            foreach (var piece in _pieces)
                if (chain.GetPieces().Contains(piece))
                    return true;

            return false;
        }
    }

    #endregion
}
