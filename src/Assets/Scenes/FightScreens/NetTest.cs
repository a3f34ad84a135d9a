/*
 * Splits a hard-coded sample stream on the '|' delimiter and logs whether it forms complete
 * type/data pairs; when it does not, it logs each whole pair and skips a trailing type that has no
 * data.
 */
using UnityEngine;
public class NetTest : MonoBehaviour {
	void Start () {

        
		string data = @"""LOCATION_TRANSACTION""|{""locationId"":1,""transaction"":{""locationId"":2,""locationName"":""Тракт"",""available"":true,""minLevel"":0,""attack"":false,""selected"":true}}" +
					  @"|""LOCATION_TRANSACTION""|{""locationId"":1,""transaction"":{""locationId"":8,""locationName"":""Зябкое Ущелье"",""available"":false,""minLevel"":7,""attack"":false,""selected"":false}}" +
					  @"|""LOCATION_TRANSACTION""";
        
        string[] packets = data.Split(DELIM);
		   Debug.Log("packets.Length: " + packets.Length);
        Debug.Log("packets.last.Length: " + packets[packets.Length - 1].Length);
        // A well-formed stream ends with the delimiter, which leaves an empty last element and an
        // odd count: "T|D|" splits into three parts.
        if (packets.Length > 2 && packets.Length % 2 == 1 && packets[packets.Length - 1].Length == 0) {
            Debug.Log("packets is ok");
        } else {
            // Rounds down to whole pairs. The sample splits into five parts, so coolCount is 4 and
            // the loop logs two pairs, dropping the lone final type.
            int coolCount = ((packets.Length - 1) / 2) * 2;
            Debug.Log("coolCount: " + coolCount);
            for (int i = 0; i < coolCount / 2; i ++ ) {
				Debug.Log("cool type: " + packets[i * 2]);
				Debug.Log("cool data: " + packets[i * 2 + 1]);
			}
        }
	}
	public static readonly char DELIM = '|';
    public static readonly string DELIM_STR = "|";
}
