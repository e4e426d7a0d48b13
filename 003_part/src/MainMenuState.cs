/*
 * Serializable menu-screen enum with explicit values IDLE 0 through CONECTION 4.
 */
using System;

#pragma warning disable 0168
#pragma warning disable 0219

[Serializable]
public enum MainMenuState {
    IDLE = 0,
    OPTIONS = 1,
    GRAPHICS = 2,
    ABOUT = 3,
    CONECTION = 4,
}
