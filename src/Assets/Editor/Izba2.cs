/// <summary>
/// Environment that uses only the base level search and lightmap setup.
/// </summary>
public class Izba2 : Env
{

}
