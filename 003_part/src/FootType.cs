/*
 * Serializable enum with Player 0, Mech 1 and Spider 2 as values.
 */
using System;

[Serializable]
public enum FootType {
    Player,
    Mech,
    Spider,
}
