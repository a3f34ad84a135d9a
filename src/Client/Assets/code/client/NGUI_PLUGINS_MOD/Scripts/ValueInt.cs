/*
 * Component that stores one integer on a GameObject for other scripts to use.
 */
using UnityEngine;

public class ValueInt : MonoBehaviour
{
    public int value;
}
