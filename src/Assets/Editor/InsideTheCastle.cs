/// <summary>
/// Environment that relies only on the base level search and lightmaps.
/// </summary>
public class InsideTheCastle : Env
{

}
