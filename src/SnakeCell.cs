/*
 * Holds one board square, the list of pieces standing on it, and its tint. The handler moves
 * pieces between cells, asks for the most valuable piece (the first with a SnakePart, else the
 * first of any kind, else null for an empty cell) and then calls ApplyColor.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SnakeCell : MonoBehaviour {
    public int X;
    public int Y;
    public Text DebugText;

    private Image _image;
    private List<SnakePiece> _containing = new List<SnakePiece>();

    /// <summary>
    /// Duplicates are ignored; otherwise the piece takes this cell's coordinates.
    /// </summary>
    public void AddContaining(SnakePiece piece) {
        if (_containing.Contains(piece)) {
            return;
        }

        _containing.Add(piece);
        piece.X = X;
        piece.Y = Y;
    }

    public void RemoveContaining(SnakePiece piece) {
        if (!_containing.Contains(piece)) {
            return;
        }

        _containing.Remove(piece);
    }

    public SnakePiece GetMostValuableContainingPiece() {
        foreach (SnakePiece piece in _containing) {
            if (piece.GetComponent<SnakePart>()) {
                return piece;
            }
        }

        if (_containing.Count > 0) {
            return _containing[0];
        }

        return null;
    }

    public void ApplyColor() {
        SnakePiece piece = GetMostValuableContainingPiece();
        if (piece == null || piece.GetComponent<SnakePart>() == null) {
            _image.color = new Color(1, 1, 1, 0.5f);
        } else {
            SnakePart sp = piece.GetComponent<SnakePart>();
            int index = SnakeGameHandler.Instance.Snake.GetPartIndex(sp);
            if (index == -1) {
                _image.color = new Color(1, 1, 1, 0.5f);
            } else {
                // Index 0 gives alpha 1.0, index 4 gives 0.8, and index 10 onward clamps to 0.5,
                // the same value an empty cell gets.
                float alpha = Mathf.Max(0.5f, 1.0f - index * 0.05f);
                _image.color = new Color(1, 1, 1, alpha);
            }
        }
    }

    private void Awake() {
        DebugText.gameObject.SetActive(false);
        // ApplyColor relies on this image, so it needs Awake to have run.
        _image = GetComponent<Image>();
    }

    public void Init(int x, int y) {
        DebugText.text = "[" + x + "," + y + "]";
        X = x;
        Y = y;
    }
}
