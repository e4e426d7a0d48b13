/*
 * Serializable movement-state enum with explicit values Idle 0 through Jumping 4.
 */
using System;

[Serializable]
public enum CharacterState { //Player movement States
    Idle = 0,
    Walking = 1,
    Trotting = 2,
    Running = 3,
    Jumping = 4,
}
