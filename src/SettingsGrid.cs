/*
 * Switches the grid layout between column and row constraints when the camera reports an aspect
 * change, subscribing in Start and unsubscribing in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingsGrid : MonoBehaviour
{
    private GridLayoutGroup gridLayoutGroup;

    // Use this for initialization
    void Start ()
    {
        gridLayoutGroup = GetComponent<GridLayoutGroup>();
        CameraBase.OnAspectChange += OnAspectChange;

    }


    private void OnAspectChange(float aspect)
    {
        // An aspect below 1 gives two columns, below 2 gives two rows, and anything wider gives
        // one row; a 16:9 screen (1.78) gets two rows.
        if(aspect < 1.0f)
        {
            gridLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            gridLayoutGroup.constraintCount = 2;
        } else if ( aspect < 2.0f)
        {
            gridLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedRowCount;
            gridLayoutGroup.constraintCount = 2;
        } else {
            gridLayoutGroup.constraint = GridLayoutGroup.Constraint.FixedRowCount;
            gridLayoutGroup.constraintCount = 1;
        }
    }

    // Update is called once per frame
    void Update ()
    {
		
	}

    void OnDestroy()
    {
        CameraBase.OnAspectChange -= OnAspectChange;
    }
}
