/*
 * Holds the bet limit and the preset amounts that fill the bet buttons.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShanQuickBet
{

    public long maxBet;

    public List<long> listQuickBet;


}
