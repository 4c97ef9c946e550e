/*
 * Shrinks the board's blob-shadow projector by narrowing its aspect ratio as the board mesh
 * pitches while airborne, and restores the default aspect on the ground. OnReset turns the
 * projector back on after a game reset, and the handler is removed on destroy.
 */
using UnityEngine;

public class BlobShadow : MonoBehaviour {

    Projector projector;
    Transform boardTransform, boardMeshTransform;

    float defaultAspect;
    Board board;
    
    void Start() {
        projector = GetComponent<Projector>();
        defaultAspect = projector.aspectRatio;
        boardTransform = GetComponentInParent<Board>().transform;
        board = GetComponentInParent<Board>();
        boardMeshTransform = FindObjectOfType<Tricks>().transform;
        Game.OnReset += OnReset;
    }

    void LateUpdate() {
        if (!board.grounded) {
            float boardX = boardMeshTransform.eulerAngles.x;
            // eulerAngles.x runs from 0 to 360, so a value such as 350 is folded to 10 to measure
            // pitch away from flat.
            if(boardX > 180f) {
                boardX = 360f - boardX;
            }
            boardX = Mathf.Abs(boardX) / 90f;
            // A flat airborne board keeps the full aspect; 22.5 degrees gives half, and any pitch
            // of 45 degrees or more gives 0.
            boardX = Mathf.Clamp01(boardX * 2f);
            projector.aspectRatio = defaultAspect * (1f - boardX);
        } else {
            projector.aspectRatio = defaultAspect;
        }
    }
    
    void OnReset(bool userReset) {
        projector.enabled = true;
    }
    
    void OnDestroy() {
        Game.OnReset -= OnReset;
    }
}
