/*
 * Logs the object's full hierarchy path on Start; for object "B" under root "A", the path is
 * "/A/B".
 */
using UnityEngine;


public class ObjectPathLogger : MonoBehaviour {
    
    void Start()
    {
        Debug.Log(GetGameObjectPath(this.transform.gameObject));
    }

    public static string GetGameObjectPath(GameObject obj)
    {
        string path = "/" + obj.name;
        while (obj.transform.parent != null)
        {
            obj = obj.transform.parent.gameObject;
            path = "/" + obj.name + path;
        }
        return path;
    }
}
