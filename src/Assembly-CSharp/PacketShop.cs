using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

/// <summary>
/// Пакет содержит информацию о магазине.
/// Идентификатор магазина.
/// Магазин может быть открыт для торговли в любой точке игрового мира.
/// </summary>
[Serializable]
public class PacketShop : Packet {
	public int shopId;
	public float factorBuy;
	public float factorSell;
	public float factorPlatinaBuy;
	public float factorPlatinaSell;
	public List<int> types;

    public PacketShop()
    {
        packetId = 3;
    }

    #region implement Packet
    public override void doJob(PacketContext context)
    {
        // Any exception from updateShop is logged together with the shop id and is not rethrown,
        // so one bad shop doesn't stop the handler.
        try
        {
            ShopManager.Instance.updateShop(shopId, this);
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            Debug.Log("ERROR in ShopManager.Instance.updateShop shopId=" + shopId);
        }
    }

    public override String getPacketUID()
    {
        return PacketType.SHOP + "_" + shopId;
    }

    public override string ToString()
    {
        if (packetId == 0)
        {
            packetId = 3;
        }
        StringBuilder sb = new StringBuilder(777);
        sb.Append(base.ToString());
        sb.Append('\u0001').Append(shopId);
        sb.Append('\u0001').Append(factorBuy);
        sb.Append('\u0001').Append(factorSell);
        sb.Append('\u0001').Append(factorPlatinaBuy);
        sb.Append('\u0001').Append(factorPlatinaSell);
        // The types list is written as a single field through SavedData.arrayToString, and
        // setFromString reads it back with stringToIntArray.
        sb.Append('\u0001').Append(SavedData.arrayToString(types.ToArray()));
        return sb.ToString();
    }

    public override void setFromString(string str)
    {
        string[] args = SavedData.stringToArray(str);
        int i = 0;
        shopId = Int32.Parse(args[++i]);
        // Floats are written and parsed with the current culture, so a record reads back to the
        // same values only under the same culture.
        factorBuy = float.Parse(args[++i]);
        factorSell = float.Parse(args[++i]);
        factorPlatinaBuy = float.Parse(args[++i]);
        factorPlatinaSell = float.Parse(args[++i]);
        int[] temp = SavedData.stringToIntArray(args[++i]);
        // 7 is only the starting capacity; the list grows to however many ids were stored.
        types = new List<int>(7);
        foreach (int t in temp)
        {
            types.Add(t);
        }
    }
    #endregion
}
