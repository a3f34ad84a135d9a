// Stand-in for UnityEngine.SocialPlatforms (src only imports the namespace).
namespace UnityEngine.SocialPlatforms {
	/// <summary>
	/// This stub is empty, while Unity's ILocalUser declares authentication, user name and friends
	/// members.
	/// </summary>
	public interface ILocalUser { }
}
