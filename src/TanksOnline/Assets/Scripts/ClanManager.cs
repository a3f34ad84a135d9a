/*
 * Holds the player's clan data as one replaceable singleton: clan settings and permissions, the
 * member list, owned lands and the totem table. All of it is filled through setters and the small
 * update methods. recreate discards everything by swapping in a fresh instance. Members starts
 * null and is created on the first addMember, while the land list always exists.
 */
using System.Collections.Generic;

public class ClanManager
{
	private List<PacketLandOwn> lands = new List<PacketLandOwn>();
	private ClanManager (){	}
	private static ClanManager instance = new ClanManager();
	public static ClanManager Instance { 
		get { return instance; }
	}
	public static void recreate()
	{
		instance = new ClanManager ();
	}

	public int CreateLevel { get; set; }
	public int JoinLevel { get; set; }
	public int CreatePrice { get; set; }
	public bool CanJoin { get; set; }
	public bool CanCreate { get; set; }
	public bool CanAssignMaster { get; set; }
	public bool CanAssignChempion { get; set; }
	public bool CanRemoveMember { get; set; }
	public int MaxMastersCount { get; set; }
	public PacketClanUser.Status UserStatus { get; set; }
	public int Id { get; set; }
	public long TopPlace { get; set; }
	public int Race { get; set; }
	public string Name { get; set; }
	public int Rating { get; set; }
	public int MinRating { get; set; }
	public int Purse { get; set; }
	public int Rent { get; set; }
	public int TotemIndex { get; set; }
	public bool TotemFrozen { get; set; }
	public int UserTotemIndex { get; set; }
	public long LeaveServerTimestamp { get; set; }
	public List<PacketClanUser> Members { get; set; }
	/// <summary>
	/// Creates the list on first use, so Members stays null until a member is added or the list is
	/// assigned.
	/// </summary>
	public void addMember(PacketClanUser member)
	{
		if(Members == null)
			Members = new List<PacketClanUser>();
		Members.Add(member);
	}
	/// <summary>
	/// Removes every member with the id; does nothing while the list is null.
	/// </summary>
	public void removeMember(long memberId)
	{
		if (Members == null)
			return;
		Members.RemoveAll (member => member.id == memberId);
	}
	public void setMemberStatus(long memberId, PacketClanUser.Status status)
	{
		if (Members == null)
			return;
		PacketClanUser member = Members.Find(m => m.id == memberId);
		if (member != null)
		{
			member.status = status;
		}
	}

	public List<PacketLandOwn> Lands { 
		get { return lands; } 
	}
	public void addLand(PacketLandOwn land)
	{
		Lands.Add(land);
	}
	public void removeLand(int locationId)
	{
		Lands.RemoveAll(land => land.id == locationId);
	}
	/// <summary>
	/// Upsert by land id: replaces the first entry with the same id, otherwise appends.
	/// </summary>
	public void setLand(PacketLandOwn land)
	{
		bool found = false;
		for(int i = 0; i < Lands.Count; i++ )
		{
			if(Lands[i].id == land.id)
			{
				Lands[i] = land;
				found = true;
				break;
			}
		}
		if(!found)
		{
			Lands.Add(land);
		}
	}

	/// <summary>
	/// Resolves its thing type once, at construction, through ThingTypeManager.
	/// </summary>
	public struct Totem
	{
		public readonly PacketThingType type;
		public readonly int rating;
		public readonly int price;
		public readonly int feePrice;
		public Totem(int typeId, int rating, int price, int feePrice)
		{
			this.type = ThingTypeManager.Instance.getType(typeId);
			this.rating = rating;
			this.price = price;
			this.feePrice = feePrice;
		}
	}

	public List<Totem> TotemsTable { get; set; }

	/// <summary>
	/// A TotemIndex of -1 means no totem and costs 0. Any other value indexes TotemsTable, which
	/// must be set and long enough.
	/// </summary>
	public int TotemFeePrice {
		get { 
			if (TotemIndex == -1) {
				return 0;
			}

			return TotemsTable [TotemIndex].feePrice;
		}
	}

	/// <summary>
	/// True for a clan member (non-zero Id), or when clan creation has both a positive level and a
	/// positive price configured.
	/// </summary>
	public bool isClansEnabled() {
		return Id != 0 || (this.CreateLevel > 0 && this.CreatePrice > 0);
	}
}
