/// <summary>
/// Environment that uses only the base level search and lightmap setup.
/// </summary>
public class Gorod3 : Env
{

}
