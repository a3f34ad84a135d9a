/*
 * On start, moves the NGUI scroll view and the grid inside it to x = 0 and clears the x part of
 * the panel's clip region and clip offset, keeping every y and z. With fixGridPos set, the grid's
 * y is then moved to the y of the panel's final clip region.
 */
using UnityEngine;

public class ScrollViewFixPosition : MonoBehaviour {
    public bool fixGridPos;

    void Start() {
        UIScrollView sv = GetComponent<UIScrollView>();
        UIGrid grid = GetComponentInChildren<UIGrid>();
        UIPanel panel = sv.gameObject.GetComponent<UIPanel>();

        sv.transform.localPosition = new Vector3(0f, sv.transform.localPosition.y, sv.transform.localPosition.z);
        grid.transform.localPosition = new Vector3(0f, grid.transform.localPosition.y, grid.transform.localPosition.z);

        Vector4 cr = panel.baseClipRegion;
        cr.x = 0f;
        panel.baseClipRegion = cr;

        Vector2 co = panel.clipOffset;
        co.x = 0f;
        panel.clipOffset = co;

        sv.transform.localPosition = new Vector3(0f, sv.transform.localPosition.y, sv.transform.localPosition.z);
        grid.transform.localPosition = new Vector3(0f, grid.transform.localPosition.y, grid.transform.localPosition.z);
        if (fixGridPos) {
            grid.transform.localPosition = new Vector3(0f, panel.finalClipRegion.y, grid.transform.localPosition.z);
        }
    }

    void Update() {
    }
}
