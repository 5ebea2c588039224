using UnityEngine;

public class PieceController : MonoBehaviour
{
    // The next piece, this is the piece on the right of the current piece
    public GameObject nextPiece;

    // Is the nextPiece the last piece of the row. For example:
    // P = piece with PieceController
    // R = row
    // aR => P -> P -> P
    // bR => P -> P -> NULL
    // So if a.nextPiece is null and b.nextPiece is NULL then aR.isNextPieceFinal is FALSE and bR.isNextPieceFinal is TRUE
    public bool isNextPieceFinal;
}
