using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FrameSync {

    /// <summary>
    /// Maps keys built by createKey, such as "3#attack_top", to delays in seconds; it is filled
    /// only through append, and each key may appear once because Dictionary.Add throws on a repeat.
    /// </summary>
    private IDictionary<string, float> delays = new Dictionary<string, float>();

    /// <summary>
    /// Shared table for callers; the public constructor still allows separate instances, each
    /// rebuilding the same entries. If the constructor throws, for example on a duplicate key, the
    /// first use of the type fails with a TypeInitializationException.
    /// </summary>
    public static readonly FrameSync I = new FrameSync();

	/// <summary>
	/// Fills the table id by id, 0 through 21, with up to eight attack actions each; the order of
	/// entries within an id does not matter because lookups are by key. Float literals are stored
	/// as seconds, while int literals bind to the frame overload.
	/// </summary>
	public FrameSync() {
		// id is reassigned before each block, so every append in a block shares that id.
		int id = 0;
        append(id, Transformation.Actions.attack_bottom, 0.271f);
        append(id, Transformation.Actions.attack_center, 0.55f);
        append(id, Transformation.Actions.attack_top, 0.47f);
        // 12 is an int literal, so it resolves to the frame overload: 12 / 24 gives 0.5 seconds,
        // and 21 below gives 0.875 seconds; writing 12f instead would store twelve seconds.
        append(id, Transformation.Actions.attack_super_1, 12);
        append(id, Transformation.Actions.attack_super_2, 21);
        append(id, Transformation.Actions.attack_super_3, 12);
        append(id, Transformation.Actions.attack_super_4, 21);
        append(id, Transformation.Actions.attack_super_5, 12);
		// Ids 1 and 3 hold the same values, as do 0 and 2, but each id still needs its own entries
		// because the key includes the id.
		id = 1;
        append(id, Transformation.Actions.attack_bottom, 0.5f);
        append(id, Transformation.Actions.attack_center, 0.88f);
        append(id, Transformation.Actions.attack_top, 0.57f);
        append(id, Transformation.Actions.attack_super_1, 0.53f);
        append(id, Transformation.Actions.attack_super_2, 0.53f);
        append(id, Transformation.Actions.attack_super_3, 0.53f);
        append(id, Transformation.Actions.attack_super_4, 0.53f);
        append(id, Transformation.Actions.attack_super_5, 0.53f);
		id = 2;
        append(id, Transformation.Actions.attack_bottom, 0.271f);
        append(id, Transformation.Actions.attack_center, 0.55f);
        append(id, Transformation.Actions.attack_top, 0.47f);
        append(id, Transformation.Actions.attack_super_1, 12);
        append(id, Transformation.Actions.attack_super_2, 21);
        append(id, Transformation.Actions.attack_super_3, 12);
        append(id, Transformation.Actions.attack_super_4, 21);
        append(id, Transformation.Actions.attack_super_5, 12);
		id = 3;
        append(id, Transformation.Actions.attack_bottom, 0.5f);
        append(id, Transformation.Actions.attack_center, 0.88f);
        append(id, Transformation.Actions.attack_top, 0.57f);
        append(id, Transformation.Actions.attack_super_1, 0.53f);
        append(id, Transformation.Actions.attack_super_2, 0.53f);
        append(id, Transformation.Actions.attack_super_3, 0.53f);
        append(id, Transformation.Actions.attack_super_4, 0.53f);
        append(id, Transformation.Actions.attack_super_5, 0.53f);
		id = 4;
		append(id, Transformation.Actions.attack_top, 0.85f);
        append(id, Transformation.Actions.attack_center, 0.85f);
        append(id, Transformation.Actions.attack_bottom, 1.85f);
        append(id, Transformation.Actions.attack_super_1, 0.85f);
        append(id, Transformation.Actions.attack_super_2, 0.85f);
        append(id, Transformation.Actions.attack_super_3, 0.85f);
        append(id, Transformation.Actions.attack_super_4, 0.85f);
        append(id, Transformation.Actions.attack_super_5, 0.85f);
		id = 5;
        append(id, Transformation.Actions.attack_bottom, 0.27f);
        append(id, Transformation.Actions.attack_center, 0.27f);
        append(id, Transformation.Actions.attack_top, 0.27f);
        append(id, Transformation.Actions.attack_super_1, 0.27f);
        append(id, Transformation.Actions.attack_super_2, 0.27f);
        append(id, Transformation.Actions.attack_super_3, 0.27f);
        append(id, Transformation.Actions.attack_super_4, 0.27f);
        append(id, Transformation.Actions.attack_super_5, 0.27f);
		id = 6;
        append(id, Transformation.Actions.attack_bottom, 0.47f);
        append(id, Transformation.Actions.attack_center, 0.47f);
        append(id, Transformation.Actions.attack_top, 0.47f);
        append(id, Transformation.Actions.attack_super_1, 0.47f);
        append(id, Transformation.Actions.attack_super_2, 0.47f);
        append(id, Transformation.Actions.attack_super_3, 0.47f);
        append(id, Transformation.Actions.attack_super_4, 0.47f);
        append(id, Transformation.Actions.attack_super_5, 0.47f);
		id = 7;
        append(id, Transformation.Actions.attack_bottom, 0.2f);
        append(id, Transformation.Actions.attack_center, 0.2f);
        append(id, Transformation.Actions.attack_top, 0.2f);
        append(id, Transformation.Actions.attack_super_1, 0.2f);
        append(id, Transformation.Actions.attack_super_2, 0.2f);
        append(id, Transformation.Actions.attack_super_3, 0.2f);
        append(id, Transformation.Actions.attack_super_4, 0.2f);
        append(id, Transformation.Actions.attack_super_5, 0.2f);
		id = 8;
        append(id, Transformation.Actions.attack_bottom, 1.1f);
        append(id, Transformation.Actions.attack_center, 1.1f);
        append(id, Transformation.Actions.attack_top, 1.1f);
        append(id, Transformation.Actions.attack_super_1, 1.1f);
        append(id, Transformation.Actions.attack_super_2, 1.1f);
        append(id, Transformation.Actions.attack_super_3, 1.1f);
        append(id, Transformation.Actions.attack_super_4, 1.1f);
        append(id, Transformation.Actions.attack_super_5, 1.1f);
		id = 9;
        append(id, Transformation.Actions.attack_bottom, 0.65f);
        append(id, Transformation.Actions.attack_center, 0.62f);
        append(id, Transformation.Actions.attack_top, 0.62f);
        append(id, Transformation.Actions.attack_super_1, 0.62f);
        append(id, Transformation.Actions.attack_super_2, 0.62f);
        append(id, Transformation.Actions.attack_super_3, 0.62f);
        append(id, Transformation.Actions.attack_super_4, 0.62f);
        append(id, Transformation.Actions.attack_super_5, 0.62f);
		id = 10;
		// Id 10 lists only five actions, so getDelay for id 10 with attack_super_3, attack_super_4
		// or attack_super_5 finds no key and returns 0.
		append(id, Transformation.Actions.attack_bottom, 1.5f);
        append(id, Transformation.Actions.attack_center, 1.5f);
        append(id, Transformation.Actions.attack_top, 1.5f);
        append(id, Transformation.Actions.attack_super_1, 1.5f);
        append(id, Transformation.Actions.attack_super_2, 1.5f);
		id = 11;
        append(id, Transformation.Actions.attack_bottom, 0.12f);
        append(id, Transformation.Actions.attack_center, 0.17f);
        append(id, Transformation.Actions.attack_top, 0.17f);
        append(id, Transformation.Actions.attack_super_1, 0.17f);
        append(id, Transformation.Actions.attack_super_2, 0.17f);
        append(id, Transformation.Actions.attack_super_3, 0.17f);
        append(id, Transformation.Actions.attack_super_4, 0.17f);
        append(id, Transformation.Actions.attack_super_5, 0.17f);
		id = 12;
        append(id, Transformation.Actions.attack_bottom, 0.47f);
        append(id, Transformation.Actions.attack_center, 0.88f);
        append(id, Transformation.Actions.attack_top, 0.88f);
        append(id, Transformation.Actions.attack_super_1, 0.88f);
        append(id, Transformation.Actions.attack_super_2, 0.88f);
        append(id, Transformation.Actions.attack_super_3, 0.88f);
        append(id, Transformation.Actions.attack_super_4, 0.88f);
        append(id, Transformation.Actions.attack_super_5, 0.88f);
		id = 13;
        append(id, Transformation.Actions.attack_bottom, 0.65f);
        append(id, Transformation.Actions.attack_center, 0.493f);
        append(id, Transformation.Actions.attack_top, 0.493f);
        append(id, Transformation.Actions.attack_super_1, 0.493f);
        append(id, Transformation.Actions.attack_super_2, 0.493f);
        append(id, Transformation.Actions.attack_super_3, 0.493f);
        append(id, Transformation.Actions.attack_super_4, 0.493f);
        append(id, Transformation.Actions.attack_super_5, 0.493f);
		id = 14;
        append(id, Transformation.Actions.attack_bottom, 0.35f);
        append(id, Transformation.Actions.attack_center, 0.35f);
        append(id, Transformation.Actions.attack_top, 0.35f);
        append(id, Transformation.Actions.attack_super_1, 0.35f);
        append(id, Transformation.Actions.attack_super_2, 0.35f);
        append(id, Transformation.Actions.attack_super_3, 0.35f);
        append(id, Transformation.Actions.attack_super_4, 0.35f);
        append(id, Transformation.Actions.attack_super_5, 0.35f);
		id = 15;
		append(id, Transformation.Actions.attack_bottom, 1.5f);
        append(id, Transformation.Actions.attack_center, 1.5f);
        append(id, Transformation.Actions.attack_top, 1.5f);
        append(id, Transformation.Actions.attack_super_1, 1.5f);
        append(id, Transformation.Actions.attack_super_2, 1.5f);
        append(id, Transformation.Actions.attack_super_3, 1.5f);
        append(id, Transformation.Actions.attack_super_4, 1.5f);
        append(id, Transformation.Actions.attack_super_5, 1.5f);
		id = 16;
		append(id, Transformation.Actions.attack_bottom, 0.5f);
        append(id, Transformation.Actions.attack_center, 0.25f);
        append(id, Transformation.Actions.attack_top, 0.25f);
        append(id, Transformation.Actions.attack_super_1, 0.25f);
        append(id, Transformation.Actions.attack_super_2, 0.25f);
        append(id, Transformation.Actions.attack_super_3, 0.25f);
        append(id, Transformation.Actions.attack_super_4, 0.25f);
        append(id, Transformation.Actions.attack_super_5, 0.25f);
		id = 17;
        append(id, Transformation.Actions.attack_bottom, 1f);
        append(id, Transformation.Actions.attack_center, 1f);
        append(id, Transformation.Actions.attack_top, 1f);
        append(id, Transformation.Actions.attack_super_1, 1f);
        append(id, Transformation.Actions.attack_super_2, 1f);
        append(id, Transformation.Actions.attack_super_3, 1f);
        append(id, Transformation.Actions.attack_super_4, 1f);
        append(id, Transformation.Actions.attack_super_5, 1f);
		id = 18;
        append(id, Transformation.Actions.attack_bottom, 0.6f);
        append(id, Transformation.Actions.attack_center, 0.65f);
        append(id, Transformation.Actions.attack_top, 0.65f);
        append(id, Transformation.Actions.attack_super_1, 0.65f);
        append(id, Transformation.Actions.attack_super_2, 0.65f);
        append(id, Transformation.Actions.attack_super_3, 0.65f);
        append(id, Transformation.Actions.attack_super_4, 0.65f);
        append(id, Transformation.Actions.attack_super_5, 0.65f);
		id = 19;
        append(id, Transformation.Actions.attack_bottom, 0.6f);
        append(id, Transformation.Actions.attack_center, 0.6f);
        append(id, Transformation.Actions.attack_top, 0.6f);
        append(id, Transformation.Actions.attack_super_1, 0.6f);
        append(id, Transformation.Actions.attack_super_2, 0.6f);
        append(id, Transformation.Actions.attack_super_3, 0.6f);
        append(id, Transformation.Actions.attack_super_4, 0.6f);
        append(id, Transformation.Actions.attack_super_5, 0.6f);
		id = 20;
        append(id, Transformation.Actions.attack_bottom, 0.8f);
        append(id, Transformation.Actions.attack_center, 0.7f);
        append(id, Transformation.Actions.attack_top, 0.7f);
        append(id, Transformation.Actions.attack_super_1, 0.7f);
        append(id, Transformation.Actions.attack_super_2, 0.7f);
        append(id, Transformation.Actions.attack_super_3, 0.7f);
        append(id, Transformation.Actions.attack_super_4, 0.7f);
        append(id, Transformation.Actions.attack_super_5, 0.7f);
		id = 21;
        append(id, Transformation.Actions.attack_bottom, 0.5f);
        append(id, Transformation.Actions.attack_center, 0.5f);
        append(id, Transformation.Actions.attack_top, 0.5f);
        append(id, Transformation.Actions.attack_super_1, 0.5f);
        append(id, Transformation.Actions.attack_super_2, 0.5f);
        append(id, Transformation.Actions.attack_super_3, 0.5f);
        append(id, Transformation.Actions.attack_super_4, 0.5f);
        append(id, Transformation.Actions.attack_super_5, 0.5f);
	}

	/// <summary>
	/// Stores a delay that is already in seconds; adding the same id and action twice throws
	/// ArgumentException from Dictionary.Add rather than overwriting the first value.
	/// </summary>
	public void append(int id, Transformation.Actions act, float sec) {
		delays.Add(createKey(id, act), sec);
	}
	/// <summary>
	/// Treats the value as a frame count at a fixed 24 frames per second and forwards the converted
	/// seconds to the float overload, so 21 frames becomes 0.875.
	/// </summary>
	public void append(int id, Transformation.Actions act, int frame) {
		append(id, act, frameToSeconds(frame, 24));
	} 

	/// <summary>
	/// Looks up the delay for the pair; an id or action never appended yields 0, so callers cannot
	/// tell a missing entry from a stored zero.
	/// </summary>
	public float getDelay(int id, Transformation.Actions act) {
		float val;
		// TryGetValue avoids the KeyNotFoundException that an indexer lookup would throw, and val
		// is ignored when the key is missing.
		return delays.TryGetValue(createKey(id, act), out val) ? val : 0;
	}

	/// <summary>
	/// Joins the id and the enum's name with '#', so id 5 with attack_top gives "5#attack_top"; the
	/// separator keeps the id digits apart from the name, and every lookup must build its key the
	/// same way append did.
	/// </summary>
	private static string createKey(int id, Transformation.Actions act) {
		return id + "#" + act;
	}

	/// <summary>
	/// Divides an int by a float, so the division is floating point and 12 / 24f is 0.5, not 0. A
	/// frameRate of zero gives infinity, or NaN when frameNum is also zero, rather than throwing.
	/// </summary>
	public float frameToSeconds(int frameNum, float frameRate) {
		return frameNum / frameRate;
	}
}
