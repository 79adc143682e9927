/*
 * Holds one static table of named integer counts, shared by all callers.
 */
using System.Collections.Generic;
using EvreMex.Component;
using EvreMex.Plugin;
using EvreMex.Tool;

internal class SharedCounters
{
    internal static Dictionary<string, int> Counts = new Dictionary<string, int>();
}
