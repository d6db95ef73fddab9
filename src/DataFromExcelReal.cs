/*
 * Declares one static list of jagged string arrays, shared program-wide.
 */
using System.Collections.Generic;
using UnityEngine;


public partial class DataFromExcelReal
{
    /// <summary>
    /// No initializer here, so it stays null until something assigns it.
    /// </summary>
    public static List<string[][]> levels;
}
