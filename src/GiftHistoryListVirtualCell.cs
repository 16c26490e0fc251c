/*
 * Holds one gift history record together with the index it was given as a list cell.
 */
using System;
using UnityEngine;

public class GiftHistoryListVirtualCell : TalsaRa.ListVirtualCellBase
{
    public Network.GiftHistoryInfo giftHistoryInfo;

    public GiftHistoryListVirtualCell(int i,Network.GiftHistoryInfo giftHistoryInfo)
    {
        this.Index = i;
        this.giftHistoryInfo = giftHistoryInfo;
    }
}
