/*
 * Environment with no effects of its own beyond the base behaviour.
 */
using UnityEngine;

public class Izba1 : Env
{

}
