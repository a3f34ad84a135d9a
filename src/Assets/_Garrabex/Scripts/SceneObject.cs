/*
 * Replaces any previous scene prefab instance, named SceneObject, and finds or destroys it by that
 * name. The subclass adds a wait overlay and destroys its 3D model along with itself.
 */
using System;
using UnityEngine;

public class SceneObject : EpicMightMonoBehaviour
{
    protected const String GAME_OBJECT_NAME = "SceneObject";
    protected const String PREFABS_PATH = "Prefabs/Scenes/";

    protected static GameObject createGameObject(String prefabName)
    {
        // Destroy is deferred to the end of the frame, so the old object still exists under the
        // same name while the new one is created.
        destroy();
        GameObject prefab = Resources.Load<GameObject>(PREFABS_PATH + prefabName);
        GameObject go = null;
        if (prefab != null)
        {
            go = (GameObject)Instantiate(prefab);
            go.name = GAME_OBJECT_NAME;
        }
        else
        {
            Debug.LogError(String.Format("Can't load scene prefab {0}.", prefabName));
        }
        return go;
    }

    protected static SceneObject create(String prefabName)
    {
        GameObject parent = createGameObject(prefabName);
        // Null when the prefab could not be loaded.
        return parent != null ? parent.GetComponent<SceneObject>() : null;
        
    }

    public static void destroy()
    {
        GameObject parent = GameObject.Find(GAME_OBJECT_NAME);
        if (parent != null) Destroy(parent);
    }
}

public class SceneObjectWith3dModel : SceneObject {
    protected GameObject model;

    protected static void showWait() {
        // The screen is locked before the panel is created; hideWait undoes both in reverse order.
        ScreenParent.screenLock(ScreenManager.Instance);
        Style style = ScreenUtils.getStyle();
        WaitPanel.create(ScreenManager.Instance._panelMsgBox.gameObject, style);
    }

    protected static void hideWait() {
        WaitPanel.destroy();
        ScreenParent.screenUnlock();
    }

    protected void OnDestroy() {
        if (model != null) {
            Destroy(model);
        }
    }

}
