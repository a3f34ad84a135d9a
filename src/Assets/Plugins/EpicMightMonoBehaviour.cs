/*
 * Base for scene scripts. It adds a readiness flag that subclasses set and IsReady exposes. Its
 * static helpers find or instantiate a GameObject, name it, and return one of its components, or
 * null when the object or component is absent.
 */
using UnityEngine;
using System;

public abstract class EpicMightMonoBehaviour : MonoBehaviourBase {
    protected bool ready;

    protected EpicMightMonoBehaviour() {
    }

    public bool IsReady {
        get {
            return ready;
        }
    }

    public static T find<T>(string findName) where T : Component {
        var go = GameObject.Find(findName);
        return go != null ? go.GetComponent<T>() : default(T);
    }

    public static T create<T>(UnityEngine.Object prefab, string goName, Vector3 position, Quaternion rotation) where T : Component {
        // The prefab must be a GameObject, because the instantiated clone is cast to one.
        return setNameAndReturnObjectOFType<T>((GameObject)Instantiate(prefab, position, rotation), goName);
    }

    public static T create<T>(UnityEngine.Object prefab, string goName) where T : Component {
        return setNameAndReturnObjectOFType<T>((GameObject)Instantiate(prefab), goName);
    }

    private static T setNameAndReturnObjectOFType<T>(GameObject go, string goName) where T : Component {
        if (go != null) {
            go.name = goName;
            return go.GetComponent<T>();
        }
        Debug.LogError(string.Format("Can't create {0}, name: {1}", typeof(T).Name, goName));
        return null;
    }

}
