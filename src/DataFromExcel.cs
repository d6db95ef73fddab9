/*
 * Holds level layouts as static data. The single grid shown has seven rows of six string cells,
 * and some cells pack several comma-separated values.
 */
using System.Collections.Generic;
using UnityEngine;

public class DataFromExcel
{
    public static List<string[][]> levels = new List<string[][]>()
    {new string[][] {new string[]{"7", "7", "7", "7", "7", "7"},
                        new string[]{"7", "5,1,3,0", "7", "7", "7", "7"},
                        new string[]{"7", "1,1,1,2", "7", "7", "7", "7"},
                        new string[]{"7", "3,1,3,1", "1,1,2,1", "3,1,1,3", "7", "7"},
                        new string[]{"7", "7", "7", "1,1,1,2", "7", "7"},
                        new string[]{"7", "7", "7", "6,1,1,0", "7", "7"},
                        new string[]{"7", "7", "7", "7", "7", "7"},}};
}
