/*
 * An Env subclass that adds nothing and keeps the base behaviour.
 */
using UnityEngine;

public class Catacombs : Env {
}
