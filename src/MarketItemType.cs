/*
 * Declares MarketItemType, splitting market items into characters and roads.
 */
using UnityEngine;

public enum MarketItemType
{
    character, road
}
