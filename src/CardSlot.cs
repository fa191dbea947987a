/*
 * Holds one public integer, currentSpellNum, and has no behaviour.
 */
using UnityEngine;

public class CardSlot
{
    public int currentSpellNum;

}
