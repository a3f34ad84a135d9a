using UnityEngine;

// centres on child startId first, keeps the "other" view on the same child,
// and with doSelection shows the "selection" sprite of the centred child only
public class UICenterOnChildExt : UICenterOnChild {
	public const string SELECTION_NAME = "selection";

	public int startId;
	public UICenterOnChildExt other;
	public bool doSelection;

	public override void Recenter() {
		if (startId >= 0 && startId < transform.childCount) {
			int id = startId;
			startId = -1;
			CenterOn(id, transform.GetChild(id), true);
		} else {
			base.Recenter();
		}
	}

	public override void CenterOn(Transform target) {
		base.CenterOn(target);
		afterCenter(true);
	}

	public void CenterOn(int id, Transform target, bool withOther) {
		base.CenterOn(target);
		childIndex = id;
		afterCenter(withOther);
	}

	public void RecenterSelect() {
		if (childIndex >= 0 && childIndex < transform.childCount) {
			CenterOn(childIndex, transform.GetChild(childIndex), false);
		}
	}

	private void afterCenter(bool withOther) {
		if (withOther && other != null && childIndex < other.transform.childCount) {
			other.CenterOn(childIndex, other.transform.GetChild(childIndex), false);
		}
		if (doSelection) {
			for (int i = 0; i < transform.childCount; i++) {
				Transform selection = transform.GetChild(i).Find(SELECTION_NAME);
				if (selection != null) {
					UISprite sprite = selection.GetComponent<UISprite>();
					if (sprite != null) {
						sprite.enabled = i == childIndex;
					}
				}
			}
		}
	}

	private void LateUpdate() {
		// the grid was rebuilt with a new startId
		if (startId >= 0 && startId < transform.childCount) {
			Recenter();
		}
	}
}
