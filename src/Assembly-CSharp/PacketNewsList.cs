/*
 * When run, hands the whole news list, together with its haveNews flag, to the news screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class PacketNewsList : Packet {
	public List<PacketNewsItem> items;
	public bool haveNews;
	
	public PacketNewsList() {
	}

	public override void doJob(PacketContext context) {
		ScreenNews.Instance.setNewsList(this);
	}
}
