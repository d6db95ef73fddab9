/*
 * Holds one static, initially empty store of nested string tables.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class DailyChallengeLevel
{
    /// <summary>
    /// Each entry is a list of jagged string arrays.
    /// </summary>
    public static List<List<string[][]>> levels = new List<List<string[][]>>();
}
