/*
 * Converts packets to and from a text stream of type and JSON pairs, each ended by DELIM. encode
 * writes the packet's type as a JSON string literal followed by the public fields as JSON. A codec
 * instance collects incoming text across reads and returns only the pairs that are complete, so
 * one instance serves one stream.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine;

// Wire format: "TYPE"|{json}|"TYPE"|{json}|... in UTF-8 (see NetTest).
public class PacketCodec {
	public const char DELIM = '|';

	private static readonly PacketTypeManager types = new PacketTypeManager();
	private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new FieldsResolver() };

	/// <summary>
	/// A stateful decoder that keeps a UTF-8 character split between two reads until its remaining
	/// bytes arrive.
	/// </summary>
	private readonly Decoder utf8 = Encoding.UTF8.GetDecoder();
	private readonly StringBuilder rest = new StringBuilder();

	public static string encode(Packet packet) {
		string type = JsonConvert.ToString(types.getPacketType(packet.GetType()).ToString());
		// '|' can only stand inside a JSON string, where its escape means the same
		return type + DELIM + JsonConvert.SerializeObject(packet, settings).Replace("|", "\\u007c") + DELIM;
	}

	public List<Packet> read(byte[] bytes, int count) {
		char[] chars = new char[utf8.GetCharCount(bytes, 0, count)];
		utf8.GetChars(bytes, 0, count, chars, 0);
		return read(new string(chars));
	}

	public List<Packet> read(string text) {
		rest.Append(text);
		string data = rest.ToString();
		List<Packet> packets = new List<Packet>();
		int start = 0;
		int typeEnd;
		int jsonEnd;
		// Needs both delimiters of a pair. With the text "A"|{}|"B"|{"x" one packet is read, and
		// "B"|{"x" stays in rest for the next call.
		while ((typeEnd = data.IndexOf(DELIM, start)) >= 0 && (jsonEnd = data.IndexOf(DELIM, typeEnd + 1)) >= 0) {
			string type = data.Substring(start, typeEnd - start);
			try {
				Type packetClass = types.getType(JsonConvert.DeserializeObject<PacketType>(type));
				packets.Add((Packet) JsonConvert.DeserializeObject(data.Substring(typeEnd + 1, jsonEnd - typeEnd - 1), packetClass, settings));
			} catch (Exception ex) {
				Debug.LogError("Can't read packet " + type + ": " + ex.Message);
			}
			start = jsonEnd + 1;
		}
		// Only the consumed prefix is removed, so an unfinished pair is kept.
		rest.Remove(0, start);
		return packets;
	}

	// public fields only; classes without a default constructor are filled from the fields alone
	private class FieldsResolver : DefaultContractResolver {
		protected override List<MemberInfo> GetSerializableMembers(Type objectType) {
			return new List<MemberInfo>(objectType.GetFields(BindingFlags.Public | BindingFlags.Instance));
		}

		protected override JsonObjectContract CreateObjectContract(Type objectType) {
			JsonObjectContract contract = base.CreateObjectContract(objectType);
			// GetUninitializedObject runs no constructor and no field initializer, so the only
			// values set are those the JSON provides.
			if (contract.DefaultCreator == null) {
				contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
			}
			return contract;
		}
	}
}
