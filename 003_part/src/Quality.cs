/*
 * Serializable enum with gapped explicit values, Lowest 100 up to Highest 500.
 */
using System;

[Serializable]
public enum Quality
{
    Lowest = 100,
    Poor = 190,
    Low = 200,
    Medium = 210,
    High = 300,
    Highest = 500,
}
