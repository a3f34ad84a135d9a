/*
 * Component lookup helpers for a MonoBehaviour. The instance methods forward to static overloads
 * that take a GameObject or a Transform. The public static searches wrap private NoError searches:
 * they add an error log when nothing is found and still return null.
 */
using UnityEngine;

public class MonoBehaviourBase : MonoBehaviour {

    public MonoBehaviourBase() {
    }

    public I GetInterfaceComponent<I>() where I : class {
        // Looks up by the interface type, so it returns null rather than throwing when no
        // component on this GameObject implements I.
        return GetComponent(typeof(I)) as I;
    }

    public T FindChild<T>(string childName) where T : Component {
        return FindChild<T>(gameObject, childName);
    }

    public T FindChildRecursively<T>(string childName) where T : Component {
        return FindChildRecursively<T>(gameObject, childName);
    }

    public static T FindChild<T>(GameObject parent, string childName) where T : Component {
        return FindChild<T>(parent.transform, childName);
    }

    public static T FindChild<T>(Transform parent, string childName) where T : Component {
        T component = FindChildNoError<T>(parent, childName);
        if (null == component) {
            Debug.LogError("Can't find child by name " + childName);
        }
        return component;
    }

    private static T FindChildNoError<T>(Transform parent, string childName) where T : Component {
        Transform t = parent.FindChild(childName);
        // A child that has the name but no T component also yields null.
        return t == null ? default(T) : t.GetComponent<T>();
    }

    /// <summary>
    /// Depth-first search. At each level it checks the direct child with the name, then descends
    /// into each child in turn and returns the first match. A named child without a T does not end
    /// the search, which goes on into deeper levels.
    /// </summary>
    private static T FindChildRecursivelyNoError<T>(Transform parent, string childName) where T : Component {
        T component = FindChildNoError<T>(parent, childName);
        if (null == component) { //Recursively
            foreach (Transform child in parent) {
                component = FindChildRecursivelyNoError<T>(child, childName);
                if (null != component) {
                    break;
                }
            }
        }
        return component;
    }

    public static T FindChildRecursively<T>(Transform parent, string childName) where T : Component {
        T component = FindChildRecursivelyNoError<T>(parent, childName);
        if (null == component) {
            Debug.LogError("Can't find child by name " + childName);
        }
        return component;
    }

    public static T FindChildRecursively<T>(GameObject parent, string childName) where T : Component {
        return FindChildRecursively<T>(parent.transform, childName);
    }
}
