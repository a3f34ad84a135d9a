/// <summary>
/// Declares a screen type that adds nothing to ScreenParent.
/// </summary>
public class ScreenClanInvitation : ScreenParent {

}
