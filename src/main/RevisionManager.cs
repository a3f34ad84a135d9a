/*
 * Keeps a per-build cache of server packets on disk and replays it at start-up. loadDiff reads the
 * cache file, or falls back to a bundled text asset, and runs the stored packets while loadMode is
 * set. startDiff asks the server for changes since the stored revision Id, handleDiff captures
 * each packet that has a UID while diffMode is on, and stopDiff stores the new Id and writes the
 * file. Every static call goes through the instance set in Awake.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class RevisionManager : MonoBehaviour {

	private const string REVISION_BEG = "revision_";
	private const string REVISION_END = ".dat";
	private const string REVISION_END_TMP = ".tmp";

	private static RevisionManager instance;

	private Revision revision;
	private bool diffMode;
	private bool loadMode;

	public static RevisionManager Instance {
		get { return instance; }
	}
	
	/// <summary>
	/// A second copy destroys only this component, so the first one stays the shared instance.
	/// </summary>
	void Awake() {		
		if (instance == null) {
			instance = this;
		} else {
			Destroy( this );
		}
	}
	
	public static bool isRevisionPresent() {
		return File.Exists(SavedData.getFullFileName(getShortFileName()));
	}

	static private string getShortFileName() {
		return getShortFileName(NetworkManagerAsync.BUILDID.ToString());
	}

	/// <summary>
	/// A '1' is appended after .dat, so build 42 maps to revision_42.dat1, and passing "*" gives a
	/// search pattern that matches any build's file.
	/// </summary>
	static private string getShortFileName(string buildId) {
		return REVISION_BEG + buildId + REVISION_END + '1';
	}
	
	private void save() {
		if (revision != null) {
			Debug.Log("save start " + getShortFileName(NetworkManagerAsync.BUILDID.ToString()));
			revision.serialize(RevisionManager.getShortFileName(NetworkManagerAsync.BUILDID.ToString()));
			Debug.Log ("save stop");
		} else {
			Debug.LogError("Revision is null.");
		}
	}
	
	private void load() {
		string revisionFile = getShortFileName();
		revision = new Revision();
		revision.Id = 0;
		// Id is already 0, so if nothing loads, the later startDiff asks the server from revision
		// 0. On a failed read, every cached revision file of any build is deleted from the
		// persistent path before the bundled asset is tried. The finally block closes the stream
		// even after the early return.
		if (!revision.deserialize(revisionFile)) {
			Debug.Log ("Revision not loaded.");
			
			// remove revisions
			string[] fileNames = Directory.GetFiles(SavedData.getPersistentPath(), getShortFileName("*"));
			if (fileNames != null && fileNames.Length > 0) {
				foreach (string fileName in fileNames) {
					File.Delete(fileName);
				}
			}
			
			TextAsset text = Resources.Load(REVISION_BEG + NetworkManagerAsync.BUILDID) as TextAsset;
			if (text != null) {
				MemoryStream input = null;
				try {
					input = new MemoryStream(text.bytes);
					revision.deserialize(input);
					Debug.Log ("Revision deserialized from text asset.");
					return;
				} catch (Exception ex) {
					Debug.LogException(ex);
				} finally {
					if (input != null) {
						input.Close();
					}
				}
			}
		}
	}
	
	public static void loadDiff(PacketContext context) {
		instance.load();
		instance.loadMode = true;
		instance.revision.doJob(context);
		instance.loadMode = false;
	}
	
	public static void startDiff() {
		instance.diffMode = true;
		NetworkManagerAsync.instance.startRevision(instance.revision.Id);
	}
	
	public static void stopDiff(long revisionId, PacketContext context) {
		instance.diffMode = false;
		instance.revision.Id = revisionId;
		instance.save();
	}
	
	public static bool handleDiff(Packet packet) {
		string uid = packet.getPacketUID();
		// A packet without a UID, or any packet outside diff mode, returns false so the caller
		// handles it normally. A repeated UID overwrites the earlier packet.
		if (uid != null && instance.diffMode) {
			instance.revision.put(uid, packet);
			return true;
		} else {
			return false;
		}
	}

	public static bool isLoadMode() {
		return instance.loadMode;
	}

	public static bool isDiffMode() {
		return instance.diffMode;
	}


	[Serializable]
	private class Revision {
		private const char kvSep = '\x3';
		private Dictionary<string, Packet> packetsTable = new Dictionary<string, Packet>();

		public Revision() {
		}

		public long Id {
			get;
			set;
		}

		public void put(string uid, Packet packet) {
			packetsTable[uid] = packet;
		}

		/// <summary>
		/// Replays by type in a fixed order (location names, thing types, shops, then quests)
		/// whatever the dictionary order; stored packets of other types are not run here.
		/// </summary>
		public void doJob(PacketContext context) {
			foreach (Packet packet in packetsTable.Values) {
				if (packet is PacketLocationName) {
					packet.doJob(context);
				}
			}

			foreach (Packet packet in packetsTable.Values) {
				if (packet is PacketThingType) {
					packet.doJob(context);
				}
			}

			foreach (Packet packet in packetsTable.Values) {
				if (packet is PacketShop) {
					packet.doJob(context);
				}
			}

			foreach (Packet packet in packetsTable.Values) {
				if (packet is PacketQuest) {
					packet.doJob(context);
				}
			}
		}

		/// <summary>
		/// The first line is the Id, followed by one line per entry with the UID and the packet
		/// string joined by kvSep; setFromStrings reads this layout back.
		/// </summary>
		public override string ToString() {
			StringBuilder buf = new StringBuilder (777);
			buf.Append (Id);
			char sep = '\n';
			foreach (KeyValuePair<string, Packet> entry in packetsTable) {
				buf.Append (sep).Append (entry.Key).Append (kvSep).Append (entry.Value.ToString ());
			}
			return buf.ToString ();
		}

		public void serialize(string shortFileName) {
			SavedData.saveToFile (ToString (), shortFileName);
		}

		public bool deserialize(Stream stream) {
			string[] strings = SavedData.readFromStream (stream);
			bool success = strings != null;
			if (success) {
				setFromStrings (strings);
			} else {
				Debug.LogError ("Can't read revision.");
			}
			return success;
		}

		public bool deserialize(string shortFileName) {
			string[] strings = SavedData.readFromFile (shortFileName);
			bool success = strings != null;
			if (success) {
				setFromStrings (strings);
			} else {
				Debug.LogError ("Can't read file: " + shortFileName);
			}
			return success;
		}
		
		/// <summary>
		/// Each entry line is split on kvSep. The first field of the value gives the packet id used
		/// to create the packet, and the packet then parses the whole value. Bad entry lines are
		/// logged and skipped, but a bad first line throws out of this method.
		/// </summary>
		private void setFromStrings(string[] strings) {
			int i = 0;
			foreach (string str in strings) {
				if (i++ == 0) {
					Id = long.Parse (str);
				} else {
					try {
						String[] kv = str.Split (kvSep);
						string values = kv [1];
						string[] array = SavedData.stringToArray (values);
						int packetId = int.Parse (array [0]);
						Packet packet = Packet.createByPacketId (packetId);
						packet.setFromString (kv [1]);
						put (kv [0], packet);
					} catch (Exception ex) {
						Debug.LogException (ex);
						Debug.Log (str);
					}
				}
			}
		}
	}
}
