/*
 * Creates one DirectionArrow for each object tagged Flag, each parented here and given the menu
 * parent from the sibling Menu. Every LateUpdate it first positions all markers, then spreads
 * apart distance labels that sit close together in x, and only then sizes each line, because the
 * lines read the final label positions.
 */
using System.Collections.Generic;
using UnityEngine;

public class Directions : MonoBehaviour {
    public GameObject directionPrefab;
    private DirectionArrow[] directionArrows;
    private GameObject[] allFlags;

    private static System.Comparison<RectTransform> compareByCanvasX = 
    (RectTransform c1, RectTransform c2) => {
        return c1.anchoredPosition.x.CompareTo(c2.anchoredPosition.x);
    };

    void Start () {
        allFlags = GameObject.FindGameObjectsWithTag("Flag");
        directionArrows = new DirectionArrow[allFlags.Length];
        var menuParentRectTransform = GetComponent<Menu>().menuParentRectTransform;
        for(int i = 0; i < allFlags.Length; i++) {
            GameObject newGameObject = Instantiate(directionPrefab);
            // false keeps the prefab's local layout instead of preserving its world position.
            newGameObject.transform.SetParent(transform, false);
            directionArrows[i] = newGameObject.GetComponent<DirectionArrow>();
            directionArrows[i].Init(allFlags[i].transform, i, menuParentRectTransform);
        }
    }

    void LateUpdate () {
        int i;
        for(i = 0; i < directionArrows.Length; i++) {
            directionArrows[i].UpdateUI();
        }

        // Only markers that show a label take part: those that are enabled, not in arrow mode and
        // not close.
        List<RectTransform> visibleDistanceTexts = new List<RectTransform>();
        for(i = 0; i < directionArrows.Length; i++) {
            if(!directionArrows[i].isEnabled) continue;
            if(directionArrows[i].isArrow) continue;
            if(directionArrows[i].close) continue;
            visibleDistanceTexts.Add(directionArrows[i].distanceText.rectTransform);
        }
        visibleDistanceTexts.Sort(compareByCanvasX);

        // The labels are sorted by x, and only those at even indices can move. Index 0 checks its
        // right neighbour and the others their left one; a gap under 65 lowers the label by 20.
        // Example: labels at x 100, 140 and 300 lower the first (gap 40), while the third (gap
        // 160) stays.
        float minDistance = 65f;
        for(i = 0; i < visibleDistanceTexts.Count; i++) {
            if(i % 2 == 0) {
                bool hasOverlap = false;
                if(i > 0) {
                    float distance = Mathf.Abs(visibleDistanceTexts[i].anchoredPosition.x - visibleDistanceTexts[i-1].anchoredPosition.x);
                    if(distance < minDistance) {
                        hasOverlap = true;
                    }
                } else if(i < visibleDistanceTexts.Count - 1) {
                    float distance = Mathf.Abs(visibleDistanceTexts[i].anchoredPosition.x - visibleDistanceTexts[i+1].anchoredPosition.x);
                    if(distance < minDistance) {
                        hasOverlap = true;
                    }
                }

                if(hasOverlap) {
                    visibleDistanceTexts[i].anchoredPosition = new Vector2(visibleDistanceTexts[i].anchoredPosition.x, visibleDistanceTexts[i].anchoredPosition.y - 20f);
                }
            }
        }

        for(i = 0; i < directionArrows.Length; i++) {
            directionArrows[i].UpdateAdditionalUI();
        }
    }
}
