/*
 * Holds one step of paired animation data for the left and right fighters.
 */
using UnityEngine;

public class QueueItem {
    public AnimationData left, right;
    
    public QueueItem(AnimationData left, AnimationData right) {
        this.left = left;
        this.right = right;
    }

    /// <summary>
    /// Each test is true when either side has that type. A null side is ignored, so a step with
    /// both sides null matches none.
    /// </summary>
    public bool isEffect() {
        return (left != null && left.type == AnimationDataType.EFFECTS)
            || (right != null && right.type == AnimationDataType.EFFECTS);
    }

    public bool isFinish() {
        return (left != null && left.type == AnimationDataType.FINISH)
            || (right != null && right.type == AnimationDataType.FINISH);
    }
    
    public bool isState() {
        return (left != null && left.type == AnimationDataType.STATE)
            || (right != null && right.type == AnimationDataType.STATE);
    }

}
