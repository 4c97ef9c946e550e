/*
 * Stretches a UI element vertically every frame to match the board's smoothed vertical speed,
 * found once at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class AngleIndicator : MonoBehaviour
{

    private RectTransform rectTransform;
    private Board board;

    private void Start()
    {
        rectTransform = GetComponent<RectTransform>();

        board = FindObjectOfType<Board>();
    }

    void Update()
    {
        // X scale is kept. A negative speed gives a negative Y scale, which flips the element.
        rectTransform.localScale = new Vector3(rectTransform.localScale.x, board.smoothedYSpeed, 1);     
    }

}
