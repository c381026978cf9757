/*
 * Holds the grid of cells for a block-placing game. It previews a dragged shape at the nearest
 * cell, commits that preview, then clears every full row and column. Each clear pays coins, score
 * and achievement progress and spawns line and colour particle effects. TenTenGameHandler drives
 * it through Highlight, PlaceHighlighted and CanPlaceShape, and the board reports cleared colours
 * back through IncColorCount.
 */
using System.Linq;
using UnityEngine;

using RestSharp.Authenticators.OAuth.Extensions;
using Pelnerix.OMG.Audio;

public class TenTenBoard : MonoBehaviour
{
    /// <summary>
    /// Awake fills the grid from the child pieces. More than Rows × Columns children would run the
    /// row index out of range, and fewer would leave null cells.
    /// </summary>
    public int Rows;
    public int Columns;

    public ParticleSystem FxLineHorizontal;
    public ParticleSystem FxLineVertical;
    public ParticleSystem FxRedExplode;
    public ParticleSystem FxGreenExplode;
    public ParticleSystem FxBlueExplode;
    public ParticleSystem FxPinkExplode;
    public ParticleSystem FxYellowExplode;

    private TenTenGameHandler _game;
    private TenTenPiece[,] _pieces;

    private void Awake()
    {
        _game = GetComponentInParent<TenTenGameHandler>();

        var pieces = GetComponentsInChildren<TenTenPiece>();
        _pieces = new TenTenPiece[Rows, Columns];
        for (var i = 0; i < pieces.Length; i++)
        {
            // Maps the child index to row-major coordinates. With 10 columns, child 23 goes to row
            // 2, column 3.
            int row = Mathf.FloorToInt((float)i / Columns);
            int column = Mathf.FloorToInt((float)i % Columns);
            var piece = pieces[i];
            piece.Init(row, column);
            _pieces[row, column] = piece;
        }
    }

    public void ClearBoard()
    {
        // _pieces.Length is Rows × Columns, so this walks every cell using the same row-major
        // mapping as Awake.
        for (int i = 0; i < _pieces.Length; i++)
        {
            int row = Mathf.FloorToInt((float)i / Columns);
            int column = Mathf.FloorToInt((float)i % Columns);
            _pieces[row, column].Clear();
        }
    }

    public void ClearHighlight()
    {
        // Clear is called only on the cells that report IsHighlighted.
        _pieces.Cast<TenTenPiece>().Where((p) => { return p.IsHighlighted(); }).ForEach((p) => { p.Clear(); });
    }

    public void Highlight(TenTenShape shape)
    {
        // The shape snaps to whichever cell centre is closest to its first square's world
        // position, found by sorting every cell by distance. That cell becomes the anchor for
        // index [0,0] of the shape definition.
        var shapePos = shape.FirstSquare().position;

        TenTenPiece closest = _pieces.Cast<TenTenPiece>().OrderBy(piece => Vector3.Distance(shapePos, piece.Position())).First();
        int row = closest.Row();
        int column = closest.Column();
        // If the shape does not fit here, nothing is highlighted. Because the handler clears the
        // old preview first, a drop at this spot then places nothing.
        if (!CanPlaceShape(shape, row, column))
        {
            return;
        }

        TenTenSquareType[,] shapeDef = shape.Definition();
        // The definition's first index is added to the row and its second to the column. Empty
        // squares are skipped, so an irregular shape marks only its filled cells.
        for (int j = 0; j < shapeDef.GetLength(1); j++)
        {
            for (int i = 0; i < shapeDef.GetLength(0); i++)
            {
                if (shapeDef[i, j] == TenTenSquareType.Empty)
                {
                    continue;
                }
                TenTenPiece piece = _pieces[row + i, column + j];
                piece.Highlight(shapeDef[i, j], shape.ColorType());
            }
        }
    }

    public bool PlaceHighlighted()
    {
        // Commits whatever cells are previewed. An empty preview means the drop is rejected and
        // the board stays as it was.
        var pieces = _pieces.Cast<TenTenPiece>().Where(p => p.IsHighlighted()).ToList();
        if (pieces.IsEmpty())
        {
            return false;
        }

        pieces.ForEach((p) => { p.Place(); });
        BreakFullLines();
        return true;
    }

    /// <summary>
    /// Tries every cell as an anchor and stops at the first fit. The handler uses this to detect
    /// when none of the offered shapes fits anywhere.
    /// </summary>
    public bool CanPlaceShape(TenTenShape shape)
    {
        for (int i = 0; i < _pieces.Length; i++)
        {
            int row = Mathf.FloorToInt((float)i / Columns);
            int column = Mathf.FloorToInt((float)i % Columns);
            if (CanPlaceShape(shape, row, column))
            {
                return true;
            }
        }
        return false;
    }

    private bool CanPlaceShape(TenTenShape shape, int row, int column)
    {
        TenTenSquareType[,] shapeDef = shape.Definition();
        for (int j = 0; j < shapeDef.GetLength(1); j++)
        {
            for (int i = 0; i < shapeDef.GetLength(0); i++)
            {
                if (shapeDef[i, j] == TenTenSquareType.Empty)
                {
                    continue;
                }
                // Only upper bounds are checked, because row, column, i and j are never negative
                // here.
                if (row + i >= _pieces.GetLength(0))
                {
                    return false;
                }
                if (column + j >= _pieces.GetLength(1))
                {
                    return false;
                }
                if (_pieces[row + i, column + j].IsPlaced())
                {
                    return false;
                }
            }
        }

        return true;
    }

    private void BreakFullLines()
    {
        // Selects rows in which every checked cell is placed; the column query below does the same
        // for columns.
        var lines = Enumerable.Range(0, _pieces.GetLength(0)).Where(r =>
        {
            for (var j = 0; j < _pieces.GetLength(1); j++)
            {
                var piece = _pieces[r, j];
                if (!piece.IsPlaced())
                {
                    return false;
                }
                if (j == _pieces.GetLength(0) - 1)
                {
                    return true;
                }
            }
            return false;
        }).ToList();

        var columns = Enumerable.Range(0, _pieces.GetLength(1)).Where(c =>
        {
            for (var i = 0; i < _pieces.GetLength(0); i++)
            {
                var piece = _pieces[i, c];
                if (!piece.IsPlaced())
                {
                    return false;
                }
                if (i == _pieces.GetLength(0) - 1)
                {
                    return true;
                }
            }
            return false;
        }).ToList();

        // Counts full rows whose cells all share the colour of their first cell. This is measured
        // before anything is cleared, and the total of rows and columns goes to the colour-line
        // achievement.
        int f_colorLines = lines.Count(r =>
        {
            var type = _pieces[r, 0].ColorType();
            for (int c = 1; c < _pieces.GetLength(1); c++)
            {
                if (_pieces[r, c].ColorType() != type)
                {
                    return false;
                }
            }

            return true;
        });

        int f_colorColumns = columns.Count(c =>
        {
            var type = _pieces[0, c].ColorType();
            for (int r = 1; r < _pieces.GetLength(0); r++)
            {
                if (_pieces[r, c].ColorType() != type)
                {
                    return false;
                }
            }

            return true;
        });

        AchievementManager achievementManager = AchievementManager.Instance;

        int f_colorCompleted = f_colorLines + f_colorColumns;
        if (achievementManager != null)
        {
            achievementManager.UpdateAchievementValue(AchievementEvent.TenTenColorLine, f_colorCompleted);
        }

        // Each cell that reports IsPlaced credits its colour to the game's counter, and every cell
        // in the line gets a colour burst before it is cleared. The line effect sits at index 2 of
        // the row, so the grid needs at least three columns.
        lines.ForEach(r =>
        {
            AudioManager.Play("event:/GAME/1010/GAM_1010_LineCompleted");
            var fx = Instantiate(FxLineHorizontal, transform, false);
            fx.transform.position = _pieces[r, 2].transform.position;
            for (int j = 0; j < _pieces.GetLength(1); j++)
            {
                var piece = _pieces[r, j];
                if (piece.IsPlaced())
                {
                    _game.IncColorCount(piece.ColorType());
                }
                PlayFx(piece);
                piece.Clear();
            }
        });


        // Columns are handled with the same steps after all rows are done, and the vertical effect
        // sits at row index 2.
        columns.ForEach(c =>
        {
            AudioManager.Play("event:/GAME/1010/GAM_1010_LineCompleted");
            var fx = Instantiate(FxLineVertical, transform, false);
            fx.transform.position = _pieces[2, c].transform.position;
            for (int i = 0; i < _pieces.GetLength(0); i++)
            {
                var piece = _pieces[i, c];
                if (piece.IsPlaced())
                {
                    _game.IncColorCount(piece.ColorType());
                }
                PlayFx(piece);
                piece.Clear();
            }
        });

        // Rows and columns are counted together. Two or more lines in one placement advance the
        // multi-line achievement by one.
        int f_multiLineCompleted = lines.Count + columns.Count;
        if (achievementManager != null && f_multiLineCompleted > 1)
        {
            achievementManager.UpdateAchievementValue(AchievementEvent.TenTenMultiLine, 1);
        }

        if (f_multiLineCompleted <= 0)
        {
            return;
        }

        // The reward grows linearly with the number of lines cleared. For example, 2 lines give 2
        // + 4 = 6 coins and 150 + 300 = 450 score.
        int f_coins = 2 + 2 * f_multiLineCompleted;
        int f_score = 150 + 150 * f_multiLineCompleted;

        CommonMiniGameHandler.Instance.Coins += f_coins;
        CommonMiniGameHandler.Instance.Score += f_score;

        if (achievementManager != null)
        {
            achievementManager.UpdateAchievementValue(AchievementEvent.Score, f_score);
        }

        _game.UpdateScore();
    }

    /// <summary>
    /// Spawns the burst that matches the cell's colour as a child of the board. Any other colour
    /// value, such as None, spawns nothing.
    /// </summary>
    private void PlayFx(TenTenPiece piece)
    {
        var pieceType = piece.ColorType();
        switch (pieceType)
        {
            case TenTenSquareColorType.Red:
                var fxR = Instantiate(FxRedExplode, transform, false);
                fxR.transform.position = piece.transform.position;
                break;
            case TenTenSquareColorType.Green:
                var fxG = Instantiate(FxGreenExplode, transform, false);
                fxG.transform.position = piece.transform.position;
                break;
            case TenTenSquareColorType.Blue:
                var fxB = Instantiate(FxBlueExplode, transform, false);
                fxB.transform.position = piece.transform.position;
                break;
            case TenTenSquareColorType.Pink:
                var fxP = Instantiate(FxPinkExplode, transform, false);
                fxP.transform.position = piece.transform.position;
                break;
            case TenTenSquareColorType.Yellow:
                var fxY = Instantiate(FxYellowExplode, transform, false);
                fxY.transform.position = piece.transform.position;
                break;
        }
    }
}
