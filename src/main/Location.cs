/*
 * Holds one map location's settings, starting with a placeholder name and image until they are
 * set. clear() sets the transition and monster lists to null, so anything reading them afterwards
 * must check for null.
 */
using System.Collections.Generic;

public class Location
{
	int id;
	string name = "unknown";
	string imageName = "hutor1.png";
	
	public Location( int id ) {
		this.id = id;
	}
	
	public int Id {
		get { return id; }
		set { id = value; }
	}

	public string Name {
		get { return name; }
		set { name = value; }
	}

	public string ImageName {
		get { return imageName; }
		set { imageName = value; }
	}

	public int sceneId {
		get;
		set;
	}

	public int MinLevel {
		get;
		set;
	}

	public bool RobberyEnabled {
		get;
		set;
	}

	public bool CaptureEnabled {
		get;
		set;
	}
	
	public int CaptureAward {
		get;
		set;
	}
	
	public int CaptureAwardClan {
		get;
		set;
	}

	public List<int> Transitions {
		get;
		set;
	}

	public List<PacketHunterBotItem> Monsters {
		get;
		set;
	}
	
	public void clear()
	{
		Transitions = null;
		Monsters = null;
	}
}
