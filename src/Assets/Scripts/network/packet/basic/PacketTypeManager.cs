using System;
using System.Collections.Generic;

public class PacketTypeManager {
    private Dictionary<PacketType, Type> typeMap = new Dictionary<PacketType, Type>();
	
	public PacketTypeManager() {
		typeMap.Add(PacketType.FIGHT_SCENE, Type.GetType("PacketScene"));
		
	}
	
	public Type getType(PacketType type) {
		return typeMap[type];
	}
}
